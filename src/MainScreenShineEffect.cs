/*
 * Loops the shine image forever, fading it to clear and back over Duration seconds each way.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainScreenShineEffect : MonoBehaviour
{
    public Image ShineImage;
    public float Duration;

    private void Start()
    {
        ShineImage.DOFade(0, Duration).SetLoops(-1, LoopType.Yoyo);
    }
}
