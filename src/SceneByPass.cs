/*
 * On start, asks the scene fader to load NextScene, passing true only when the active scene is the
 * pre-reset scene.
 */
using UnityEngine;

public class SceneByPass : MonoBehaviour
{
    [SerializeField]
    public string NextScene;

    private void Start()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.PreReset)
        {
            SceneFader.instance.LoadLevel(NextScene, true);
        }
        else
        {
            SceneFader.instance.LoadLevel(NextScene, false);
        }
    }
}
