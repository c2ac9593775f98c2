/*
 * A cell on one of several stacked boards in a picture puzzle. Assigning State triggers effects:
 * DISCOVERED reports to GameManager, MISTAKE shows the mistake sprite and counts a mistake, and
 * BLOCK shows the block sprite. On Start, a tile on board NumColors+1 turns itself into a
 * transparent, unclickable overlay. It also links itself as FixedBoardTile for the tiles at the
 * same column and row on the other boards. ClickAction checks that overlay, and queue numbers are
 * drawn on it. Sprites come from the active player profile's tile sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;
using DarkTonic.MasterAudio;

public class Tile : MonoBehaviour
{
    public BoardColorsScriptableObject BoardColorsTable;
    public Image Sprite;
    public Image SpriteAction;
    public Image SpriteHighlight;
    public GameObject QueueWrapper;
    public Image QueueFrame;
    public TMPro.TextMeshProUGUI QueueNumber;
    public Color HighlightColor;
    public bool Crossed;
    public bool Colored;
    public Board Board;
    public int Column;
    public int Row;
    /// <summary>
    /// Set to true on the first click of an empty tile, whatever the outcome of that click.
    /// </summary>
    public bool Clicked
    {
        get { return _clicked; }
        set { _clicked = value; }
    }

    /// <summary>
    /// The setter runs its side effects on every assignment, even when the value is unchanged.
    /// TurnTileInto writes _state directly to avoid them.
    /// </summary>
    public TileState State
    {
        get { return _state; }
        set
        {
            _state = value;
            switch (_state)
            {
                case TileState.DISCOVERED:
                    GameManager.TileDiscovered(this);
                    break;
                case TileState.MISTAKE:
                    TurnTileIntoMistake();
                    GameManager.ActionMistake();
                    break;
                case TileState.BLOCK:
                    TurnTileIntoBlock();
                    break;
                case TileState.EMPTY:
                    break;
            }
        }
    }

    // private
    private bool _highlighted;
    private TileState _state;

    internal RectTransform SpriteRect;

    internal RectTransform SpriteActionRect;

    [NonSerialized]
    private bool _clicked;

    internal GameManager GameManager;

    /// <summary>
    /// The overlay tile at this column and row. It is assigned by that overlay's Start and stays
    /// null until then.
    /// </summary>
    internal Tile FixedBoardTile;
    /// <summary>
    /// Must be assigned before Start runs, because Start reads its BoardColorsTable.
    /// </summary>
    internal LevelLoader LevelLoader;

    private void Awake()
    {
        GameManager = GameObject.FindWithTag(Tags.GAMEMANAGER).GetComponent<GameManager>();
        SpriteRect = Sprite.GetComponent<RectTransform>();
        SpriteActionRect = SpriteAction.GetComponent<RectTransform>();

    }

    private void Start()
    {
        // Only children named "bg" or "action" receive the background sprite of the profile's
        // block tile set.
        Image[] images = GetComponentsInChildren<Image>();
        foreach (var img in images)
        {

            if (img.name == "bg" || img.name == "action")
            {
                var pp = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();

                img.sprite = LevelLoader.BoardColorsTable.GetSelecteTileSetBackground(pp.BlockTileSet);
            }
        }


        // With NumColors 3, board 4 is the overlay board.
        if (GameManager.NumColors + 1 == Board.BoardNumber)
        {
            Sprite.color = new Color(1, 1, 1, 0);
            SpriteAction.color = new Color(1, 1, 1, 0);
            // The background, collider and root Image are removed so the overlay neither draws a
            // cell frame nor catches clicks.
            Destroy(transform.Find("bg").gameObject);
            Destroy(GetComponent<Collider2D>());
            Destroy(GetComponent<Image>());
            // Every tile on any other board at the same column and row gets this tile as its
            // overlay.
            for (var i = 0; i < GameManager.AllTiles.Count; i++)
            {
                Tile tile = GameManager.AllTiles[i];
                if (tile.Board.BoardNumber != Board.BoardNumber && tile.Column == Column && tile.Row == Row)
                    tile.FixedBoardTile = this;
            }
        }

        // fire setter to initialize
        State = State;
    }

    public void UpdateTileSet()
    {
        var pp = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();

        Image[] images = GetComponentsInChildren<Image>();
        foreach (var img in images)
        {

            if (img.name == "bg" || img.name == "action")
            {

                img.sprite = LevelLoader.BoardColorsTable.GetSelecteTileSetBackground(pp.BlockTileSet);
            }
        }

        // Reapplies the block or mistake sprite after the profile's tile set changes. Empty and
        // discovered tiles keep their current action sprite.
        if (State == TileState.BLOCK)
        {
            Sprite.enabled = false;
            SpriteAction.sprite = LevelLoader.BoardColorsTable.GetSelecteTileSetBlocked(pp.BlockTileSet);
            SpriteAction.color = Color.white;
        }
        else if (State == TileState.MISTAKE)
        {
            Sprite.enabled = false;
            SpriteAction.sprite = LevelLoader.BoardColorsTable.GetSelecteTileSetMistake(pp.BlockTileSet);
            SpriteAction.color = Color.white;

        }

        // ColorNumber 0 is treated as uncoloured. Other values index the profile's colour sprite
        // array.
        if (ColorNumber > 0)
        {
            Sprite[] sprites = LevelLoader.BoardColorsTable.GetSelecteTileSet(pp.TileSet);
            Sprite.sprite = sprites[ColorNumber];
            Sprite.color = Color.white;
        }
    }

    public void SetSize(float size)
    {
        // For size 40, the offset is (20, -20), so the collider covers the square that extends
        // right and down from the pivot.
        GetComponent<BoxCollider2D>().offset = new Vector2(size / 2, (size / 2) * -1);
        GetComponent<BoxCollider2D>().size = new Vector2(size, size);
        GetComponent<RectTransform>().sizeDelta = new Vector2(size, size);
        RectTransform[] trans = GetComponentsInChildren<RectTransform>();
        for (var i = 0; i < trans.Length; i++)
        {
            // Only children named "sprite" are resized; other children keep their size.
            if (trans[i].gameObject.name == "sprite")
                trans[i].sizeDelta = new Vector2(size, size);
        }
    }

    public void SetGap(int w, int h, bool boardDiscovered = false)
    {
        // Adds to the current size, so repeated calls accumulate. For example, a 40 tile given
        // gaps of 2 and then 2 ends at 44.
        GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta + new Vector2(w, h);
    }

    public void DisplayQueue(int number, Color32 color)
    {
        // The number is drawn on the overlay tile. The call returns silently when there is no
        // overlay or it has no text object.
        if (!FixedBoardTile || !FixedBoardTile.QueueNumber) return;
        FixedBoardTile.QueueNumber.text = number.ToString();
        FixedBoardTile.QueueNumber.faceColor = color;
        FixedBoardTile.QueueWrapper.SetActive(true);
        FixedBoardTile.QueueFrame.color = color;
        // Starts at 1.1 scale and shrinks to 1 over 0.4 s as a short pop.
        FixedBoardTile.QueueFrame.transform.localScale = new Vector3(1.1f, 1.1f, 1);
        FixedBoardTile.QueueFrame.transform.DOScale(Vector3.one, 0.4f);
    }

    public void ClearQueueText()
    {
        if (!FixedBoardTile || !FixedBoardTile.QueueNumber) return;
        FixedBoardTile.QueueNumber.text = "";
        FixedBoardTile.QueueWrapper.SetActive(false);
        FixedBoardTile.QueueFrame.transform.localScale = Vector3.one;
    }

    public void SetColor(int colorNumber, float alpha = 1)
    {
        var pp = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();

        Sprite[] sprites = BoardColorsTable.GetSelecteTileSet(pp.TileSet);
        // colorNumber indexes the sprite array, so it must lie within that tile set's length.
        Sprite.sprite = sprites[colorNumber];
        ColorNumber = colorNumber;
        Colored = true;
    }

    public int ColorNumber;

    /// <summary>
    /// Returns true only for a correct left-click reveal or a tool action. Left-click on an
    /// uncoloured tile gives MISTAKE and false. Right-click on a coloured tile reveals it but
    /// counts a mistake. Right-click on an uncoloured tile blocks it and returns false. Non-empty
    /// tiles return false.
    /// </summary>
    public bool ClickAction(int buttonClicked, bool toolMode = false)
    {
        // Ignored when the overlay at this position is already discovered.
        if (FixedBoardTile.State == TileState.DISCOVERED) return false;

        if (State == TileState.EMPTY)
        {
            Clicked = true;

            // A tool ignores the mouse button and reveals the tile's true state without any
            // penalty.
            if (toolMode)
            {
                if (Colored)
                {
                    State = TileState.DISCOVERED;
                    return true;
                }

                State = TileState.BLOCK;
                return true;
            }

            if (buttonClicked == 0)
            {
                if (Colored)
                {
                    State = TileState.DISCOVERED;
                    return true;
                }

                MasterAudio.PlaySound("mistake");
                State = TileState.MISTAKE;
                return false;
            }

            if (buttonClicked == 1)
            {
                if (Colored)
                {
                    MasterAudio.PlaySound("mistake");
                    State = TileState.DISCOVERED;
                    // The DISCOVERED setter does not count mistakes, so the mistake is reported
                    // here by hand.
                    GameManager.ActionMistake();
                    return false;
                }

                MasterAudio.PlaySound("discover_block");
                State = TileState.BLOCK;
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Copies another tile's sprite and colour, and registers this tile in its own board's
    /// TilesColor list at index copyTile board number minus 1 (board 2 goes to index 1). Writing
    /// _state directly skips GameManager.TileDiscovered.
    /// </summary>
    public void TurnTileInto(Tile copyTile)
    {
        Sprite.enabled = true;
        Sprite.sprite = copyTile.Sprite.sprite;
        Sprite.color = Color.white;
        ColorNumber = copyTile.ColorNumber;
        Board.TilesColor[copyTile.Board.BoardNumber - 1].Add(this);
        _state = TileState.DISCOVERED;
    }

    private void TurnTileIntoMistake()
    {
        Sprite.enabled = false;

        var pp = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();

        SpriteAction.sprite = LevelLoader.BoardColorsTable.GetSelecteTileSetMistake(pp.BlockTileSet);
        SpriteAction.color = Color.white;
    }

    private void TurnTileIntoBlock()
    {
        Sprite.enabled = false;
        var pp = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();
        SpriteAction.sprite = LevelLoader.BoardColorsTable.GetSelecteTileSetBlocked(pp.BlockTileSet);

        SpriteAction.color = Color.white;
    }

    public void ClearHighlight()
    {
        // The flag makes repeated Highlight or ClearHighlight calls no-ops.
        if (!_highlighted) return;
        SpriteHighlight.gameObject.SetActive(false);
        _highlighted = false;
    }

    public void Highlight()
    {
        if (_highlighted) return;
        _highlighted = true;

        SpriteHighlight.gameObject.SetActive(true);
    }

    public void SetAlpha(float value)
    {
        // Only alpha changes; the RGB values stay as they are.
        Color c = Sprite.color;
        c.a = value;
        Sprite.color = c;
    }

    public void SetAlphaAction(float value)
    {
        Color c = SpriteAction.color;
        c.a = value;
        SpriteAction.color = c;
    }

    public void SetColorAnim(float value)
    {
        // Fades Sprite to full opacity over 0.2 s.
        Sprite.DOFade(1, 0.2f);
    }

    public void EndBlink()
    {
        // A random delay of 0 to 1 s staggers the tiles so a board does not fade in all at once.
        // When the fade completes, SetColorAnim runs a further fade to full opacity.
        float rand = Random.Range(0f, 1f);

        Sprite.DOFade(1, 0.2f).SetDelay(rand).OnComplete(() =>
        {
            SetColorAnim(1);
        });
    }

    public void ChangeTileSet()
    {
    }
}
