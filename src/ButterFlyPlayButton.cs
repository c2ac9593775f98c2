/*
 * Restarts the DOTween path and sets the Loop trigger when the mouse hovers, then ignores further
 * hovers until OnStep sets Idle.
 */
using DG.Tweening;
using UnityEngine;

public class ButterFlyPlayButton : MonoBehaviour
{
    DOTweenPath _path;
    Animator _anim;
    bool _busy;
    void Start()
    {
        _busy = false;
        _path = GetComponent<DOTweenPath>();
        _anim = GetComponent<Animator>();
    }

    public void OnStep()
    {
        _anim.SetTrigger("Idle");
        // Clearing the flag lets the next hover replay.
        _busy = false;
    }

    public void PlayButterFly()
    {
        _path.DORestart();
        _anim.SetTrigger("Loop");
        _busy = true;
    }

    private void OnMouseOver()
    {
        if(_busy)
        {
            return;
        }
        PlayButterFly();
    }
}
