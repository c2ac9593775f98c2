/*
 * A chapter entry on a selection screen, with a curtain animator and an audio source found among
 * its children on Awake. Setup opens the entry for OPEN or SOLVED status and closes it otherwise.
 * Open returns true only when it plays the first-time curtain animation and sound. Clicks reach
 * the chapter manager only while the entry is open.
 */
using UnityEngine;
using UnityEngine.Assertions;
using DarkTonic.MasterAudio;

public class LevelChapter : MonoBehaviour
{
    [Range(1,12)]
    public int ChapterNumber = 1;
    public bool Opened;
    public GameObject Particles;

    private Animator _curtainAnimator;
    private AudioSource _as;
    
    private void Awake()
    {
        _curtainAnimator = GetComponentInChildren<Animator>();
        _as = GetComponentInChildren<AudioSource>();
    }

    public void Start()
    {

    }

    /// <summary>
    /// Returns Open's result, which is true only when the opening animation just played. A closed
    /// chapter returns false.
    /// </summary>
    public bool Setup(CaseStatus status, bool curtainPlayed)
    {
        if (status == CaseStatus.OPEN || status == CaseStatus.SOLVED)
        {
            return Open(curtainPlayed);
        }

        Close();
        return false;
    }

    public void MouseOverAction()
    {
    }

    public void MouseOutAction()
    {
    }

    public void ClickAction()
    {
        if (!Opened) return;

        Toolbox.Instance.ChapterManager.OpenChapter(ChapterNumber);
        MasterAudio.PlaySound("ui_mouse_click");
    }

    public bool Open(bool curtainPlayed)
    {
        Opened = true;
        Particles.SetActive(true);
        if (curtainPlayed)
        {
            // The curtain was already shown earlier, so it jumps straight to the opened state
            // without sound and reports false.
            _curtainAnimator.SetTrigger("Opened");
        } else
        {
            // The sound's volume follows the global SFX setting each time it plays.
            _as.volume = Toolbox.Instance.VolumeSFX;
            _as.Play();
            _curtainAnimator.SetTrigger("OpenAnimation");
            return true;
        }
        return false;
    }

    public void Close()
    {
        Opened = false;
        _curtainAnimator.SetTrigger("Closed");
        Particles.SetActive(false);
    }
}
