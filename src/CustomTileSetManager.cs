/*
 * Keeps the active profile's tile set and block tile set choices and passes changes on to the
 * profile store and the game. Start caches every TileSelect under this object, including inactive
 * ones, in a static array that all instances share. When the window opens, WindowAction copies
 * both values from the active profile and refreshes the selection markers. Setting either property
 * saves both values back to the profile and asks the GameManager to apply them.
 */
using UnityEngine;
using MicroUI;

public class CustomTileSetManager : MonoBehaviour
{
    public static TileSelect[] AllTileSelects;

    internal int _tileSet;
    internal int _blockTileSet;

    void Start ()
    {
        AllTileSelects = GetComponentsInChildren<TileSelect>(true);
    }

    internal int TileSet
    {
        get
        {
            return _tileSet;
        }

        set
        {
            // The field must be written first, because SavechangedTileSet reads both properties
            // when it saves.
            _tileSet = value;
            SavechangedTileSet();
        }
    }

    internal int BlockTileSet
    {
        get
        {
            return _blockTileSet;
        }

        set
        {
            _blockTileSet = value;
            SavechangedTileSet();
        }
    }

    void WindowAction(bool status)
    {
        Debug.Log("Opening WindowAction CustomTileSetManager");
        if (status)
        {
            MicroUIProfileManager profiles = FindObjectOfType<MicroUIProfileManager>();

            if (profiles)
            {
                PlayerProfile playerProfile = profiles.GetActivePlayerProfile();
                Debug.Log("TileSet " + playerProfile.TileSet + "   |   BlockTileSet " + playerProfile.BlockTileSet);
                // The backing fields are assigned directly, so loading from the profile does not
                // trigger a save back to it.
                _tileSet = playerProfile.TileSet;
                _blockTileSet = playerProfile.BlockTileSet;
                UpdateTileSetSelected();
            }
        }
    }

    public void UpdateTileSetSelected()
    {
        // Relies on Start having filled AllTileSelects first.
        foreach (TileSelect ts in AllTileSelects)
            ts.CheckSelected();
    }

    void UpdateBlockSelected()
    {
        GameManager _gm = FindObjectOfType<GameManager>();
        if (_gm)
        {
            _gm.UpdateTileSet();
        }
    }

    void SavechangedTileSet()
    {
        MicroUIProfileManager profiles = FindObjectOfType<MicroUIProfileManager>();
        // With no profile manager in the scene, nothing is saved and the GameManager is not
        // updated.
        if (profiles)
        {
            Debug.Log("ChangedTileSet");
            profiles.SetActiveProfileTileSets(TileSet, BlockTileSet);
            UpdateBlockSelected();
        }
    }
}
