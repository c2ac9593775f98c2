/*
 * Shows the current game mode in localized text while its window is open, and clears the text on
 * close.
 */
using I2.Loc;
using MicroUI;
using TMPro;
using UnityEngine;

public class GameModeWindow : MonoBehaviour
{
    public TextMeshProUGUI CurrentGameMode;

    private GameManager _gm;
    // Start is called before the first frame update
    void Start()
    {
        // The manager is looked up in Start, so opening the window before Start has run finds _gm
        // null.
        _gm = FindObjectOfType<GameManager>();
    }
    private void WindowAction(bool open) {
        if (open) {
            string currentString = LocalizationManager.GetTermTranslation("Interface/Current");
            string normalString = LocalizationManager.GetTermTranslation("Interface/Normal");
            string advancedString = LocalizationManager.GetTermTranslation("Interface/Advanced");
            string gametypeString = normalString;
            // Any mode other than ADVANCED shows the normal term, which gives text such as the
            // Current term, a colon and the Normal term.
            if (_gm.GameMode == GameMode.ADVANCED) {
                gametypeString = advancedString;
            }

            CurrentGameMode.text = currentString + ": " +  gametypeString;
        }
        else {
            CurrentGameMode.text = "";
        }
    }
}
