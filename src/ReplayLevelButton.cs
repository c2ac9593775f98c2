/*
 * Level button on the case details screen. When chosen, it becomes the only selected entry among
 * CaseDetails' replay buttons, shows the play button, and writes the chosen level into Toolbox as
 * a replay. Hover and exit fade an overlay in and out, but only while the attached FootprintLevel
 * reports Reopen, and the selected button keeps its overlay on exit. ForceReset stops any overlay
 * tween and hides the overlay; SelectThis uses it to clear every button.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ReplayLevelButton : Button 
{
    private CaseDetails                 _caseDetails;
    private ChapterManager              _caseManager;
    public bool                         Selected;
    public int                          CaseNumber;        
    public int                          GlobalLevel;           
    public RectTransform                OverEffect;
    private CanvasGroup                 _overEffectCanvasGroup;
    /// <summary>
    /// True while a hover fade-in runs, so repeated hover calls don't stack tweens; cleared when
    /// the tween completes or on ForceReset.
    /// </summary>
    private bool                        _anim;
    private FootprintLevel              _footprint;
    private EventSounds                 _mySounds;
    public Text                         LevelSelectTitle;
    public Text                         LevelSelectDisplay;

    protected override void Awake()
    {
        base.Awake();
        _caseDetails                    = FindObjectOfType<CaseDetails>();
        _caseManager                    = FindObjectOfType<ChapterManager>();
        _footprint                      = GetComponent<FootprintLevel>();
        _mySounds                       = GetComponent<EventSounds>();
        _overEffectCanvasGroup          = OverEffect.GetComponent<CanvasGroup>();
    }

    protected override void Start()
    {
        base.Start();
        LevelSelectTitle.gameObject.SetActive(false);
        LevelSelectDisplay.gameObject.SetActive(false);
    }

    public void SetInteractable(bool status)
    {
        interactable = status;
        // Sounds are muted exactly when the button can't be clicked.
        _mySounds.disableSounds = (!status);
    }

    public void SelectThis()
    {
        // Resets every button in the list, including this one, before marking this one, so only
        // one overlay stays visible.
        for (int i = 0; i < _caseDetails.ReplayLevelButtonScripts.Length; i++)
        {
            ReplayLevelButton cButton = _caseDetails.ReplayLevelButtonScripts[i];
            cButton.ForceReset();
            cButton.Selected            = false;
        }
        _overEffectCanvasGroup.alpha    = 1;
        Selected                        = true;
        _caseDetails.PlayButton.gameObject.SetActive(true);
        _caseDetails.PlayButton.gameObject.GetComponent<Button>().interactable = true;
        // Fades the play button in only when it is fully hidden; at any other alpha it is left as
        // is.
        if (_caseDetails.PlayButton.alpha == 0)
        {
            _caseDetails.PlayButton.DOFade(1f, 0.2f);
        }
        Toolbox.Instance.SelectedLevel          = GlobalLevel;
        // Stores the chapter-relative value ChapterManager returns for this global level; the
        // label below shows it as chapter, a dash, then that value.
        Toolbox.Instance.SelectedLevelDisplay   = (_caseManager.GetDisplayLevelOfLevel(Toolbox.Instance.SelectedChapter, GlobalLevel) );
        Toolbox.Instance.SelectedLevelIsReplay  = true;
        LevelSelectTitle.gameObject.SetActive(true);
        LevelSelectDisplay.gameObject.SetActive(true);
        Debug.Log(Toolbox.Instance.SelectedChapter + " - " + Toolbox.Instance.SelectedLevelDisplay);
        LevelSelectDisplay.text = Toolbox.Instance.SelectedChapter + " - " + Toolbox.Instance.SelectedLevelDisplay;
    }

    public void SetMouseOver()
    {
        if (!_footprint.Reopen) return;
        if (!_anim)
        {
            _anim = true;
            _overEffectCanvasGroup.DOFade(1, 0.2f).OnComplete(() => { _anim = false; });
        }
    }

    public void SetMouseExit()
    {
        if (!_footprint.Reopen) return;
        if (!Selected)
        {
            ForceReset();
            return;
        }
    }

    public void ForceReset()
    {
        // Killing the tween first stops a running fade from raising alpha again after it is
        // zeroed.
        _overEffectCanvasGroup.DOKill();
        _overEffectCanvasGroup.alpha        = 0;
        _anim                               = false;
    }
}
