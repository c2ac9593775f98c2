/*
 * Covers the main screen: first-start profile creation and name checks, switching and deleting
 * profiles, options for volumes, full screen, cursor and tile sets, the gallery, the butterfly,
 * the version text and language toggling. Each test resets the world with HostFixture.NewWorld,
 * may seed saved profiles, starts the game at 05MainScreen or from its first scene, then
 * alternates Run batches with checks. Text takes the first string Game.Show returns for a path,
 * Window returns the MicroUIWindow, and SpriteNames returns current Image sprite names, so
 * assertions follow what the screen shows.
 */
using System.IO;
using System.Reflection;
using DarkTonic.MasterAudio;
using I2.Loc;
using MicroUI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainScreenTests
{
    [Fact]
    public void AFirstStartMakesProfilesThatCanBeChosenAndDeleted()
    {
        // With no saved profile, the first-profile window opens by itself.
        HostFixture.NewWorld();
        Game.Start("05MainScreen");
        HostFixture.Run("wait 1");
        Assert.True(Window("FirstProfileWindow").Opened);

        // Spaces and symbols are dropped from names. "A- b!" leaves two characters and is refused,
        // while "Jo hn!" becomes a valid four-letter name.
        HostFixture.Run("type FirstProfileWindow/Input A- b!", "key Return", "wait 0.5");
        Assert.Equal("At least 3 characters please", Text("FirstProfileWindow/Feedback"));
        HostFixture.Run("click FirstProfileWindow/Input", "type FirstProfileWindow/Input Jo hn!", "key Return", "wait 1");
        Assert.Equal("John", Text("PlayerName"));
        Assert.False(Window("FirstProfileWindow").Opened);

        // A second profile is added. Entering an existing name again is then refused, with
        // feedback.
        HostFixture.Run("click ProfilesButton", "wait 1", "click ProfilesWindow/New", "wait 1",
            "type NewProfileWindow/Input Mary", "key Return", "wait 1", "click ProfilesWindow/New", "wait 1",
            "type NewProfileWindow/Input John", "key Return", "wait 0.5");
        Assert.Equal("This name already exists", Text("NewProfileWindow/Feedback"));
        // Cancel, then picking Name1, makes the first profile active again.
        HostFixture.Run("click NewProfileWindow/Cancel", "wait 1", "click ProfilesWindow/Name1", "wait 0.5");
        Assert.Equal("John", Text("PlayerName"));

        // Delete asks for confirmation, naming the active profile. After confirming, the remaining
        // profile takes over and Delete no longer opens the window.
        HostFixture.Run("click ProfilesWindow/Delete", "wait 1");
        Assert.Equal("John", Text("ConfirmDeleteWindow/ProfileName"));
        HostFixture.Run("click ConfirmDeleteWindow/Confirm", "wait 1", "click ProfilesWindow/Delete", "wait 1");
        Assert.False(Window("ConfirmDeleteWindow").Opened);
        Assert.Equal("Mary", Assert.Single(HostFixture.SavedProfiles()).Name);
        Assert.Equal("Mary", Text("PlayerName"));
    }

    [Fact]
    public void OptionsSetTheVolumesFullScreenAndCursor()
    {
        HostFixture.NewWorld();
        HostFixture.SaveProfile("John");
        Game.Start();
        // Started from the first scene, the 13 s wait passes the splash and reset scenes before
        // Options is clicked.
        HostFixture.Run("wait 13", "click OptionsButton", "wait 1");
        // As dragging the scrollbars would: the host has no scrollbar command.
        GameObject.Find("OptionsWindow/MusicVolume").GetComponent<Scrollbar>().value = 0.3f;
        GameObject.Find("OptionsWindow/SoundVolume").GetComponent<Scrollbar>().value = 0.6f;
        // Music volume reaches Toolbox and MasterAudio's playlist volume. Sound volume reaches
        // PlayerPrefs and MasterAudio's master volume.
        Assert.Equal(0.3f, Toolbox.Instance.VolumeMusic);
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("SoundVolume"));
        Assert.Equal(0.3f, MasterAudio.PlaylistMasterVolume);
        Assert.Equal(0.6f, MasterAudio.MasterVolumeLevel);
        // The custom cursor is seen through Cursor's non-public static _texture field, which is
        // non-null while the cursor is set.
        FieldInfo cursor = typeof(Cursor).GetField("_texture", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.NotNull(cursor.GetValue(null));

        // Toggling FullScreen and CustomCursor, then Apply, turns both off, stores 0 for each in
        // PlayerPrefs and clears the cursor texture.
        HostFixture.Run("click OptionsWindow/FullScreen", "wait 0.1", "click OptionsWindow/CustomCursor", "click OptionsWindow/Apply");
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, PlayerPrefs.GetInt("Fullscreen"));
        Assert.Equal(0, PlayerPrefs.GetInt("CustomCursor"));
        Assert.Null(cursor.GetValue(null));
    }

    [Fact]
    public void AChosenTileSetIsSavedOnTheProfileAndFramed()
    {
        HostFixture.NewWorld();
        HostFixture.SaveProfile("John");
        Game.Start("05MainScreen");
        HostFixture.Run("wait 1", "click OptionsButton", "wait 1", "click OptionsWindow/Tile3", "click OptionsWindow/Block2");

        // Both choices reach the saved profile without any Apply. The chosen frames switch to the
        // selected sprite while the others keep the plain frame.
        PlayerProfile saved = HostFixture.SavedProfiles()[0];
        Assert.Equal((3, 2), (saved.TileSet, saved.BlockTileSet));
        Assert.Equal(new[] { "tile_frame", "tile_frame_selected", "tile_frame_selected" },
            SpriteNames("OptionsWindow/Tile1", "OptionsWindow/Tile3", "OptionsWindow/Block2"));
    }

    [Fact]
    public void TheGalleryShowsEachPagesDoneLevelsAndATooltip()
    {
        HostFixture.NewWorld();
        HostFixture.SaveProfile("John", p =>
        {
            p.GameModeChoosen = true;
            // Chapter 1 has levels 1-2 done and chapter 2 has level 1 done.
            p.ModeNormal[0].Levels[0].Completed = p.ModeNormal[0].Levels[1].Completed = true;
            p.ModeNormal[1].Levels[0].Completed = true;
        });
        Game.Start("05MainScreen");
        HostFixture.Run("wait 1", "click GalleryButton", "wait 1", "hover Case1/Level2");

        Assert.Equal("Case #1\nThe Harbour Watchman", Text("GalleryWindow/Title"));
        // Done levels show a sprite named by the level's number across the whole game, so chapter
        // 2's first is 11. Levels not done show empty.
        Assert.Equal(new[] { "1", "2", "empty" }, SpriteNames("Case1/Level1", "Case1/Level2", "Case1/Level3"));
        Assert.Equal("The light went out at midnight", Text("Tooltip/Text"));
        Assert.Equal(1f, GameObject.Find("GalleryWindow/Tooltip").GetComponent<CanvasGroup>().alpha);

        HostFixture.Run("click GalleryWindow/Next", "wait 0.5");
        Assert.Equal("Case #2\nThe Silent Organ", Text("GalleryWindow/Title"));
        Assert.Equal(new[] { "11", "empty" }, SpriteNames("Case2/Level1", "Case2/Level2"));

        // Reopened, the gallery starts again at the first page and Next goes on to the second.
        HostFixture.Run("click GalleryWindow/Close", "wait 1", "click GalleryButton", "wait 1");
        Assert.Equal("Case #1\nThe Harbour Watchman", Text("GalleryWindow/Title"));
        HostFixture.Run("click GalleryWindow/Next", "wait 0.5");
        Assert.Equal("Case #2\nThe Silent Organ", Text("GalleryWindow/Title"));
    }

    [Fact]
    public void TheButterflyFliesItsPathAgainOnEachHover()
    {
        HostFixture.NewWorld();
        HostFixture.SaveProfile("John");
        Game.Start("05MainScreen");
        HostFixture.Run("wait 1");
        // Within 0.5 s of a hover the butterfly leaves its perch.
        Transform butterfly = GameObject.Find("ButterFly").transform;
        Vector3 perch = butterfly.position;
        HostFixture.Run("hover ButterFly", "wait 0.5");
        Assert.NotEqual(perch, butterfly.position);
        // Past the path's second: back on its perch and rested, it flies on the next hover.
        HostFixture.Run("wait 0.7", "hover ButterFly", "wait 0.3");
        Assert.NotEqual(perch, butterfly.position);
    }

    [Fact]
    public void TheCreditsShowTheBuildAndToggleLanguageStepsTheLanguage()
    {
        // NewWorld returns the assets folder. Only the first line of its build file appears after
        // "Version: ".
        string assets = HostFixture.NewWorld();
        File.WriteAllText(Path.Combine(assets, "build"), "2.3.4 (build 9)\nnotes\n");
        HostFixture.SaveProfile("John");
        Game.Start("05MainScreen");
        HostFixture.Run("wait 1");
        Assert.Equal("Version: 2.3.4 (build 9)", Text("Version"));

        // ToggleLanguage added at run time switches to French after about 3 s and back to English
        // 3 s later.
        GameObject.Find("Canvas").AddComponent<ToggleLanguage>();
        HostFixture.Run("wait 3.1");
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
        HostFixture.Run("wait 3");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void DuplicateNamesMatchCase()
    {
        HostFixture.NewWorld();
        HostFixture.SaveProfile("John");
        Game.Start("05MainScreen");
        HostFixture.Run("wait 1", "click ProfilesButton", "wait 1", "click ProfilesWindow/New", "wait 1",
            "type NewProfileWindow/Input john", "key Return", "wait 1");
        // Names are compared case-sensitively, so a lowercase variant is accepted and saved after
        // the existing name.
        Assert.Equal(new[] { "John", "john" }, HostFixture.SavedProfiles().ConvertAll(p => p.Name));
    }

    [Fact]
    public void AtMostFiveProfilesAndTheLastIsNeverDeleted()
    {
        HostFixture.NewWorld();
        HostFixture.SaveProfile("Ann");
        Game.Start("05MainScreen");
        HostFixture.Run("wait 1", "click ProfilesButton", "wait 1");
        // With a single profile, Delete is disabled, and even a direct DeletePlayerProfile call
        // leaves it on disk.
        Assert.False(GameObject.Find("ProfilesWindow/Delete").GetComponent<Button>().interactable);
        Toolbox.Instance.ProfileManager.DeletePlayerProfile(Toolbox.Instance.ProfileManager.Profiles[0]);
        Assert.Single(HostFixture.SavedProfiles());

        foreach (string name in new[] { "Bob", "Cid", "Dan", "Eve" })
        {
            // Four profiles added through ProfileManager make five. New then opens no window and
            // the count stays 5.
            Toolbox.Instance.ProfileManager.AddPlayer(name);
        }
        HostFixture.Run("click ProfilesWindow/New", "wait 1");
        Assert.False(Window("NewProfileWindow").Opened);
        Assert.Equal(5, HostFixture.SavedProfiles().Count);
    }

    [Fact]
    public void WithNoActiveProfileTheFirstTakesOverAsWhenTheActiveOneIsDeleted()
    {
        HostFixture.NewWorld();
        PlayerProfile ann = HostFixture.SaveProfile("Ann");
        PlayerProfile bob = HostFixture.SaveProfile("Bob");
        ann.Active = bob.Active = false;
        // Both seeded profiles are marked inactive and written straight through SaveSystem,
        // replacing what SaveProfile wrote.
        SaveSystem.SaveToDisk(JsonConvert.SerializeObject(new[] { ann, bob }));
        Game.Start("05MainScreen");
        HostFixture.Run("wait 1");
        // With no active profile, the first in the list is shown.
        Assert.Equal("Ann", Text("PlayerName"));

        // Deleting the second leaves the first as the single saved profile, now Active.
        HostFixture.Run("click ProfilesButton", "wait 1", "click ProfilesWindow/Name2", "wait 0.5", "click ProfilesWindow/Delete",
            "wait 1", "click ConfirmDeleteWindow/Confirm", "wait 1");
        Assert.True(Assert.Single(HostFixture.SavedProfiles()).Active);
        Assert.Equal("Ann", Text("PlayerName"));
    }

    private static MicroUIWindow Window(string path)
    {
        return GameObject.Find(path).GetComponent<MicroUIWindow>();
    }

    private static string Text(string path)
    {
        return Game.Show(path)[0];
    }

    private static string[] SpriteNames(params string[] paths)
    {
        return System.Array.ConvertAll(paths, p => GameObject.Find(p).GetComponent<Image>().sprite.name);
    }
}
