/*
 * Keeps player profiles and level records alive across scenes, as the single instance registered
 * in Toolbox. Start loads the profile list from JSON on disk. The active profile is the first one
 * flagged Active. Each profile-changing method rewrites the list, saves it through
 * TrimProfileList, then refreshes the UI through ProfilesChanged. Records of best times per level
 * are kept only for NORMAL mode and saved to a separate save line.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MicroUI
{
/// <summary>
/// Json.NET writes enums as their integers by default (NORMAL 0 to SORTED 3), so reordering members
/// would change the mode of saved profiles.
/// </summary>
public enum GameMode
{
    NORMAL = 0,
    EASY,
    ADVANCED,
    SORTED,
}
public class MicroUIProfileManager : MonoBehaviour
{
    // We allow for many player profiles but will only use one profile in this project
    public List<PlayerProfile> Profiles = new List<PlayerProfile>();
    public PlayerRecords PlayerRecords = new PlayerRecords();
    /// <summary>
    /// The getter reads the active profile with no null check, so it needs at least one profile.
    /// The setter does nothing when there are none.
    /// </summary>
    public GameMode GameMode 
    { 
        get
        {
            return (GetActivePlayerProfile().GameMode );
        }
        set
        {
            PlayerProfile playerProfile = GetActivePlayerProfile();
            if(playerProfile != null)
            {
                playerProfile.GameMode = value;
            }
        }
    }
    internal string InfoString = "";
    internal string InfoRecords = "";
    /// <summary>
    /// This runs on Awake and again on every scene load. A second manager destroys itself and
    /// returns before registering, so only the first instance survives across loads.
    /// </summary>
    private void Init()
    {
        if (Toolbox.Instance.ProfileManager != null && Toolbox.Instance.ProfileManager != this)
        {
            Destroy(gameObject);
            Debug.LogWarning("More than one ProfileManager prefab exists in this Scene. Destroying the newer one called '" + GetInstanceID() + "'. You may wish to set up a Bootstrapper Scene so this does not occur.");
            return;
        }
        DontDestroyOnLoad(gameObject);
        Toolbox.Instance.ProfileManager = this;
    }
    
    internal ChapterManager ChapterManager;
    private void Awake()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
        Init();
    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    /// <summary>
    /// Scene objects are replaced on load, so ChapterManager is looked up again each time and is
    /// null if the new scene has none.
    /// </summary>
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        Init();
        ChapterManager = FindObjectOfType<ChapterManager>();
    }
    private void Start()
    {
        LoadSaveFromDisk();
    }
    /// <summary>
    /// The list is replaced only when the file exists and the load returns text; otherwise the
    /// current list, empty at start, is kept. Records are not loaded here.
    /// </summary>
    public void LoadSaveFromDisk()
    {
        if (File.Exists(SaveSystem.FullFilePath))
        {
            InfoString = SaveSystem.LoadFromDisk(SaveSystem.SaveLine.Game);
            if (InfoString != null)
            {
                List<PlayerProfile> loadedDataItems = new List<PlayerProfile>();
                JsonConvert.PopulateObject(InfoString, loadedDataItems);
                Profiles = loadedDataItems;
            }
        }
    }
    /// <summary>
    /// Level numbers run on across chapters through counter. For example, with 3 levels in chapter
    /// 1 and 2 in chapter 2, they are numbered 1–3 and then 4–5. Only chapter 1 is OPEN, and only
    /// its level 1 is unlocked.
    /// </summary>
    private static PlayerProfile GenerateNewPlayer(string newName)
    {
        PlayerProfile newPlayer = new PlayerProfile();
        newPlayer.Name = newName;
        newPlayer.Active = true;
        newPlayer.GameMode = GameMode.NORMAL;
        newPlayer.Fresh = true;
        int counter = 1;
        for (int chapter = 1; chapter <= ChapterManager.TotalChapters; chapter++)
        {
            CaseStatus chapterStatus = CaseStatus.UNAVAILABE;
            if(chapter ==1)
            {
                chapterStatus = CaseStatus.OPEN;
            }

            PlayerChapter playerChapter = new PlayerChapter
            {
                Number = chapter,
                Status = chapterStatus,
            };
            int totalLevelsCase = ChapterManager.GetTotalLevelsCase(chapter);
            for (int level = 1; level <= totalLevelsCase; level++)
            {
                bool levelLocked = chapter!=1 || level!=1;
                playerChapter.Levels.Add(new PlayerLevel 
                {
                    Level = counter, 
                    Completed = false, 
                    Locked = levelLocked
                });
                counter++;
            }
            // The copy gets a new Levels list that holds the same PlayerLevel objects.
            newPlayer.ModeNormal.Add(new PlayerChapter(playerChapter));
        }
        newPlayer.IntroPlayed = false;
        newPlayer.Fresh = false;
        return newPlayer;
    }
    public void SaveProfiles()
    {
        SaveSystem.SaveToDisk(JsonConvert.SerializeObject(Profiles),SaveSystem.SaveLine.Game);
    }
    public void SaveRecords()
    {
        SaveSystem.SaveToDisk(JsonConvert.SerializeObject(PlayerRecords), SaveSystem.SaveLine.Records);
    }
    // This function gets the active player profile
    public PlayerProfile GetActivePlayerProfile()
    {
        if (Profiles.Count == 0)
        {
            return null;
        }
        else
        {
            for (int i = 0; i < Profiles.Count; i++)
            {
                if (Profiles[i].Active)
                {
                    return Profiles[i];
                }
            }
            try
            {
                //if none active, turns the first active
                Profiles[0].Active = true;
                return Profiles[0];
            }
            catch (Exception)
            {
                Debug.Log(new Exception("Profile not found"));
                throw;
            }
        }
    }
    /// <summary>
    /// Returns the profile's own list, so changes to it affect the saved data. Returns null when no
    /// chapter has that number.
    /// </summary>
    public List<PlayerLevel> GetLevelsFromChapter(int chapterNumber)
    {
        PlayerProfile playerProfile = GetActivePlayerProfile();
        List<PlayerChapter> chapters = playerProfile.ModeNormal;

        for(int i=0;i<chapters.Count;i++)
        {
            if(chapters[i].Number == chapterNumber)
            {
                return chapters[i].Levels;
            }
        }
        return null;
    }
    /// <summary>
    /// Matching is by reference. A profile not in the list leaves none active, and the next
    /// GetActivePlayerProfile then activates the first one.
    /// </summary>
    public void SetActivePlayerProfile(PlayerProfile profile)
    {
        for (int i = 0; i < Profiles.Count; i++)
        {
            Profiles[i].Active = false;
        }
        for (int i = 0; i < Profiles.Count; i++)
        {
            if (Profiles[i] == profile)
            {
                Profiles[i].Active = true;
            }
        }
        TrimProfileList();
        ProfilesChanged();
    }
    /// <summary>
    /// With one profile nothing happens, so the last profile can't be deleted. If the removed
    /// profile was active, the first remaining one takes over.
    /// </summary>
    public void DeletePlayerProfile(PlayerProfile profile)
    {
        if (Profiles.Count > 1)
        {
            for (int i = 0; i < Profiles.Count; i++)
            {
                if (Profiles[i] == profile)
                {
                    bool active = Profiles[i].Active;
                    Profiles.RemoveAt(i);
                    if (active)
                    {
                        Profiles[0].Active = true;
                    }
                }
            }
            TrimProfileList();
            ProfilesChanged();
        }
    }

    /// <summary>
    /// A MicroUIWindowProfilesAction must exist in the scene, because it is used without a null
    /// check; the name listener is optional.
    /// </summary>
    public void ProfilesChanged()
    {
        FindObjectOfType<MicroUIWindowProfilesAction>().SetLoaded();
        PlayerNameListener listener = FindObjectOfType<PlayerNameListener>();
        if(listener)
        {
            listener.UpdatePlayerName();
        }
        Toolbox.Instance.Reset();
    }
    /// <summary>
    /// Drops null profiles and profiles with an empty name, then saves, so every caller persists
    /// its change through this step.
    /// </summary>
    private void TrimProfileList()
    {
        List<PlayerProfile> aux = new List<PlayerProfile>();
        for (int i = 0; i < Profiles.Count; i++)
        {
            if (Profiles[i] == null || Profiles[i].Name == "")
            {
            }
            else
            {
                aux.Add(Profiles[i]);
            }
        }
        Profiles = new List<PlayerProfile>(aux);
        SaveProfiles();
    }
    /// <summary>
    /// All others are cleared first so the new profile is the only Active one. An empty name is
    /// generated and then dropped by the trim, leaving none active.
    /// </summary>
    public void AddPlayer(string newPlayerName)
    {
        for (int i = 0; i < Profiles.Count; i++)
        {
            Profiles[i].Active = false;
        }
        PlayerProfile profile = GenerateNewPlayer(newPlayerName);
        Profiles.Add(profile);
        TrimProfileList();
        ProfilesChanged();
    }
    public void SetActiveProfileGameMode(GameMode gamemode)
    {
        PlayerProfile profile = GetActivePlayerProfile();
        profile.GameMode = gamemode;
        profile.GameModeChoosen = true;
        SaveProfiles();
    }
    public void SetActiveProfileTileSets(int tileSetNumber, int blockTileSetNumber)
    {
        PlayerProfile profile = GetActivePlayerProfile();
        profile.TileSet = tileSetNumber;
        profile.BlockTileSet = blockTileSetNumber;
        SaveProfiles();
    }
    /// <summary>
    /// Only NORMAL selects a stored list; other modes leave an empty list and return false. An
    /// empty NORMAL list also returns false and stores nothing.
    /// </summary>
    public bool VerifyRecordAfterLevelFinished(int levelnumber, int stars, int seconds, bool save=true)
    {
        bool found = false;

         List<PlayerRecordLevel> records = new List<PlayerRecordLevel>();
        switch(GameMode)
        {
            case GameMode.NORMAL:
                    records = PlayerRecords.LevelModeNormal;
                    break;
        }

        if (records.Count > 0)
        {
            PlayerProfile playerProfile = GetActivePlayerProfile();
            for (int i = 0; i < records.Count; i++) 
            {
                PlayerRecordLevel item = records[i];
                // The first entry for the level with a slower time is overwritten, for example 40s
                // replaced by 35s. If no entry is slower, a new entry is added.
                if (item.LevelNumber == levelnumber && item.Seconds > seconds)
                {
                    item.Seconds = seconds;
                    item.Stars = stars;
                    item.Name = playerProfile.Name;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                records.Add(new PlayerRecordLevel { Name = playerProfile.Name, LevelNumber = levelnumber, Seconds = seconds, Stars = stars });
            }
            switch (GameMode)
            {
                case GameMode.NORMAL:
                    PlayerRecords.LevelModeNormal = records;
                    break;
            }

            // Passing save false lets callers update several records before writing once.
            if (save)
            {
                SaveRecords();
            }
            return true;
        }
        return false;
    }


}
/// <summary>
/// Written to disk as JSON through Json.NET, so renaming these public fields changes the save
/// format.
/// </summary>
public class PlayerProfile
{
    public string Name;
    public GameMode GameMode;
    public bool Active;
    public bool IntroPlayed;
    public bool GameModeChoosen;
    public List<PlayerChapter> ModeNormal = new List<PlayerChapter>();
    public bool Fresh = true;
    public int TileSet = 1;
    public int BlockTileSet = 1;
}
public class PlayerLevel
{
    public int Level;
    public bool Locked;
    public bool Completed;
    public int Seconds;
    public int Stars;
}
// This holds all the chapters and levels a player has open locked or completed
public class PlayerChapter
{
    public int Number;
    public CaseStatus Status;
    public bool CurtainPlayed;
    public List<PlayerLevel> Levels = new List<PlayerLevel>();
    /// <summary>
    /// The optional parameter gives Json.NET and GenerateNewPlayer one constructor. CurtainPlayed
    /// is not copied and stays false.
    /// </summary>
    public PlayerChapter(PlayerChapter newValues = null)
    {
        if (newValues != null)
        {
            Number = newValues.Number;
            Status = newValues.Status;
            Levels = new List<PlayerLevel>(newValues.Levels);
        }
    }
}
public class PlayerRecordLevel
{
    public string Name;
    public int LevelNumber;
    public int Stars;
    public int Seconds;
}
/// <summary>
/// Saved on its own SaveLine.Records, apart from the profile list.
/// </summary>
public class PlayerRecords
{
    public List<PlayerRecordLevel> LevelModeNormal = new List<PlayerRecordLevel>();
}
}
