/*
 * A button in a tile-set picker. On Start it shows the selected frame if its TileVariation matches
 * the active profile's tile set, or the profile's block tile set when IsBlockType is set. It also
 * fills four child images named "1" to "4" with preview sprites from BoardColors. SelectTile
 * writes the variation into a CustomTileSetManager found in the scene, then refreshes every entry
 * in CustomTileSetManager.AllTileSelects. CheckSelected uses the Image cached in Start, so Start
 * must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileSelect : MonoBehaviour
{
    public bool IsBlockType = false;
    /// <summary>
    /// These four fixed positions index the array from GetSelecteTileSet and are used only for
    /// non-block tiles.
    /// </summary>
    private int _t1Index = 10;
    private int _t2Index = 11;
    private int _t3Index = 5;
    private int _t4Index = 12;
    public BoardColorsScriptableObject BoardColors;
    public int TileVariation;
    public Sprite TileFrame;
    public Sprite TileFrameSelected;
    private Image _img;
    private Image _t1;
    private Image _t2;
    private Image _t3;
    private Image _t4;

    void Start()
    {
        _img = GetComponent<Image>();
        _img.sprite = this.TileFrame;
        // Both indices stay 1 when there is no profile manager or active profile, so variation 1
        // appears selected by default.
        int tileSetIndex = 1;
        int blockTileSetIndex = 1;

        var microUIProfileManager = Toolbox.Instance.ProfileManager;
        if (microUIProfileManager)
        {
            var profile = microUIProfileManager.GetActivePlayerProfile();
            if (profile != null)
            {
                tileSetIndex = profile.TileSet;
                blockTileSetIndex = profile.BlockTileSet;
            }
        }

        if (!IsBlockType && tileSetIndex == TileVariation)
        {
            _img.sprite = this.TileFrameSelected;
        }

        if (IsBlockType && blockTileSetIndex == TileVariation)
        {
            _img.sprite = this.TileFrameSelected;
        }
        
        
        var t1 = transform.Find("1");
        var t2 = transform.Find("2");
        var t3 = transform.Find("3");
        var t4 = transform.Find("4");
        _t1 = t1.GetComponent<Image>();
        _t2 = t2.GetComponent<Image>();
        _t3 = t3.GetComponent<Image>();
        _t4 = t4.GetComponent<Image>();
        if (!IsBlockType)
        {
            // The largest index read is 12, so the returned set needs at least 13 entries.
            var tileSet = BoardColors.GetSelecteTileSet(TileVariation);
            _t1.sprite = tileSet[_t1Index];
            _t2.sprite = tileSet[_t2Index];
            _t3.sprite = tileSet[_t3Index];
            _t4.sprite = tileSet[_t4Index];
        }
        else
        {
            // Block previews use separate sprites instead: the blocked sprite, the mistake sprite
            // twice, and the background sprite.
            _t1.sprite = BoardColors.GetSelecteTileSetBlocked(TileVariation);
            _t2.sprite = BoardColors.GetSelecteTileSetMistake(TileVariation);
            _t3.sprite = BoardColors.GetSelecteTileSetMistake(TileVariation);
            _t4.sprite = BoardColors.GetSelecteTileSetBackground(TileVariation);
        }
    }
    
    public void SelectTile()
    {
        var tileSelectManager = GameObject.FindObjectOfType<CustomTileSetManager>();
        if (tileSelectManager)
        {
            if (!IsBlockType)
            {
                tileSelectManager.TileSet = TileVariation;
            }
            else
            {
                tileSelectManager.BlockTileSet = TileVariation;
            }

            
        }

        // Each registered select rechecks its frame against the active profile, so the whole
        // picker redraws after any choice.
        foreach (var select in CustomTileSetManager.AllTileSelects)
        {
            select.CheckSelected();
        }
    }
    
    public void CheckSelected()
    {
        // Unlike Start, this does not check the profile manager or the profile for null.
        var profile = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();
        // Resetting to the plain frame first lets a previously selected tile lose its highlight.
        _img.sprite = this.TileFrame;
        if (!IsBlockType && profile.TileSet == TileVariation)
        {
            _img.sprite = this.TileFrameSelected;
        }

        if (IsBlockType && profile.BlockTileSet == TileVariation)
        {
            _img.sprite = this.TileFrameSelected;
        }
    }
}
