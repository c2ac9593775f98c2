/*
 * Starts the game from its first scene with a prepared assets folder and follows the splash and
 * reset scenes to the main screen. It checks the settings read on the way.
 */
using System.IO;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashesAndResetLeadToTheMainScreen()
    {
        string assets = HostFixture.NewWorld();
        // The lang file's first line picks the starting language.
        File.WriteAllText(Path.Combine(assets, "lang"), "French\n");
        // A JPEG header of 48 x 32 pixels: SOI, then a SOF0 segment.
        File.WriteAllBytes(Path.Combine(assets, "splashpub.jpg"), new byte[]
        {
            0xFF, 0xD8, 0xFF, 0xC0, 0x00, 0x11, 0x08, 0x00, 0x20, 0x00, 0x30, 0x03,
            0x01, 0x22, 0x00, 0x02, 0x11, 0x01, 0x03, 0x11, 0x01, 0xFF, 0xD9
        });
        // Volumes stored in PlayerPrefs are loaded into Toolbox at start.
        PlayerPrefs.SetFloat("SoundVolume", 0.25f);
        PlayerPrefs.SetFloat("MusicVolume", 0.5f);

        Game.Start();
        HostFixture.Run("wait 1");
        Image logo = GameObject.Find("LogoPub").GetComponent<Image>();
        // The publisher logo is sized from the image's own header.
        Assert.Equal(new Vector2(48, 32), logo.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(0.25f, Toolbox.Instance.VolumeSFX);
        Assert.Equal(0.5f, Toolbox.Instance.VolumeMusic);

        HostFixture.Run("wait 12");
        // After 13 s in all, the scenes have loaded in this order, ending on the main screen.
        Assert.Equal(new[] { "00SplashPub", "01SplashDev", "02PreReset", "03Reset", "05MainScreen" }, HostFixture.Loaded);
        Assert.Equal("05MainScreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void WithoutThePublisherImageTheSplashMovesOnAtOnce()
    {
        HostFixture.NewWorld();

        Game.Start();
        HostFixture.Run("wait 2");

        // Without splashpub.jpg there is no LogoPub, and within 2 s the developer splash is
        // active. With nothing in PlayerPrefs, music volume defaults to 1.
        Assert.Null(GameObject.Find("LogoPub"));
        Assert.Equal("01SplashDev", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Toolbox.Instance.VolumeMusic);
    }
}
