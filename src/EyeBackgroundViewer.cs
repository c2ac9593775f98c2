/*
 * Fades in a copy of the game background, together with an eye-close overlay, between MouseEnter
 * and MouseExit. Start clones GameBackground beside the original. The clone gets a transparent
 * CanvasGroup that doesn't block input, plus its own canvas on the BoardDiscovered sorting layer.
 * Both fade-ins are tagged "eye" so that MouseExit can cancel them.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EyeBackgroundViewer : MonoBehaviour
{
    public CanvasGroup EyeCloseCanvasGroup;
    public GameObject GameBackground;

    private bool _busy = false;

    private CanvasGroup _gameBackgroundFade;

    IEnumerator Start()
    {
        // Until this wait ends and the clone exists, _gameBackgroundFade is null, and MouseEnter
        // would fail on it.
        yield return new WaitForEndOfFrame();

        GameObject gamePanel = GameObject.Find("GamePanel");
        GameObject g = Instantiate(GameBackground, GameBackground.transform.parent);
        g.name = "GameBackgroundFade";
        _gameBackgroundFade = g.AddComponent<CanvasGroup>();
        _gameBackgroundFade.alpha = 0f;
        _gameBackgroundFade.interactable = false;
        _gameBackgroundFade.blocksRaycasts = false;

        Canvas canvas = g.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "BoardDiscovered";
        canvas.sortingOrder = 1;
    }

    public void MouseEnter() {
        EyeCloseCanvasGroup.DOFade(1f, 0.4f).SetId("eye");
        _gameBackgroundFade.DOFade(1f, 0.4f).SetId("eye");
    }

    public void MouseExit() {
        // Killing the unfinished fade-ins stops them competing with the fade-outs started next.
        DOTween.Kill("eye");
        EyeCloseCanvasGroup.DOFade(0f, 0.3f);
        _gameBackgroundFade.DOFade(0f, 0.3f);
    }
}
