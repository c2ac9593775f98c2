/*
 * Toggles the escape menu window with the Escape key and offers restart and return-to-menu
 * actions. Three public flags, set through their setters, block the toggle while an options,
 * restart or exit popup is open, and GameManager.EscMenuLocked blocks it too. WindowAction copies
 * the window state it is given into _opened and GameManager.GamePaused, which keeps the key toggle
 * in step when the window is opened or closed another way.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MicroUI;
using MiniGame;

public class MicroUIWindowEscMenuAction : MonoBehaviour
{
    public bool OptionsOpened = false;
    public bool RestartConfirmOpened = false;
    public bool ExitConfirmOpened = false;

    private MicroUIWindow _myWindow;
    private bool _opened;

    private GameManager _gm;
    private MiniGameManager _gmMiniGame;

    public void SetOptionsOpened(bool status) {
        OptionsOpened = status;
    }

    public void SetRestartConfirmOpened(bool status)
    {
        RestartConfirmOpened = status;
    }

    public void SetExitConfirmOpened(bool status)
    {
        ExitConfirmOpened = status;
    }

    void Awake ()
    {
        _myWindow = GetComponent<MicroUIWindow>();
        _gm = FindObjectOfType<GameManager>();
    }
	
	void Update ()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bool lockStatus = !GameManager.EscMenuLocked;
            bool noPopUp = !AnyPopUpOpened();
            if (lockStatus && noPopUp)
            {
                // Flips the local flag instead of reading the window, so _opened must be kept in
                // step through WindowAction.
                _opened = !_opened;
                DarkTonic.MasterAudio.MasterAudio.PlaySound("ui_mouse_click");
                _myWindow.SetWindowState(_opened);
            }
        }
	}

    public bool AnyPopUpOpened()
    {
        return OptionsOpened || RestartConfirmOpened || ExitConfirmOpened;
    }

    public void Restart()
    {
        // Reloads the current scene by name through the fader.
        SceneFader.instance.LoadLevel(SceneManager.GetActiveScene().name, false);
    }

    public void BackMainMenu()
    {
        SceneFader.instance.LoadLevel(Scenes.Reset, false);
    }

    private void WindowAction(bool status)
    {
        GameManager.GamePaused = status;
        _opened = status;
    }
}
