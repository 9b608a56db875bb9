/*
 * Pins down the small rules that the board and menu rely on. These are swipe-angle bands, a pin's
 * free distance, pattern digits under rotation and reversal, when activation sounds play, level
 * wrapping and button enabling, and hex colour parsing. Most tests call one component directly,
 * often on a bare new GameObject, and read the result or the logged output. SwipeAt instead
 * restarts level 1 for each angle, so every drag starts from the same block position and an empty
 * log.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>Drags the level 1 block at a viewport angle and tells where it went.</summary>
    Direction SwipeAt(float degrees)
    {
        // Restarting puts the block back at (-2,0) and clearing the output drops earlier sounds,
        // so each angle is judged on its own drag.
        Restart();
        ClearOutput();
        Transform block = Find<ElementManager>("Block").transform;
        Vector2 start = Camera.main.WorldToScreenPoint(block.position);
        double radians = degrees * Math.PI / 180;
        // Scales the offset by 108 horizontally and 192 vertically, so the angle is measured in
        // those scaled screen units and not in raw pixels.
        Vector2 end = start + new Vector2((float)Math.Cos(radians) * 108, (float)Math.Sin(radians) * 192);
        Player.Drag(start, end);
        Host.Run(1);
        // Measures the move from the block's starting point (-2,0) and ignores z. A block that
        // cannot move left shows no movement, so a left swipe is recognised by its block-blocked
        // sound instead.
        Vector3 moved = block.position - new Vector3(-2, 0, block.position.z);
        return moved.x > 0 ? Direction.Right : moved.y > 0 ? Direction.Up : moved.y < 0 ? Direction.Down
            : Output().Contains("block-blocked") ? Direction.Left : Direction.None;
    }

    string Output() => output.ToString();

    [Fact]
    public void Swipe_angle_bands_pick_the_direction()
    {
        // The boundaries lie between 34 and 36 degrees and between 144 and 146 degrees, and are
        // mirrored below the axis.
        Assert.Equal(Direction.Right, SwipeAt(34));
        Assert.Equal(Direction.Up, SwipeAt(36));
        Assert.Equal(Direction.Up, SwipeAt(144));
        Assert.Equal(Direction.Left, SwipeAt(146));
        Assert.Equal(Direction.Left, SwipeAt(-146));
        Assert.Equal(Direction.Down, SwipeAt(-144));
        Assert.Equal(Direction.Down, SwipeAt(-36));
        Assert.Equal(Direction.Right, SwipeAt(-34));
    }

    [Fact]
    public void A_pins_free_distance_takes_off_0_4_and_rounds()
    {
        Start();
        PinManager pin = Find<PinManager>("Pin");
        Transform wall = Find<BoxCollider>("InsideWallLeft").transform;
        foreach ((float gap, int cells) in new[] { (2.3f, 2), (0.6f, 0) })
        {
            // Places the wall gap plus 0.05 from the pin. A gap of 2.3 minus 0.4 is 1.9, which
            // rounds to 2; a gap of 0.6 minus 0.4 is 0.2, which rounds to 0.
            wall.position = pin.transform.position - new Vector3(gap + 0.05f, 0, 0);
            Assert.Equal(cells, pin.Check(Direction.Right));
        }
        // With nothing in the way above, the up check is expected to return 999.
        Assert.Equal(999, pin.Check(Direction.Up));
    }

    [Fact]
    public void Pattern_numbers_cycle_with_a_quarter_turn_and_a_wall_without_a_side_keeps_none()
    {
        GameObject piece = new GameObject("Piece");
        PatternChecker checker = piece.AddComponent<PatternChecker>();
        string[] from = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "x" };
        // A quarter turn cycles 1 to 4 and 5 to 8 one step forward, swaps 9 and 0, and leaves any
        // other digit, such as x, unchanged.
        string[] to = { "2", "3", "4", "1", "6", "7", "8", "5", "0", "9", "x" };
        for (int i = 0; i < from.Length; i++)
        {
            checker.patternNumber = from[i];
            checker.ChangePatternAfterRotation();
            Assert.Equal(to[i], checker.patternNumber);
        }

        piece.AddComponent<BoxCollider>();
        WallManager wall = piece.AddComponent<WallManager>();
        // A wall with no side stays without one after turning and logs that it has no side.
        wall.side = Direction.None;
        wall.ChangeSidesAfterRotationEditor();
        Assert.Equal(Direction.None, wall.side);
        Assert.Contains("no side", Output());
    }

    [Fact]
    public void Patterns_keep_their_digits_zeros_too_and_match_either_way()
    {
        PatternManager patterns = new GameObject("Patterns").AddComponent<PatternManager>();
        // Leading zeros are lost when an int is reversed, so 120 becomes 21; 0 and the negative
        // input both give 0.
        Assert.Equal((321, 21, 0, 0), (patterns.ReverseInt(123), patterns.ReverseInt(120), patterns.ReverseInt(0), patterns.ReverseInt(-5)));

        patterns.AddPattern("0");
        patterns.AddPattern("1");
        patterns.AddPattern("2");
        patterns.EndOfPattern();
        // Patterns are kept as strings, so the leading zero in 012 survives.
        Assert.Equal("012", Assert.Single(patterns.patterns));
        // 210 matches 012 read backwards, while 12 fails because the zero is lost as an int, and
        // 21 and 13 do not match at all.
        Assert.True(patterns.CheckIfContains(210));
        Assert.False(patterns.CheckIfContains(12) || patterns.CheckIfContains(21) || patterns.CheckIfContains(13));
    }

    [Fact]
    public void Deactivated_sounds_over_disconnected_and_activated_over_connected_once()
    {
        SolutionManager solution = new GameObject("Solution").AddComponent<SolutionManager>();
        solution.WillPlayHighlightSound();
        solution.WillPlayActivatedSound();
        solution.WillPlayUnHighlightSound();
        solution.WillPlayDeActivatedSound();
        // With activated and deactivated flagged, the first highlight and unhighlight play the
        // block sounds, and the repeated pair plays nothing more.
        solution.PlayHiglightSound();
        solution.PlayUnHiglightSound();
        solution.PlayHiglightSound();
        solution.PlayUnHiglightSound();
        Assert.Equal("[sound] block-activated\n[sound] block-deactivated\n", Output().Replace("\r", ""));

        // Without those flags, the same calls play the line-connected and line-disconnected sounds
        // instead.
        solution.WillPlayHighlightSound();
        solution.WillPlayUnHighlightSound();
        solution.PlayHiglightSound();
        solution.PlayUnHiglightSound();
        Assert.EndsWith("[sound] line-connected\n[sound] line-disconnected\n", Output().Replace("\r", ""));
    }

    [Fact]
    public void Next_on_the_last_level_wraps_to_level_1_without_saving_it()
    {
        PlayerPrefs.SetInt("currentLevel", 4);
        PlayerPrefs.SetInt("reachedLevel", 5);
        Start();
        Play("click Menu", "click Next");
        Assert.Equal("1", Scene);
        // Next on level 4 loads level 1 but leaves currentLevel at 4.
        Assert.Equal(4, PlayerPrefs.GetInt("currentLevel"));
    }

    [Fact]
    public void Level_changers_enable_next_below_the_reached_level_and_previous_past_level_1()
    {
        PlayerPrefs.SetInt("currentLevel", 2);
        PlayerPrefs.SetInt("reachedLevel", 2);
        Start();
        LevelChanger next = Scenes.Buttons[1].GetComponent<LevelChanger>();
        Scenes.Buttons[1].interactable = false;
        // With currentLevel 2 and reachedLevel 2, Next stays disabled; raising reachedLevel to 3
        // enables it.
        next.UpdateButtonState();
        Assert.False(Scenes.Buttons[1].interactable);
        PlayerPrefs.SetInt("reachedLevel", 3);
        next.UpdateButtonState();
        Assert.True(Scenes.Buttons[1].interactable);
        PlayerPrefs.SetInt("reachedLevel", 1);
        next.UpdateButtonState();
        Assert.True(Scenes.Buttons[1].interactable);

        Scenes.Buttons[2].interactable = false;
        Scenes.Buttons[2].GetComponent<LevelChanger>().UpdateButtonState();
        // On level 2, Previous is enabled even after being switched off by hand.
        Assert.True(Scenes.Buttons[2].interactable);
    }

    [Fact]
    public void Hex_colours_read_alpha_only_from_eight_digits_and_drop_their_prefixes()
    {
        GameObject holder = new GameObject("Holder");
        // Deactivating the holder before adding components stops Unity from running their Awake,
        // so only hexToColor is exercised.
        holder.SetActive(false);
        Func<string, Color>[] parsers =
        {
            ColorChanger.hexToColor, BlockerManager.hexToColor, SoundButton.hexToColor,
            holder.AddComponent<InsidePin>().hexToColor, holder.AddComponent<LinesManager>().hexToColor,
        };
        foreach (Func<string, Color> parse in parsers)
        {
            // Alpha is read only from eight digits: 80 gives 128. Six digits, or seven as in
            // FF80008, leave alpha at 255, and a # or 0x prefix is dropped.
            Assert.Equal(new Color32(255, 128, 0, 128), (Color32)parse("#FF800080"));
            Assert.Equal(new Color32(255, 128, 0, 255), (Color32)parse("0xFF8000"));
            Assert.Equal(new Color32(255, 128, 0, 255), (Color32)parse("FF80008"));
        }
    }
}
