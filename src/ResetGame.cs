/*
 * Runs once at scene start to put the game back to a fresh state. It unlocks the escape menu,
 * restores normal time scale and removes the stored language key. It then applies a language named
 * in a lang file under streaming assets, if that file exists. Finally it destroys every
 * ChapterManager, profile manager and options window object and moves to the main screen.
 */
using I2.Loc;
using MicroUI;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetGame : MonoBehaviour
{
    private void Start()
    {
        GameManager.EscMenuLocked = false;
        Time.timeScale          = 1;
        // Removes the stored language choice before the file-based choice below is applied.
        PlayerPrefs.DeleteKey("I2 Language");
        if (System.IO.File.Exists(Path.Combine(Application.streamingAssetsPath, "lang")))
        {
            string[] lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(Application.streamingAssetsPath, "lang"));

            LocalizationManager.UpdateSources();

            var langs = LocalizationManager.GetAllLanguages();

            // Only the first line of the lang file is used as the language name.
            Debug.Log("langs.Count (" + langs.Count + ") langFile Exists " + lines[0]);

            for (int i = 0; i < langs.Count; ++i)
            {   
                // Matches by substring, so a short name matches any language whose name contains
                // it. When several languages match, the last one in the list is set.
                if (langs[i].Contains(lines[0]))
                {
                    Debug.Log("langFile Contains " + lines[0]);
                    LocalizationManager.CurrentLanguage = lines[0];
                }
            }
        }
        // Destroys whole game objects, not just the components, so the main screen starts without
        // these managers.
        ChapterManager[] chapterManagers = FindObjectsOfType<ChapterManager>();
        foreach (ChapterManager chapterManager in chapterManagers)
        {
            Destroy(chapterManager.gameObject);
        }
        MicroUIProfileManager[] profileManagers = FindObjectsOfType<MicroUIProfileManager>();
        foreach (MicroUIProfileManager profileManager in profileManagers)
        {
            Destroy(profileManager.gameObject);
        }
        MicroUIWindowOptionsAction[] optionManagers = FindObjectsOfType<MicroUIWindowOptionsAction>();
        foreach (MicroUIWindowOptionsAction optionMenagers in optionManagers)
        {
            Destroy(optionMenagers.gameObject);
        }

        Toolbox.Instance.CutsceneNumber = 1;
        // In the reset scene the fader is set first and LoadLevel gets true; from any other scene
        // the main screen loads directly without the fader.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.Reset)
        {
            SceneFader.instance.FadeTo(1f, 0f);
            SceneFader.instance.LoadLevel(Scenes.MainScreen, true);
        }
        else
        {
            SceneManager.LoadScene(Scenes.MainScreen);
        }
    }
}
