/*
 * MainScreen sends the game back to the reset scene through the scene fader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameEnding : MonoBehaviour
{
    public void MainScreen() {
        SceneFader.instance.LoadLevel(Scenes.Reset, false);
    }
}
