/*
 * Sets the text to the localized version label, a colon, and the first line of the build file in
 * streaming assets.
 */
using I2.Loc;
using System.IO;
using TMPro;
using UnityEngine;

public class CommitVersion : MonoBehaviour
{
    private TextMeshProUGUI _txt;
    void Awake() {
        _txt = GetComponent<TextMeshProUGUI>();
    }

    void Start() {
        // The file is read synchronously, and it must have at least one line.
        string[] lines = File.ReadAllLines(Application.streamingAssetsPath + "/build");
        string v = LocalizationManager.GetTermTranslation("Interface/CreditsVersionID");
        _txt.text = v + ": " + lines[0];
    }
}
