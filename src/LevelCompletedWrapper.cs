/*
 * Holds references to the level-completed screen's character, dialog bubble, dialog text, button
 * group and proceed button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class LevelCompletedWrapper : MonoBehaviour {
    public RectTransform CharacterWrapper;
    public RectTransform DialogBubble;
    public Text DialogText;

    public CanvasGroup ButtonCanvas;

    public Button ProceedButton;

    private void ShowBackButton() {
    }
}
