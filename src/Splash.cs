/*
 * Runs a splash scene. It sets the intro flag and loads the effect and music volumes from player
 * prefs into Toolbox. In the publisher splash scene it shows an image read at run time from
 * streaming assets, and skips straight on when that file is absent. It then calls the scene fader
 * twice and, after three seconds, has the fader load NextScene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Splash : MonoBehaviour
{
    [SerializeField]                                    public string NextScene;
    internal Image                                      SplashPub;
    internal Texture2D                                  SplashTexture;
    private bool                                        _skipped;

    private Texture2D LoadTextureFromFile()
    {
        byte[] byteTexture                              = System.IO.File.ReadAllBytes(System.IO.Path.Combine(Application.streamingAssetsPath, "splashpub.jpg"));
        // LoadImage resizes the texture to match the decoded file, so the 1×1 starting size does
        // not matter.
        SplashTexture                                   = new Texture2D(1, 1);
        SplashTexture.LoadImage(byteTexture);
        return SplashTexture;
    }
    
    private void Start()
    {
        Toolbox.Instance.DisplayIntro                   = true;
        // Both volumes default to 1 when their key has never been saved.
        Toolbox.Instance.VolumeSFX                      = PlayerPrefs.GetFloat("SoundVolume", 1f);
        Toolbox.Instance.VolumeMusic                    = PlayerPrefs.GetFloat("MusicVolume", 1f);
        // Without the image file, only the publisher splash scene skips ahead; other scenes still
        // run the fader calls and the timer.
        if (!File.Exists(Path.Combine(Application.streamingAssetsPath, "splashpub.jpg")))
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SplashPub)
            {
                LoadNextScene();
                return;
            }
        }
        // A null SplashPub means no logo has been built yet, so this component creates the logo
        // object only once.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SplashPub && SplashPub == null)
        {
            GameObject cLogoPub                         = new GameObject();
            cLogoPub.name                               = "LogoPub";
            cLogoPub.AddComponent<RectTransform>();
            cLogoPub.transform.SetParent(transform);
            SplashPub                                   = cLogoPub.AddComponent<Image>();
            SplashPub.GetComponent<Transform>().localPosition   = Vector3.zero;
            SplashPub.GetComponent<Transform>().localScale      = Vector3.one;
            Texture2D texture                           = LoadTextureFromFile();
            // The sprite covers the whole texture with its pivot at the centre.
            SplashPub.sprite                            = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            SplashPub.preserveAspect                    = true;
            SplashPub.SetNativeSize();
        }
        SceneFader.instance.FadeTo(1f, 0f);
        SceneFader.instance.FadeTo(0f, 1f);
        // Called by name through Invoke, so renaming LoadNextScene breaks this string.
        Invoke("LoadNextScene", 3f);
    }

    private void LoadNextScene()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.SplashDev)
        {
            SceneFader.instance.LoadLevel(NextScene, false);
        }
        else
        {
            SceneFader.instance.LoadLevel(NextScene, false);
        }
    }

}
