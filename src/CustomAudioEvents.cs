/*
 * Switches the music playlist to match each newly loaded scene. Every sceneLoaded event starts
 * CheckPlaylists, which waits for the end of the frame and then until MasterAudio finishes
 * warming. It then takes the first PlaylistController and picks a playlist by scene name. The
 * splash scene also applies the saved music and effects volumes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;

public class CustomAudioEvents : MonoBehaviour
{
    PlaylistController playList;

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        StartCoroutine("CheckPlaylists");
    }

    public void ResetPlayListVolumes()
    {
        playList.PlaylistVolume = 1f;
    }

    IEnumerator CheckPlaylists()
    {
        yield return new WaitForEndOfFrame();
        while (MasterAudio.IsWarming)
        {
            yield return null;
        }
        // Needs at least one PlaylistController. playList stays unset until this line runs, so
        // ResetPlayListVolumes depends on it having run first.
        playList = PlaylistController.Instances[0];
        // The Reset scene leaves the current playlist unchanged.
        if (SceneManager.GetActiveScene().name == Scenes.SplashPub)
        {
            MasterAudio.PlaylistMasterVolume = Toolbox.Instance.VolumeMusic;
            MasterAudio.MasterVolumeLevel = Toolbox.Instance.VolumeSFX;
            playList.ChangePlaylist("MainTheme", true);
        }
        else if (SceneManager.GetActiveScene().name == Scenes.Reset)
        {
            
        }
        else if (SceneManager.GetActiveScene().name == Scenes.BoardLoading)
        {
            playList.ChangePlaylist("InGame", true);
        }
        else if (SceneManager.GetActiveScene().name == Scenes.CutScene || SceneManager.GetActiveScene().name == Scenes.LeveCutScene) {
            playList.ChangePlaylist("Intro", true);
        }
        else if (SceneManager.GetActiveScene().name == Scenes.MainScreen)
        {
            playList.ChangePlaylist("MainTheme", true);
        }
        else if (SceneManager.GetActiveScene().name == Scenes.GameEnding)
        {
            playList.ChangePlaylist("MainTheme", true);
        }
    }

    IEnumerator PlayIntro() {
        yield return null;
        playList.StopPlaylist(false);
        playList.PlaylistVolume = 1f;
        playList.PlayNextSong();
    }
}
