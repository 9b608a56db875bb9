/*
 * Checks the game's flow around the board: colour schemes, saved progress and the end of the game,
 * the menu and its buttons, sound muting, store pages, and the SDK's ads and dialogs. Tests change
 * PlayerPrefs and then call Start or Restart, so saved keys such as currentLevel, reachedLevel,
 * finished and sound carry across a restart just as they would across a relaunch. Calls to the
 * outside world appear as lines in output, so several tests count those lines instead of
 * inspecting objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Levels, progress, the menu, sound, store pages and ads, played through the example.</summary>
public class GameFlowTests : GameTest
{
    /// <summary>
    /// Enumerable.First throws if no button has this name, so a renamed button fails the test at
    /// once.
    /// </summary>
    static Button ButtonNamed(string name) => Scenes.Buttons.First(b => b.name == name);

    [Fact]
    public void Level_1_takes_colour_scheme_2_and_a_blocker_takes_its_blocked_colours_from_the_walls()
    {
        Start();
        ColorChanger colors = Object.FindObjectOfType<ColorChanger>();
        Material walls = Resources.Load("Materials/Walls", typeof(Material)) as Material;
        // Level 1 uses scheme 2, so every shared material, the camera background and the tagged
        // shadow and highlight sprites must hold that scheme's colours.
        Assert.Equal(2, colors.GetColorNumber());
        Assert.Equal(colors.Walls_Front_2, (Color32)walls.GetColor("_FrontColor"));
        Assert.Equal(colors.Walls_Rim_2, (Color32)walls.GetColor("_RimColor"));
        Assert.Equal(colors.Floor_2, (Color32)((Material)Resources.Load("Materials/Floor", typeof(Material))).GetColor("_Color"));
        Assert.Equal(colors.Blocked_Line_2, (Color32)((Material)Resources.Load("Materials/Blocked_Line", typeof(Material))).GetColor("_Color"));
        Assert.Equal(colors.Walls_Front_2, (Color32)colors.GetComponent<Camera>().backgroundColor);
        Assert.Equal(colors.Shadows_2, (Color32)GameObject.FindGameObjectsWithTag("Shadow")[0].GetComponent<SpriteRenderer>().color);
        Assert.Equal(colors.Highlight_2, (Color32)GameObject.FindGameObjectsWithTag("Highlight")[0].GetComponent<SpriteRenderer>().color);

        // Marks level 2 as reached so that Next loads it directly.
        PlayerPrefs.SetInt("reachedLevel", 2);
        Play("click Menu", "click Next");
        BlockerManager blocker = Object.FindObjectOfType<BlockerManager>();
        // The blocker copies its blocked colours from the wall material's front, right and top
        // colours.
        Assert.Equal((Color32)walls.GetColor("_FrontColor"), blocker.Blocked_Front);
        Assert.Equal((Color32)walls.GetColor("_RightColor"), blocker.Blocked_Right);
        Assert.Equal((Color32)walls.GetColor("_TopColor"), blocker.Blocked_Rim);
    }

    [Fact]
    public void A_win_saves_progress_the_last_level_finishes_the_game_and_a_restart_resumes()
    {
        Start();
        Play("swipe -2 0 right", "wait 3");
        Assert.Equal("2", Scene);
        // Winning level 1 saves 2 as the reached level, and a restart opens that level instead of
        // level 1.
        Assert.Equal(2, PlayerPrefs.GetInt("reachedLevel"));
        Restart();
        Assert.Equal("2", Scene);

        PlayerPrefs.SetInt("currentLevel", 4);
        Restart();
        // On the last level, four seconds pass and the scene is still 4 with the end text fully
        // opaque; three seconds later the game returns to level 1 and marks itself finished.
        Play("swipe -2 0 right", "wait 4");
        Assert.Equal("4", Scene);
        Assert.Equal(1, Find<Text>("EndText").color.a);
        Play("wait 3");
        Assert.Equal("1", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("finished"));
        Assert.True(Object.FindObjectOfType<LevelManager>().IsGameFinished());
        // Once the game is finished, Previous on level 1 wraps to the last level.
        Play("click Menu", "click Previous");
        Assert.Equal("4", Scene);
    }

    [Fact]
    public void The_menu_toggle_shows_the_buttons_a_board_press_hides_them_and_escape_opens_then_quits()
    {
        Start();
        Play("click Menu");
        Assert.False(ButtonNamed("Menu").gameObject.activeSelf);
        // Skip(1) assumes that the Menu button is first in Scenes.Buttons and checks that all the
        // others have been shown.
        Assert.All(Scenes.Buttons.Skip(1), b => Assert.True(b.gameObject.activeSelf));

        Play("tap 4 -3");
        Assert.True(ButtonNamed("Menu").gameObject.activeSelf);
        Assert.All(Scenes.Buttons.Skip(1), b => Assert.False(b.gameObject.activeSelf));

        // The first escape opens the menu without quitting, and only a second escape requests a
        // quit.
        Play("key escape");
        Assert.True(Object.FindObjectOfType<LevelManager>().IsMenuOn());
        Assert.False(Host.QuitRequested);
        Play("key escape");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void Previous_waits_for_the_finish_on_level_1_and_next_plays_the_rewarded_video_before_an_unreached_level()
    {
        Start();
        Play("click Menu");
        // Previous stays disabled on level 1 until the game is finished.
        Assert.False(ButtonNamed("Previous").interactable);

        // Level 2 has not been reached yet, so Next plays a rewarded video first and then saves
        // level 2 as reached.
        Play("click Next");
        Assert.Contains("rewardedVideoAd", output.ToString());
        Assert.Equal("2", Scene);
        Assert.Equal(2, PlayerPrefs.GetInt("reachedLevel"));

        Play("tap 4 -3", "click Menu", "click Previous");
        Assert.Equal("1", Scene);
        Play("tap 4 -3", "click Menu", "click Next");
        // Going back to level 1 and pressing Next again plays no second video, because level 2 is
        // now reached.
        Assert.Equal(1, Count("rewardedVideoAd"));
        Assert.Equal("2", Scene);
    }

    [Fact]
    public void The_sound_button_mutes_and_unmutes_and_the_choice_survives_a_restart()
    {
        Start();
        // With sound muted, the blocked swipe plays no sound, and the button fades to an alpha of
        // 0.45, checked to three decimals.
        Play("click Menu", "click Sound", "swipe -2 0 left");
        Assert.DoesNotContain("[sound] block-blocked", output.ToString());
        Assert.Equal(0.45f, ButtonNamed("Sound").GetComponent<Image>().color.a, 3);

        // The mute survives the restart, and a second press unmutes it and saves 1 under the sound
        // key.
        Restart();
        ClearOutput();
        Play("swipe -2 0 left");
        Assert.DoesNotContain("[sound]", output.ToString());
        Play("click Menu", "click Sound", "swipe -2 0 left");
        Assert.Contains("[sound] block-blocked", output.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
    }

    [Fact]
    public void Rate_and_more_open_their_store_pages()
    {
        Start();
        Play("click Menu", "click Rate", "click More");
        // Both buttons open a store details page, so two matching lines are expected.
        Assert.Equal(2, Count("[open url] market://details?id="));
    }

    [Fact]
    public void The_sdk_starts_with_the_game_and_shows_banners_and_interstitials_on_their_timers()
    {
        Start();
        Assert.Contains("BrirevioSDK.init", output.ToString());
        // One banner shows at start and another after 30 seconds, but the first interstitial
        // appears only after 60 seconds.
        Assert.Equal(1, Count("BrirevioAds.bannerAd"));
        Play("wait 30");
        Assert.Equal(2, Count("BrirevioAds.bannerAd"));
        Assert.Equal(0, Count("BrirevioAds.interstitialAd"));
        Play("wait 30");
        Assert.Equal(1, Count("BrirevioAds.interstitialAd"));

        Play("key escape", "click Privacy", "click CustomerService");
        Assert.Contains("BrirevioSDK.exit", output.ToString());
        Assert.Contains("BrirevioSDK.PrivacyPolicy", output.ToString());
        Assert.Contains("CSContactInformationDialog", output.ToString());
    }

    [Fact]
    public void An_interstitial_follows_a_win_from_level_4_on()
    {
        Start();
        // These moves solve levels 1 and 2; winning into level 3 shows no interstitial, and
        // winning level 3 into level 4 shows exactly one.
        Play("swipe -2 0 right", "wait 3", "swipe -2 2 right", "swipe -2 1 right", "swipe -2 -2 right", "wait 3");
        Assert.Equal("3", Scene);
        Assert.Equal(0, Count("BrirevioAds.interstitialAd"));
        Play("tap -4 -2", "swipe -2 2 right", "tap 3 0", "swipe -1 2 right", "wait 3");
        Assert.Equal("4", Scene);
        Assert.Equal(1, Count("BrirevioAds.interstitialAd"));
    }

    [Fact]
    public void The_boot_scene_stays_across_level_loads_and_UIScript_Get_finds_it()
    {
        Start();
        Assert.Equal("1", Scene);
        Assert.NotNull(Find<LevelManager>("UI"));
        // The UI object with its LevelManager is still present after level 1 loads, and
        // UIScript.Get returns that same instance, while the boot camera's ColorChanger is gone.
        Assert.Same(Find<UIScript>("UI"), UIScript.Get());
        Assert.Null(Find<ColorChanger>("BootCamera"));
    }
}
