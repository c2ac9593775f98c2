/*
 * Fills a case's detail panel from the active player's saved levels. SetCase writes the clue text,
 * sets each footprint and replay button from that level's completion, then re-enables the play and
 * back buttons one frame later. On Start, if Toolbox has a pending level feedback, a localized
 * line for that level is typed into a dialog that slides into place, and the pending flag is
 * cleared so it shows only once. Clue lines are revealed in order, each line with a Required count
 * using up part of the number of completed levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using MicroUI;
using UnityEngine;
using UnityEngine.UI;

public class CaseDetails : MonoBehaviour {

    /// <summary>
    /// Ordered clue lines. A line with Required 0 is always shown; any other line takes its
    /// Required count out of the completed levels and is shown only if the remainder stays at zero
    /// or above.
    /// </summary>
    public List<CaseDescriptionLineInfo> LineInfo = new List<CaseDescriptionLineInfo>();

    public CanvasGroup BackButton;
    public CanvasGroup PlayButton;
    public Button PlayMiniGameButton;
    public Text Title;
    public Text Description;
    public Image Avatar;
    public RectTransform SolvedStamp;
    public RectTransform FeedbackDialog;
    public Image FeedbackDialogModalImage;
    public Image FeedbackDialogAvatar;
    public TextTypeWritter TextTypeWritter;
    public Text LevelSelectTitle;
    public Text LevelSelectDisplay;
    [Range(1,12)]
    public int DisplayAvatarAfterLevel;
    public Sprite[] AvatarList;
    public Image[] FootPrints;
    public FootprintLevel[] FootPrintScripts;
    public ReplayLevelButton[] ReplayLevelButtonScripts;
    public Color32 DisabledFootPrintColor;
    
    private string _descriptionText;
    private bool _caseCompleted;
    private bool _caseLevelsCompleted;
    /// <summary>
    /// Found in Awake; SetCase depends on it being set before it runs.
    /// </summary>
    private ChapterManager _cm;
	
	void Awake () {
        _cm = FindObjectOfType<ChapterManager>();
    }

    void Start()
    {
        // Moves the dialog 400 units below its anchor; SetDialogFeedback puts it back at zero only
        // when a translation exists.
        FeedbackDialog.anchoredPosition = new Vector2(0f, -400f);
        if (Toolbox.Instance.LevelFeedback.Active)
        {
            SetDialogFeedback();
            // Clearing the flag and its case and level stops the same feedback from appearing on a
            // later Start.
            Toolbox.Instance.LevelFeedback.Active = false;
            Toolbox.Instance.LevelFeedback.CaseNumber = 0;
            Toolbox.Instance.LevelFeedback.GlobalLevel = 0;
        }
    }

    public string DescriptionText {
        get { return _descriptionText; }
        set { _descriptionText = value; }
    }

    IEnumerator CoDisplayPlayButton() {
        // The buttons are enabled only after the frame ends, so SetDialogFeedback can still stop
        // this coroutine by name and keep them hidden behind the dialog.
        yield return new WaitForEndOfFrame();
        PlayButton.gameObject.SetActive(true);
        PlayButton.GetComponent<Button>().interactable = true;
        PlayButton.alpha = 1f;
    }

    IEnumerator CoDisplayBackButton() {
        yield return new WaitForEndOfFrame();
        BackButton.GetComponent<Button>().interactable = true;
        BackButton.alpha = 1f;
    }

    /// <summary>
    /// Fills the details of a case from its levels: the clue lines, each footprint and replay
    /// button (a done level's footprint is Completed and its button interactable; the others take
    /// DisabledFootPrintColor), with no level chosen for replay, then shows the play and back buttons.
    /// </summary>
    public void SetCase(int caseNumber)
    {
        UpdateTextComponent(caseNumber);
        Toolbox.Instance.SelectedLevelIsReplay = false;
        List<PlayerLevel> levels = _cm.GetLevelsFromCase(caseNumber);
        // The loop runs over FootPrintScripts, so levels, ReplayLevelButtonScripts and FootPrints
        // need at least as many entries, and caseNumber must exist in the active profile.
        for (int i = 0; i < FootPrintScripts.Length; i++)
        {
            bool done = levels[i].Completed;
            ReplayLevelButton replay = ReplayLevelButtonScripts[i];
            FootPrintScripts[i].CaseNumber = caseNumber;
            FootPrintScripts[i].GlobalLevel = levels[i].Level;
            // The display number is the global level minus the levels of earlier chapters. For
            // example, case 2 with global level 14 gives 14 - 10 = 4.
            FootPrintScripts[i].DisplayLevel = _cm.GetDisplayLevelOfLevel(caseNumber, levels[i].Level);
            FootPrintScripts[i].Completed = done;
            FootPrintScripts[i].Reopen = done;
            replay.CaseNumber = caseNumber;
            replay.GlobalLevel = levels[i].Level;
            replay.SetInteractable(done);
            replay.ForceReset();
            replay.Selected = false;
            replay.LevelSelectTitle.gameObject.SetActive(false);
            replay.LevelSelectDisplay.gameObject.SetActive(false);
            // A finished level gets a white footprint; any other level gets the disabled tint,
            // with Color32 converted to Color.
            FootPrints[i].color = done ? Color.white : (Color)DisabledFootPrintColor;
        }
        StartCoroutine("CoDisplayPlayButton");
        StartCoroutine("CoDisplayBackButton");
    }

    void SetDialogFeedback()
    {
        // Pads to three digits, so level 7 looks up the term "FeedbackDialogs/Level007".
        string feedbackCode = Toolbox.Instance.LevelFeedback.GlobalLevel.ToString("000");
        string str = LocalizationManager.GetTermTranslation("FeedbackDialogs/Level" + feedbackCode);
        // With no translation nothing is shown, and the play and back coroutines are left to run.
        if (!string.IsNullOrEmpty(str))
        {
            StopCoroutine("CoDisplayPlayButton");
            StopCoroutine("CoDisplayBackButton");
            FeedbackDialogModalImage.enabled = true;
            // Unity's integer Random.Range excludes its upper bound, so this picks index 0, 1 or
            // 2, and AvatarList needs at least three sprites.
            FeedbackDialogAvatar.sprite = AvatarList[UnityEngine.Random.Range(0, 3)];
            TextTypeWritter.SetStart(str);
            FeedbackDialog.anchoredPosition = Vector2.zero;
        }
    }

    public void CloseFeedBack()
    {
        // Only the modal image is hidden; the dialog's position is left as it is.
        FeedbackDialogModalImage.enabled = false;
    }

    /// <summary>
    /// Reads levels through Toolbox.Instance.ChapterManager rather than _cm, but both refer to the
    /// registered manager.
    /// </summary>
    void UpdateTextComponent(int caseNumber) {
        string returnText = "";
        List<PlayerLevel> levels = Toolbox.Instance.ChapterManager.GetLevelsFromCase(caseNumber);
        int levelsCompleted = 0;
        for (int i = 0; i < levels.Count; i++) {
            if (levels[i].Completed) {
                levelsCompleted += 1;
	        }
	    }
        for (int i = 0; i < LineInfo.Count; i++) {
            string br = "\n";
            // The first line gets no leading newline, so lines are separated without a blank
            // start.
            if (i == 0) br = "";
            if (LineInfo[i].Required == 0) {
                returnText += br + "<color=#7A3B12>" + LineInfo[i].Prefix + ": </color>" + LineInfo[i].Info;
            } else {
                levelsCompleted -= LineInfo[i].Required;
                if (levelsCompleted >= 0) {
                    returnText += br + "<color=#7A3B12>" + LineInfo[i].Prefix + ": </color>" + LineInfo[i].Info;
                } else {
                    returnText += br + "<color=#7A3B12>" + LineInfo[i].Prefix + ": </color> ?";
                }
            }
	    }
        Description.text = returnText;
    }

    public void PlayMiniGame() {
        // The flag is set before the scene load so the MiniGame scene can read it.
        Toolbox.Instance.IsMiniGame = true;
        SceneFader.instance.LoadLevel(Scenes.MiniGame, false);
    }
}
