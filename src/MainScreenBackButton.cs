/*
 * Loads the Reset scene and disables its own button until EnableMe turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainScreenBackButton : MonoBehaviour {

    public void EnableMe()
    {
        GetComponent<Button>().interactable = true;
    }

    public void BacktoMainScreen()
    {
        SceneFader.instance.LoadLevel(Scenes.Reset, false);
        GetComponent<Button>().interactable = false;
    }
}
