/*
 * Keeps one persistent manager for chapter selection and answers queries about the active player's
 * chapters and levels. Awake removes any extra copy, survives scene loads, registers itself in
 * Toolbox and listens for sceneLoaded. Each SelectCase load finds the scene's canvases and chapter
 * objects again, rebuilds CaseLocaleInfoList, sets up each chapter from its saved status and
 * reopens the selected chapter; loading MainScreen destroys the manager. Level numbers are global
 * across chapters, and display numbers subtract the fixed TotalChaptersLevels of every earlier
 * chapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using MicroUI;
using TMPro;

/// <summary>
/// Plain serializable pair of a chapter number and a name.
/// </summary>
[Serializable]
public class ChapterInfo
{
    public int Number;
    public string Name;
}


// This class is in charge of the chapter management.
// It's a singleton that survives the scene load and contains all the information about the current case
public class ChapterManager : MonoBehaviour
{
    /// <summary>
    /// Sets the size of CaseLocaleInfoList, the case list width and its page limit.
    /// </summary>
    public static int TotalChapters = 12;
    /// <summary>
    /// GetTotalLevelsCase returns this for every chapter, so display numbering assumes each chapter
    /// has exactly this many levels.
    /// </summary>
    public static int TotalChaptersLevels = 10;
    public LevelChapter[] LevelChapters;

    /// <summary>
    /// Static and shared; it is cleared and refilled only when SelectCase loads.
    /// </summary>
    public static List<ChapterInfo> CaseLocaleInfoList = new List<ChapterInfo>();
    public CanvasGroup ChapterCanvasGroup;
    public CanvasGroup ChapterLevelsCanvasGroup;
    private LevelChapterManager _lcm;

    void Awake()
    {
        // The counted objects include this one, so a second instance destroys itself and returns
        // before it registers in Toolbox or subscribes to scene loads.
        if (FindObjectsOfType(typeof(ChapterManager)).Length > 1)
        {
            Destroy(gameObject);
            Debug.LogWarning("More than one ChapterManager prefab exists in this Scene. Destroying the newer one called '" + GetInstanceID() + "'. You may wish to set up a Bootstrapper Scene so this does not occur.");
            return;
        }
        DontDestroyOnLoad(gameObject);
        Toolbox.Instance.ChapterManager = this;
        Reload();
        // This subscription is removed in OnDisable.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    public void OpenChapter(int chapter)
    {
        _lcm.SetChapter(chapter);
        for (int i = 0; i < LevelChapters.Length; i++)
        {
            LevelChapters[i].Particles.SetActive(false);
        }
        UpdateScreenTitle();
        // Chapters fade out over 0.2 s. The levels group is enabled only when that fade completes,
        // so the chapter group keeps taking input until then.
        ChapterCanvasGroup.DOFade(0f, 0.2f).SetEase(Ease.OutExpo).OnComplete(
            () => {
                ChapterCanvasGroup.interactable = false;
                ChapterCanvasGroup.blocksRaycasts = false;
                ChapterLevelsCanvasGroup.DOFade(1f, 0.2f);
                ChapterLevelsCanvasGroup.interactable = true;
                ChapterLevelsCanvasGroup.blocksRaycasts = true;
            });
    }

    /// <summary>
    /// Same as OpenChapter, but the levels group appears at once instead of after the chapter fade.
    /// </summary>
    public void OpenChapterNoAnimation(int chapter)
    {
        _lcm.SetChapter(chapter);
        for (int i = 0; i < LevelChapters.Length; i++)
        {
            LevelChapters[i].Particles.SetActive(false);
        }
        ChapterCanvasGroup.DOFade(0f, 0.2f);
        ChapterCanvasGroup.interactable = false;
        ChapterCanvasGroup.blocksRaycasts = false;
        ChapterLevelsCanvasGroup.alpha = 1f;
        ChapterLevelsCanvasGroup.interactable = true;
        ChapterLevelsCanvasGroup.blocksRaycasts = true;
    }

    public void CloseChapter() {
        UpdateScreenTitle();
        ChapterLevelsCanvasGroup.DOFade(0f, 0.2f).SetEase(Ease.OutExpo).OnComplete(
            () => {
                ChapterLevelsCanvasGroup.interactable = false;
                ChapterLevelsCanvasGroup.blocksRaycasts = false;
                ChapterCanvasGroup.DOFade(1f, 0.2f);
                ChapterCanvasGroup.interactable = true;
                ChapterCanvasGroup.blocksRaycasts = true;
                for (int i = 0; i < LevelChapters.Length; i++)
                {
                    LevelChapters[i].Particles.SetActive(true);
                }
            });
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// A wrapper that isn't found leaves the previous canvas group in place, but
    /// ChapterLevelsCanvasGroup must be non-null by the time it is used below.
    /// </summary>
    void Reload() {
        GameObject chapterWrapper = GameObject.Find("ChapterWrapper");
        if (chapterWrapper) {
            ChapterCanvasGroup = chapterWrapper.GetComponent<CanvasGroup>();
        }
        GameObject levelWrapper = GameObject.Find("LevelWrapper");
        if (levelWrapper) {
            ChapterLevelsCanvasGroup = levelWrapper.GetComponent<CanvasGroup>();
        }
        LevelChapter[] chapters = FindObjectsOfType<LevelChapter>();
        LevelChapters = chapters;
        LevelChapters.Reverse();
        // Each slot i is replaced with the object named "Chapter_" + (i + 1), so slot order
        // follows chapter number, and the scene needs Chapter_1 up to as many chapters as were
        // found.
        for (int i = 0; i < chapters.Length; i++)
        {
            // Encuentra los capitulos en la escena y asigna a la var
            LevelChapters[i] = GameObject.Find("Chapter_" + (i + 1)).GetComponent<LevelChapter>();
        }
        _lcm = FindObjectOfType<LevelChapterManager>();
        ChapterLevelsCanvasGroup.alpha = 0f;
        ChapterLevelsCanvasGroup.interactable = false;
        ChapterLevelsCanvasGroup.blocksRaycasts = false;
        ChapterCanvasGroup.interactable = true;
        ChapterCanvasGroup.blocksRaycasts = true;
        ChapterCanvasGroup.DOFade(1f, 0.2f);
        UpdateScreenTitle();
    }

    public void UpdateScreenTitle() {
        GameObject textObject = GameObject.Find("HeaderText");
        if (textObject) {
            TextMeshProUGUI headerText = textObject.GetComponent<TextMeshProUGUI>();
            // A SelectedChapter of zero or less means no chapter is selected.
            if (Toolbox.Instance.SelectedChapter <= 0) {
                string selectYourCase = LocalizationManager.GetTermTranslation("CaseList/SelectTheChapter");
                headerText.text = selectYourCase;
            } else {
                string caseConst = LocalizationManager.GetTermTranslation("CaseList/ChapterNumber");
                // For example, chapter 3 shows the translated label followed by ": 3".
                headerText.text = caseConst + ": " + Toolbox.Instance.SelectedChapter.ToString();
            }
        }
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {

        // The persistent copy is removed on MainScreen; if it stayed, any ChapterManager in a
        // later scene would destroy itself in Awake as a duplicate.
        if (SceneManager.GetActiveScene().name == Scenes.MainScreen)
        {
            Destroy(gameObject);
            return;
        }

        if (SceneManager.GetActiveScene().name == Scenes.SelectCase) {
            Reload();
            // The list is refilled on every SelectCase load, so it is cleared here first.
            CaseLocaleInfoList.Clear();
            // Builds one entry per chapter from 1 to TotalChapters; every entry has the name
            // "Chapter".
            for (var i = 1; i <= TotalChapters; i++) {
                string actualLevel = i.ToString();
                CaseLocaleInfoList.Add(new ChapterInfo { Number = Int32.Parse(actualLevel), Name = "Chapter" });
            }

            // Actualiza los estados de los capitulos
            for (int i = 1; i <= TotalChapters; i++) {
                // Every chapter number must exist in the profile, because pc is read without a
                // null check.
                PlayerChapter pc = Toolbox.Instance.ChapterManager.GetPlayerChapter(i);
                for (int j = 0; j < LevelChapters.Length; j++) {
                    if (LevelChapters[j].ChapterNumber == i) {
                        // When Setup returns true the curtain is marked as played and profiles are
                        // saved, so it plays only once.
                        bool caseSetup = LevelChapters[j].Setup(pc.Status, pc.CurtainPlayed);
                        if (caseSetup) {
                            pc.CurtainPlayed = true;
                            Toolbox.Instance.ProfileManager.SaveProfiles();
                        }
                        // Stops at the first scene object whose number matches.
                        break;
                    }
                }
            }
            if (Toolbox.Instance.SelectedChapter > 0)
            {
                Debug.Log("OpenChapterNoAnimation!!!!!!");
                Toolbox.Instance.ChapterManager.OpenChapterNoAnimation(Toolbox.Instance.SelectedChapter);
            }
            // When the game is ending, the running fade is cancelled and the level cut scene loads
            // straight away.
            if (Toolbox.Instance.GameEnding)
            {
                Debug.Log("::: GameEnding ::: SceneLoading");
                SceneFader.instance.CancelAndReset();
                SceneManager.LoadScene(Scenes.LeveCutScene);
            }
        }
    }

    public void BacktoMainScreen()
    {
        SceneFader.instance.LoadLevel(Scenes.Reset, false);
    }

    // returns a list with all the cases of the current player
    public List<PlayerChapter> GetCasesOfCurrentPlayer()
    {
        // Returns the active profile's ModeNormal list itself, so changes to its entries change
        // the profile.
        return Toolbox.Instance.ProfileManager.GetActivePlayerProfile().ModeNormal;
    }

    public PlayerChapter GetPlayerChapter(int caseNumber)
    {
        List<PlayerChapter> cnf = GetCasesOfCurrentPlayer();
        for (int i = 0; i < cnf.Count; i++)
        {
            if (cnf[i].Number == caseNumber)
            {
                return cnf[i];
            }
        }
        // null when the profile has no chapter with that number.
        return null;
    }

    public static ChapterInfo GetLocaleInfoFromCase(int caseNumber) {
        for (var i = 0; i < CaseLocaleInfoList.Count; i++) {
            if (CaseLocaleInfoList[i].Number == caseNumber) {
                return CaseLocaleInfoList[i];
            }
        }
        return null;
    }

    // returns a list with all the level of one case
    public List<PlayerLevel> GetLevelsFromCase(int caseNumber)
    {
        // cycle all cases to find the one with the number and return his levels
        List<PlayerChapter> cnf = GetCasesOfCurrentPlayer();
        for (int i = 0; i < cnf.Count; i++)
        {
            if (cnf[i].Number == caseNumber)
            {
                return cnf[i].Levels;
            }
        }

        // null when the chapter is missing; callers such as GetNextLevelOfCase iterate the result
        // without checking.
        return null;
    }

    /// <summary>
    /// caseNumber is ignored; every chapter counts as TotalChaptersLevels long.
    /// </summary>
    public static int GetTotalLevelsCase(int caseNumber)
    {
        return TotalChaptersLevels;
    }

    // Sets the status for the specified case
    public void SetCaseStatus(int caseNumber, CaseStatus status)
    {
        // Cycle all the cases and find the one to change the status
        List<PlayerChapter> cnf = GetCasesOfCurrentPlayer();
        // Sets every matching entry, and saves profiles even if nothing matched.
        for (int i = 0; i < cnf.Count; i++)
        {
            if (cnf[i].Number == caseNumber)
            {
                cnf[i].Status = status;
            }
        }
        Toolbox.Instance.ProfileManager.SaveProfiles();
    }

    // Returns the next not completed level of that case
    public int GetNextLevelOfCase(int caseNumber)
    {
        // cycle all cases to find the one with the number and return his levels
        List<PlayerLevel> levelList = GetLevelsFromCase(caseNumber);

        // now cycle all the levels to see if some level is not completed
        for (int i = 0; i < levelList.Count; i++)
        {
            PlayerLevel lvl = levelList[i];
            if (!lvl.Completed)
            {
                return lvl.Level;
            }
        }
        // 0 when all levels are complete.
        return 0;
    }

    public int GetDisplayLevelOfLevel(int caseNumber, int globalLevel) {
        return GetNextDisplayLevelOfCase(caseNumber, globalLevel);
    }

    // Returns the next not completed level of that case
    public int GetNextDisplayLevelOfCase(int caseNumber, int globalLevel = 0)
    {
        // cycle all cases to find the one with the number and return his levels
        int subIdx = 0;
        // Adds the level count of each earlier chapter, so chapter 3 gives subIdx = 10 + 10 = 20.
        for (int i = 1; i < caseNumber; i++) {
            subIdx += ChapterManager.GetTotalLevelsCase(i);
	    }
        // With globalLevel 0 the first unfinished level is converted; otherwise the given level
        // is. For example, chapter 3 with global level 24 gives 24 - 20 = 4. Both paths return 0
        // when nothing matches.
        if (globalLevel == 0) {
            List<PlayerLevel> levelList = GetLevelsFromCase(caseNumber);

            // now cycle all the levels to see if some level is not completed
            for (int i = 0; i < levelList.Count; i++) {
                PlayerLevel lvl = levelList[i];
                if (!lvl.Completed) {
                    return lvl.Level - subIdx;
                }
            }
        } else {
            List<PlayerLevel> levelList = GetLevelsFromCase(caseNumber);
            // now cycle all the levels to find the requested one
            for (int i = 0; i < levelList.Count; i++) {
                PlayerLevel lvl = levelList[i];
                if (lvl.Level == globalLevel) {
                    return lvl.Level - subIdx;
                }
            }
        }
        return 0;
    }

    public void PlaySelectedLevel(int globalLevel)
    {
        Toolbox.Instance.SelectedLevel = globalLevel;
        var level = Toolbox.Instance.SelectedLevel;
        Debug.Log("Toolbox.Instance.SelectedLevel " + Toolbox.Instance.SelectedLevel);
        // Level 1 always goes to CutScene, marking IntroPlayed and saving only the first time.
        if (level == 1) {
            var profile = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();
            if (!profile.IntroPlayed) {
                profile.IntroPlayed = true;
                Toolbox.Instance.ProfileManager.SaveProfiles();
            }
            SceneFader.instance.LoadLevel(Scenes.CutScene, false);
        } else {
            // Other levels get the level cut scene only if CutScenesConfig lists them; otherwise
            // they go straight to board loading.
            bool cutSceneBefore = CutScenesConfig.LevelsWithCutScenes.Contains(level);
            SceneFader.instance.LoadLevel(cutSceneBefore ? Scenes.LeveCutScene : Scenes.BoardLoading, false);
        }
    }
}
