/*
 * Drives the game-over screen: it plays the defeat sound, fades in the backdrop over two seconds,
 * then pops the panel in and fades in its button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class GameOverWrapper : MonoBehaviour {
    public Button Button;
    public CanvasGroup CanvasGroup;
    public CanvasGroup CanvasGroupButton;
    public RectTransform PopUp;
    
    public void Activate() {
        MasterAudio.PlaySound("defeat");
        // Input is enabled only in the last callback, so the screen can't be clicked until the
        // pop-in has finished.
        CanvasGroup.DOFade(1, 2f).OnComplete(() => {
            PopUp.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack).OnComplete(() => {
                CanvasGroupButton.DOFade(1, 0.2f);
                Button.interactable = true;
                CanvasGroup.interactable = true;
                CanvasGroup.blocksRaycasts = true;
            });
        });
    }
}
