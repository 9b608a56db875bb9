/*
 * Drives the example's levels through simulated swipes and taps and checks the board's reactions.
 * These include a pin dropping into its hole, lit corridors joining into closed patterns, blockers
 * opening and closing, rotators turning, and switches moving gates. Each test sets the starting
 * level in PlayerPrefs, calls Start, sends input with Play, and then inspects scene objects found
 * by name. The helpers reach a block's corridor and line material by walking down from its
 * ElementManager.
 */
using UnityEngine;
using Xunit;

/// <summary>The board's jobs, played through the example's levels.</summary>
public class BoardTests : GameTest
{
    /// <summary>
    /// Takes the first CorridorManager under the named block, so a block with several corridors is
    /// checked only through its first one.
    /// </summary>
    static CorridorManager CorridorOf(string block) => Find<ElementManager>(block).GetComponentInChildren<CorridorManager>();

    /// <summary>
    /// Reads the colour of the first renderer under the corridor's LinesManager, so a highlight
    /// shows up as a change to this value.
    /// </summary>
    static Color LineColor(string block) =>
        CorridorOf(block).GetComponentInChildren<LinesManager>().GetComponentInChildren<Renderer>().material.GetColor("_Color");

    static Game_Manager GameManager => Object.FindObjectOfType<Game_Manager>();

    [Fact]
    public void A_pin_drops_when_its_hole_passes_under_it_and_its_corridor_lights()
    {
        Start();
        PinManager pin = Find<PinManager>("Pin");
        // Before any move, the corridor must be off, so the later assertion proves that the drop
        // is what lit it.
        Assert.False(CorridorOf("Block").IsTurnedOn());

        Play("swipe -2 0 right");
        // The pin counts as dead and its object is switched off, rather than just being moved.
        Assert.True(pin.IsDead());
        Assert.False(pin.gameObject.activeSelf);
        Assert.True(CorridorOf("Block").IsTurnedOn());
    }

    [Fact]
    public void Joined_lit_corridors_highlight_and_closing_them_all_wins_and_loads_the_next_level()
    {
        // Sets currentLevel before Start so that Start opens level 2 instead of level 1.
        PlayerPrefs.SetInt("currentLevel", 2);
        Start();
        Play("swipe -2 2 right");
        // One lit corridor on its own does not form a closed pattern.
        Assert.False(CorridorOf("A").IsInClosedPattern());

        // Once the second corridor lights, A and B join, and both report the closed pattern.
        Play("swipe -2 1 right");
        Assert.True(CorridorOf("A").IsInClosedPattern());
        Assert.True(CorridorOf("B").IsInClosedPattern());
        // The colours are compared as Color32 so that float rounding in the material cannot fail
        // an exact match.
        Assert.Equal((Color32)BlockerManager.hexToColor("FFD0D0FF"), (Color32)LineColor("A"));

        Play("swipe -2 -2 right");
        Assert.Contains("end-level-hit", output.ToString());
        Assert.Contains("end-level-4-blocks", output.ToString());
        // After the win, block A no longer sits at z 0.12.
        Assert.NotEqual(0.12f, Find<ElementManager>("A").transform.position.z);
        // The win does not load the next scene straight away; only after Host.Run(2) does scene 3
        // appear.
        Assert.Equal("2", Scene);
        Host.Run(2);
        Assert.Equal("3", Scene);
    }

    [Fact]
    public void A_pattern_path_unblocks_its_blocker_read_either_way_and_breaking_it_blocks_again()
    {
        PlayerPrefs.SetInt("currentLevel", 2);
        Start();
        BlockerManager blocker = Find<BlockerManager>("C");
        // Sets the pattern that this blocker waits for; per the test's name, it should be met
        // whichever way the path is read.
        blocker.blockerPattern = 21;
        Assert.True(blocker.IsBlocked());
        // A blocked blocker keeps its BoxCollider disabled, and the collider is enabled only while
        // it is unblocked.
        Assert.False(blocker.GetComponent<BoxCollider>().enabled);

        Play("swipe -2 2 right", "swipe -2 1 right");
        Assert.False(blocker.IsBlocked());
        Assert.True(blocker.GetComponent<BoxCollider>().enabled);
        Assert.Contains("block-activated", output.ToString());

        // Swiping the joined block away breaks the path, so the blocker closes again and logs the
        // deactivation.
        Play("swipe 2 2 left");
        Assert.True(blocker.IsBlocked());
        Assert.Contains("block-deactivated", output.ToString());
    }

    [Fact]
    public void Tapping_a_rotator_turns_it_with_its_walls_and_pattern_while_its_pins_stay()
    {
        PlayerPrefs.SetInt("currentLevel", 2);
        Start();
        ElementManager rotator = Find<ElementManager>("D");
        Transform pin = rotator.GetComponentInChildren<PinManager>().transform;
        // Keeps the pin's parent and world position, so the test can show that turning does not
        // move or re-parent the pin.
        Transform corridor = pin.parent;
        Vector3 pinPlace = pin.position;

        Play("tap 3 -3");
        Assert.Equal(270, rotator.transform.eulerAngles.z);
        // After the quarter turn, each wall reports a new side in this order, and the pattern
        // digit becomes 6.
        Assert.Equal(new[] { Direction.Right, Direction.Left, Direction.Up, Direction.Down },
            System.Array.ConvertAll(rotator.GetWallManagers(), w => w.side));
        Assert.Equal("6", rotator.GetPatternCheckers()[0].patternNumber);
        Assert.Equal(pinPlace, pin.position);
        Assert.Same(corridor, pin.parent);
        // A rotator tap must not leave the game paused.
        Assert.False(GameManager.IsPaused());
    }

    [Fact]
    public void A_blocks_switch_moves_its_cables_wall_and_with_no_cable_in_reach_clicks_empty()
    {
        PlayerPrefs.SetInt("currentLevel", 3);
        Start();
        Transform gate = Find<BoxCollider>("G1").transform;

        // The first tap moves gate G1 up from (1,2,0) to (1,3,0), and a second tap moves it back,
        // so the switch toggles.
        Play("tap -4 -2");
        Assert.Equal(new Vector3(1, 3, 0), gate.position);
        Assert.False(GameManager.IsPaused());
        Play("tap -4 -2");
        Assert.Equal(new Vector3(1, 2, 0), gate.position);

        // Sliding the block right takes its switch out of reach of any cable, so the tap only logs
        // an empty click and the gate stays put.
        Play("swipe -4 -2 right", "tap -1 -2");
        Assert.Contains("block-wall-mover-empty-click", output.ToString());
        Assert.Equal(new Vector3(1, 2, 0), gate.position);
        Assert.False(GameManager.IsPaused());
    }

    [Fact]
    public void A_switch_press_that_reaches_two_cables_and_wins_wins_once()
    {
        // Replaces scene 1 with level 1 plus a switch that presses both up and down, and a cable
        // two units above and two below it, so one press reaches two cables.
        Host.AddScene("1", () =>
        {
            Scenes.BuildLevel1();
            Transform block = Object.FindObjectOfType<ElementManager>().transform;
            // Hides the corridor so that the only route to a win runs through the switch.
            block.Find("Corridor").gameObject.SetActive(false);
            GameObject switchButton = new GameObject("Switch");
            switchButton.transform.parent = block;
            switchButton.transform.position = block.position;
            SwitchButton press = switchButton.AddComponent<SwitchButton>();
            press.up = press.down = true;
            new GameObject("Button").AddComponent<button>().transform.parent = switchButton.transform;
            foreach (float y in new[] { 2f, -2f })
            {
                GameObject cable = new GameObject("Cable") { layer = 14 };
                cable.transform.position = new Vector3(-2, y, 0);
                cable.AddComponent<BoxCollider>();
                cable.AddComponent<WallSwitcher>().wall = new GameObject("Gate").transform;
            }
        });
        Start();

        Play("tap -2 0", "wait 3");
        // Two cables reached by one press must still give exactly one win, one scene load and one
        // progress save.
        Assert.Equal(1, Count("end-level-hit"));
        Assert.Equal("2", Scene);
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
    }

    [Fact]
    public void An_outside_switch_moves_its_cables_wall()
    {
        PlayerPrefs.SetInt("currentLevel", 3);
        Start();
        Transform gate = Find<BoxCollider>("G2").transform;

        Play("tap 3 0");
        Assert.Equal(new Vector3(2, 3, 0), gate.position);
        Assert.False(GameManager.IsPaused());
    }

    [Fact]
    public void An_outside_rotate_button_turns_the_blocks_set_to_turn_and_the_solution_is_checked_after()
    {
        PlayerPrefs.SetInt("currentLevel", 3);
        Start();
        ElementManager turning = Find<ElementManager>("F");
        ElementManager other = Find<ElementManager>("S");

        // The outside rotate button turns only the blocks set to turn: F goes to 270 while S stays
        // at 0. Because F reports a closed pattern afterwards, the solution was checked after the
        // turn.
        Play("tap 3.8 -3.8");
        Assert.Equal(270, turning.transform.eulerAngles.z);
        Assert.Equal(Direction.Right, turning.GetWallManagers()[0].side);
        Assert.Equal(0, other.transform.eulerAngles.z);
        Assert.True(CorridorOf("F").IsInClosedPattern());
        Assert.False(GameManager.IsPaused());
    }
}
