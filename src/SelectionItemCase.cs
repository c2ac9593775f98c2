/*
 * One entry in the case list. UpdateSettings pulls the player's chapter record and localised
 * chapter info from ChapterManager, copies number, title and status, and computes a completion
 * percentage from the chapter's levels. UpdateCase then switches between the open, unavailable and
 * solved visuals. A left click opens case details for an open case, or for a solved case opens the
 * reopen window and hands it this entry. A right click on an open case marks it solved.
 * ReopenCaseWindow calls back into UpdateSettings after reopening.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using I2.Loc;
using MicroUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectionItemCase : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    public int                          Number;
    [SerializeField]
    public Text                         CaseName;
    [SerializeField]
    public CaseStatus                   Status;
    [SerializeField]
    public float                        PercentDone;
    private string                      _title;
    public RectTransform                Open;
    public RectTransform                Unavailable;
    public RectTransform                Solved;
    public Image                        CaseProgress;
    public Text                         CaseProgressText;
    internal ChapterManager             ChapterManager;
    internal CaseListWrapper            CaseListWrapper;
    private Button                      _myButton;
    private EventSounds                 _mySounds;
    private ReopenCaseWindow            _reopenCaseWindow;
    private MicroUI.MicroUIWindow       _reopenUIWindow;

    /// <summary>
    /// Setting the title also rewrites the label with the localised prefix and the number, so
    /// Number must be set first, as UpdateSettings does.
    /// </summary>
    public string Title
    {
        get
        {
            return _title;
        }
        set
        {
            _title                      = value;
            CaseName.text               = GetCaseTitle();
        }
    }

    private void Awake()
    {
        CaseListWrapper                 = FindObjectOfType<CaseListWrapper>();
        ChapterManager                  = FindObjectOfType<ChapterManager>();
        _reopenCaseWindow               = FindObjectOfType<ReopenCaseWindow>();
        // A ReopenCaseWindow with a MicroUIWindow must be in the scene when this entry wakes.
        _reopenUIWindow                 = _reopenCaseWindow.GetComponent<MicroUI.MicroUIWindow>();
    }

    /// <summary>
    /// Fetches the button and sound components on each call; UpdateCase needs them through
    /// SetButtonInteractable.
    /// </summary>
    public void UpdateSettings(int caseNumber)
    {
        //Components
        _myButton                       = GetComponent<Button>();
        _mySounds                       = GetComponent<EventSounds>();
        PlayerChapter cCase             = ChapterManager.GetPlayerChapter(caseNumber);
        if (cCase == null)
        {
            Debug.LogError("myInfo NULL caseNumber " + caseNumber);
        }
        ChapterInfo cMe                 = ChapterManager.GetLocaleInfoFromCase(caseNumber);
        if (cMe == null)
        {
            Debug.LogError("myStaticInfo NULL caseNumber " + caseNumber);
        }
        //Name
        Number                          = cCase.Number;
        Title                           = cMe.Name;
        //Status
        Status                          = cCase.Status;
        //% of Done Levels
        List<PlayerLevel> cLevels       = ChapterManager.GetLevelsFromCase(Number);
        int completed                   = 0;
        for (int i = 0; i < cLevels.Count; i++)
        {
            if (cLevels[i].Completed) completed++;
        }
        // Divides by the level count plus one, so finishing every level stays below 100. Example:
        // 4 levels, all completed, give 100 / 5 = 20, times 4 = 80 percent.
        float pDone                     = 100f / (cLevels.Count + 1);
        PercentDone                     = pDone * completed; 
        //Visuals
        UpdateCase();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            ButtonAction();
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            PlayerChapter cCase         = ChapterManager.GetPlayerChapter(Number);
            if (Status == CaseStatus.OPEN)
            {
                // Only an open case changes; right-clicking a solved or unavailable case does
                // nothing.
                ChapterManager.SetCaseStatus(Number, CaseStatus.SOLVED);
                DarkTonic.MasterAudio.MasterAudio.PlaySound("papersound"); //case with paper sound
                // Rerunning UpdateSettings reloads the status from ChapterManager and refreshes
                // the visuals.
                UpdateSettings(Number);
            }
        }
    }

    public void ButtonAction()
    {
        if (Status == CaseStatus.SOLVED)
        {
            _reopenUIWindow.SetWindowState(true);
            // The window reads this reference when its reopen action runs, so it must stay set
            // until then.
            _reopenCaseWindow.SelectionItemCase = this;
        }
        else if (Status == CaseStatus.OPEN)
        {
            CaseListWrapper.OpenCaseDetails(Number, 0.3f, 0.4f);
        }
    }

    public void UpdateCase()
    {
        switch (Status)
        {
            case CaseStatus.OPEN:
                Open.gameObject.SetActive       (true);
                Unavailable.gameObject.SetActive(false);
                Solved.gameObject.SetActive     (false);
                CaseName.text                   = GetCaseTitle();
                // Values of 95 or more show as full. Example: 19 of 19 levels give 5 × 19 = 95,
                // which is shown as 100%.
                if (PercentDone >= 95)
                {
                    PercentDone = 100;
                }
                CaseProgress.fillAmount = (PercentDone / 100);
                // Ceiling rounds partial values up. Example: 1 of 2 levels gives 100 / 3 = 33.3,
                // shown as 34%.
                CaseProgressText.text = Math.Ceiling(PercentDone).ToString() + "%";
                SetButtonInteractable(true);
                break;
            case CaseStatus.SOLVED:
                Open.gameObject.SetActive       (false);
                Unavailable.gameObject.SetActive(false);
                Solved.gameObject.SetActive     (true);
                SetButtonInteractable           (true);
                break;
            case CaseStatus.UNAVAILABE:
                Open.gameObject.SetActive       (false);
                Unavailable.gameObject.SetActive(true);
                Solved.gameObject.SetActive     (false);
                SetButtonInteractable           (false);
                break;
        }
        GetCaseTitle();
    }

    private string GetCaseTitle()
    {
        string cPrefix = LocalizationManager.GetTermTranslation("CaseList/CasePrefix");
        // Example: with prefix P, number 3 and title T, the label reads "P 3:", then a line break,
        // then T.
        return cPrefix + " " + Number + ":\n" + _title;
    }

    private void SetButtonInteractable(bool buttonStatus)
    {
        _myButton.interactable          = buttonStatus;
        _mySounds.disableSounds         = (!buttonStatus);
    }
}
