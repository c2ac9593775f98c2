/*
 * Holds game state shared across scenes and reached as Toolbox.Instance: save-file settings, audio
 * and display options, the current chapter and level selection, per-level run flags, the profile
 * and chapter managers, and level feedback info. Reset clears the selection, the case list page
 * and the run flags. It leaves options, managers, the tutorial flag and feedback as they are.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Toolbox : CSingleton<Toolbox>
{

    public string FileName = "SaveHiddenClues2.txt";
    public string SaveSuffix = "&encrypt=true&password=YOUR_SAVE_PASSWORD";
    
    // GAME
    public bool IsQuitting;
    public bool Tutorial;
    public bool CurrentFullScreen;
    public bool FullScreen;
    public float VolumeSFX;
    public float VolumeMusic;
    public bool CustomCursor;
    public bool DisplayIntro;

    public int CutsceneNumber = 1;

    /// <summary>
    /// Starts at -1, which Reset also restores, unlike the 0 that Reset uses for the selection
    /// fields.
    /// </summary>
    public int CaseListCurrentPage = -1;
    public int SelectedChapter;

    public int SelectedLevel;
    public int SelectedLevelDisplay;
    public bool HintUsed;
    public bool MadeMistake;
    public bool SelectedLevelIsReplay;
    public bool GameEnding;
    public bool AllKillersArrested;
    public bool IsMiniGame;

    public MicroUI.MicroUIProfileManager ProfileManager;
    public ChapterManager ChapterManager;
    
    // Feedback
    public struct LevelFeedbackInfo
    {
        public int CaseNumber;
        public int GlobalLevel;
        public bool Active;
    }

    public LevelFeedbackInfo LevelFeedback;

    protected Toolbox()
    {
    }

    public void Touch()
    {
    }

    public void Reset()
    {
        SelectedChapter = 0;
        SelectedLevel = 0;
        SelectedLevelDisplay = 0;
        CaseListCurrentPage = -1;
        SelectedLevelIsReplay = false;
        GameEnding = false;
        AllKillersArrested = false;
        IsMiniGame = false;
    }
}
