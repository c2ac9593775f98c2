/*
 * Drives the horizontal list of cases. Awake finds the shared ChapterManager, the CaseDetails
 * panel and the main-screen back button. Start chooses which ScrollSnap page to show, and
 * OpenCaseDetails stores the selected chapter in Toolbox and fills CaseDetails.
 * DelayedConstruction clones a template item once for each entry in
 * ChapterManager.CaseLocaleInfoList, spaced 286 units apart, then destroys the template.
 * PlaySelectedChapter loads the board with either the chapter's first unfinished level or a level
 * already chosen for replay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using MicroUI;
using UnityEngine.UI.Extensions;

public class CaseListWrapper : MonoBehaviour {

    public List<SelectionItemCase> Cases = new List<SelectionItemCase>();
    public RectTransform NoteBook;
    private ChapterManager _caseManager;
    private RectTransform _caseDetailsWrapper;
    private RectTransform _listWrapper;
    private CaseDetails _caseDetails;
    private Button _backMainScreenButton;

    void Awake()
	{
	    _caseManager = FindObjectOfType<ChapterManager>();
        // The details wrapper is taken to be NoteBook's parent.
        _caseDetailsWrapper = NoteBook.parent.GetComponent<RectTransform>();
        _listWrapper = GetComponent<ScrollRectNoDrag>().content;
        _caseDetails = FindObjectOfType<CaseDetails>();
        _backMainScreenButton = FindObjectOfType<MainScreenBackButton>().GetComponent<Button>();
	}

    void Start() {

        Toolbox.Instance.SelectedLevelIsReplay = false;
        if (Toolbox.Instance.LevelFeedback.Active)
        {
            // Reopens the case whose level feedback is pending, so the player comes back to the
            // same case after a level.
            OpenCaseDetails(Toolbox.Instance.LevelFeedback.CaseNumber, 0.01f, 0.01f);
        }
        List<PlayerChapter> cnf = _caseManager.GetCasesOfCurrentPlayer();
        int chapterToOpen = ChapterManager.TotalChapters;
        bool existsOpenCase = false;
        // chapterToOpen ends as the last OPEN chapter in list order; it stays TotalChapters when
        // none is open.
        for (int i = 0; i < cnf.Count; i++) {
            if (cnf[i].Status == CaseStatus.OPEN) {
                chapterToOpen = cnf[i].Number;
	        }
            if (cnf[i].Status == CaseStatus.OPEN) existsOpenCase = true;
	    }
        ScrollSnap ss = GetComponent<ScrollSnap>();
        // The saved page is restored only when some case is open and the saved page is not
        // negative.
        if (existsOpenCase && Toolbox.Instance.CaseListCurrentPage >= 0) {
            int currentPage = Toolbox.Instance.CaseListCurrentPage;
            ss.SetPage(currentPage);
        } else {
            int facePage = 0;
            int limit = ChapterManager.TotalChapters - 3;
            // Example with TotalChapters 12, so limit 9: chapter 7 gives page 6, chapter 12 gives
            // 11 clamped to 9, and chapter 3 or lower gives page 0.
            if (chapterToOpen >= 4) facePage = chapterToOpen - 1;
            ss.SetPage(Mathf.Clamp(facePage, 0, limit));
        }
    }

    public void CreateCasesObjects() {
        StartCoroutine("DelayedConstruction");
    }

    IEnumerator DelayedConstruction() {
        // Waits one frame before building the list.
        yield return null;
        RectTransform rect = transform.Find("List").GetComponent<RectTransform>();

        SelectionItemCase caseTemplate = GetComponentInChildren<SelectionItemCase>();
        Vector3 posItemStart = caseTemplate.transform.localPosition;
        Cases.Clear();
        
        // Counts from 1 so names and UpdateSettings get chapter numbers, for example "Case001".
        for (int i = 1; i <= ChapterManager.CaseLocaleInfoList.Count; i++) {
	        // Each item sits 286 units right of the previous one, so item 3 is at start x + 572.
	        Vector3 position = new Vector3(posItemStart.x + (286*(i-1)), posItemStart.y, posItemStart.z);
            GameObject obj = Instantiate(caseTemplate.gameObject, caseTemplate.transform.localPosition, Quaternion.identity);
            obj.name = "Case" + i.ToString().PadLeft(3, Convert.ToChar("0"));
            obj.transform.SetParent(rect);
            obj.transform.localPosition = position;
            SelectionItemCase ob = obj.GetComponent<SelectionItemCase>();
            ob.UpdateSettings(i);
            Cases.Add(ob);
        }
        // The template is destroyed after cloning so it isn't left as an extra item in the list.
        Destroy(caseTemplate.gameObject);

        // Content width comes from TotalChapters, not the number of clones: 12 * 286 = 3432.
        var d = ChapterManager.TotalChapters * 286;
        _listWrapper.sizeDelta = new Vector2(d, _listWrapper.sizeDelta.y);
    }

    public void PlaySelectedChapter()
    {
        if (!Toolbox.Instance.SelectedLevelIsReplay)
        {
            // GetNextLevelOfCase returns 0 when every level of the chapter is complete.
            Toolbox.Instance.SelectedLevel = _caseManager.GetNextLevelOfCase(Toolbox.Instance.SelectedChapter);
            Debug.Log("Toolbox.Instance.SelectedLevel " + Toolbox.Instance.SelectedLevel);
        }
        SceneFader.instance.LoadLevel(Scenes.BoardLoading, false);
    }

    public void OpenCaseDetails(int caseNumber, float fadeDuration = 0.3f, float animDuration = 0.4f) {
        MasterAudio.PlaySound("papersound");
        Toolbox.Instance.SelectedChapter = caseNumber;
        // Stretches the details wrapper to the full screen size.
        _caseDetailsWrapper.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        _caseDetails.BackButton.interactable = true;
        _caseDetails.SetCase(caseNumber);
        // The main-screen back button stays disabled while details are open;
        // MainScreenBackButton.EnableMe turns it back on.
        _backMainScreenButton.interactable = false;
    }

    public void CloseCaseDetails() {
        // 0 means no chapter is selected, which UpdateScreenTitle shows as the select prompt.
        Toolbox.Instance.SelectedChapter = 0;
        MasterAudio.PlaySound("paperthrow");
    }
}
