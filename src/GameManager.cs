/*
 * Runs one level of a line-clue tile puzzle that is split across several colour boards, from setup
 * through input handling to the win or loss screens. SetupGame receives the tile list, picks which
 * tiles carry tool tokens and caches the clue indicators. FixedUpdate turns a held mouse drag into
 * a straight line of queued tile actions, and LateUpdate applies them when the button is released,
 * or applies the wand or bomb tool. After each release, CheckColumnsAndRowsForAutoComplete blocks
 * finished lines and can move to another board. Update runs the timer and sets GameWon or
 * GameOver, whose setters start the end sequences. Star ratings come from the MadeMistake and
 * HintUsed flags on Toolbox.Instance, which Awake resets.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using DarkTonic.MasterAudio;
using I2.Loc;
using PathologicalGames;
using TMPro;
using static MicroUI.MicroUIProfileManager;

/// <summary>
/// Scene controller for one puzzle. It keeps the drag, timer and end-of-game state, and it writes
/// level progress into the player profile.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// PENCIL builds a drag queue in FixedUpdate. TOOL_WAND and TOOL_BOMB act instead on a single
    /// left-button release in LateUpdate.
    /// </summary>
    public ClickMode CurrentClickMode = ClickMode.PENCIL;

    /// <summary>
    /// FixedUpdate sets these while the matching button is held in pencil mode. Update clears them
    /// again on frames where that button is still held.
    /// </summary>
    public bool ButtonDown0 = false;
    public bool ButtonDown1 = false;
    /// <summary>
    /// Set for both buttons when the other button is pressed during a drag. Each one clears only
    /// after its own button is released, and FixedUpdate queues nothing while either is set, so a
    /// new drag needs both buttons up.
    /// </summary>
    public bool Button0Cancelled = false;
    public bool Button1Cancelled = false;
    /// <summary>
    /// True only while the BoardSelected setter runs after AutoChangeToNextBoard assigns it,
    /// because the setter resets it at its end.
    /// </summary>
    public bool BoardAutoSwitching = false;
    /// <summary>
    /// One-based board number. Board[_boardSelected - 1] is the board shown.
    /// </summary>
    int _boardSelected = 1;
    /// <summary>
    /// -1 when no drag is active. Otherwise it holds the button (0 or 1) that started the drag, and
    /// that value is copied into every queued action.
    /// </summary>
    int _mouseButton = -1;
    /// <summary>
    /// Tiles on the current drag line, ordered from the anchor tile to the tile under the cursor.
    /// The queue is rebuilt whenever the cursor enters a new tile and is applied on release.
    /// </summary>
    internal List<TileActionStruct> TileQueue = new List<TileActionStruct>();

    /// <summary>
    /// Count of colour boards. It sizes the arrays in Init and is the upper bound for
    /// BoardSelected.
    /// </summary>
    public static int NumColors;

    /// <summary>
    /// One entry per colour board. Everywhere in this class the entry for board number n is at
    /// index n - 1.
    /// </summary>
    public Board[] Board;
    public Color32[] BoardColors;
    public int[] OrderedColors;
    /// <summary>
    /// Board whose tiles take on a copy of each discovered tile in TileDiscovered. Its tiles are
    /// never chosen as token tiles.
    /// </summary>
    public Board BoardDiscovered;
    /// <summary>
    /// x is the column count and y is the row count. Both are walked one-based in the auto-complete
    /// scan.
    /// </summary>
    public Vector2 BoardSize;

    public TextMeshProUGUI UiTimerText;
    public RectTransform ClickToStart;
    public CanvasGroup         CanvasInGameUI;
    public CanvasGroup         CanvasGroupLevelComplete;
    public CanvasGroup         CanvasGroupGameOver;
    public Canvas CanvasLevelComplete;
    public Canvas CanvasGameOver;
    public Canvas CanvasBoard;
    public MistakeDisplay MistakeDisplay;
    public Hints Hints;
    public GameObject HintSpark;
    public Button EscMenuButton;
    public GameObject SmallStar2;
    public GameObject SmallStar3;
    ToolManager _toolManager;
    internal BoardSwitcherButton BoardSwitcherButton;
    internal RectTransform RectBoardContainer;
    public Sprite[]         Tokens;

    /// <summary>
    /// Randomly chosen coloured tiles. Discovering one of them spawns a token and fills a tool.
    /// </summary>
    public Tile[] TilesWithToken;

    internal Indicator[] AllIndicators;

    /// <summary>
    /// Mistakes still allowed. Start sets it to the display's item count minus one, so with 4 items
    /// the player may err 3 times, and the fourth mistake takes it to -1, which ends the game.
    /// </summary>
    public int Mistakes = 0;
    /// <summary>
    /// Mistakes made so far. ActionMistake passes this count to MistakeDisplay.
    /// </summary>
    internal int UsedMistakes;

    /// <summary>
    /// The win condition in Update is CurrentColoredTiles reaching TotalColoredTiles.
    /// </summary>
    public int CurrentColoredTiles = 0;
    public int TotalColoredTiles = 0;

    /// <summary>
    /// Anchor tile of the current drag. The queue only ever extends along this tile's column or
    /// row.
    /// </summary>
    public int ClickCol;
    public int ClickRow;

    /// <summary>
    /// Static, so the paused state is shared by every instance and survives scene loads.
    /// </summary>
    static bool _gamePaused = false;

    /// <summary>
    /// Set on win and on game over, and reset to false in Start.
    /// </summary>
    internal static bool EscMenuLocked = false;

    /// <summary>
    /// True from the first tile hit of a drag until the release handled in LateUpdate.
    /// </summary>
    bool _mouseDown = false;

    internal bool GameStarted = false;

    internal bool TutorialDisplayed = false;

    public List<Tile> AllTiles = new List<Tile>();
    public List<Tile> AllTilesTemp = new List<Tile>();
    /// <summary>
    /// Last tile the drag passed over. When the cursor is still on it, FixedUpdate returns early,
    /// so the queue and click sounds refresh only on a change of tile.
    /// </summary>
    Tile _tileOver;

    /// <summary>
    /// 1 means rows increasing, 2 rows decreasing, 3 columns increasing and 4 columns decreasing,
    /// always measured from the anchor tile.
    /// </summary>
    int _direction;
    internal float TileSize;

    bool _gameOver = false;
    [SerializeField]
    bool _gameWon = false;

    /// <summary>
    /// Time.time when the game started. It stops advancing while timeScale is 0, so a pause also
    /// freezes the timer.
    /// </summary>
    float _timeStarted;
    float _timeTaken;

    /// <summary>
    /// Whole seconds played. It is shown as m:ss and saved as the level time.
    /// </summary>
    internal int SecondsTotal;

    /// <summary>
    /// Set when a drag leaves its line or moves onto the background. FixedUpdate then ignores input
    /// until the release in LateUpdate clears it.
    /// </summary>
    bool _mouseLock;

    /// <summary>
    /// World distance between tiles (1,1) and (1,2) of board 1. Hint uses it to offset the spark's
    /// end point.
    /// </summary>
    float _tileDistance;

    /// <summary>
    /// Checks for a file named "debug" in StreamingAssets. Update calls it every frame, so the
    /// debug keys work only while that file exists.
    /// </summary>
    public static bool IsDebug()
    {
        return File.Exists(Path.Combine(Application.streamingAssetsPath, "debug"));
    }

    /// <summary>
    /// Resets the per-level star flags so a level starts at three stars, and restores normal time
    /// in case the previous scene left it at 0.
    /// </summary>
    void Awake()
    {
        Toolbox.Instance.Touch();

        Toolbox.Instance.MadeMistake = false;
        Toolbox.Instance.HintUsed = false;
        
        Time.timeScale = 1;

        BoardSwitcherButton = FindObjectOfType<BoardSwitcherButton>();

        // Includes inactive children, so GameOverAction can also disable buttons that are hidden
        // at that moment.
        _allUIButtons               = CanvasInGameUI.GetComponentsInChildren<Selectable>(true);
        _toolManager                = FindObjectOfType<ToolManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Unlocks the Esc menu for the new level, then copies the profile's game mode to the
        // indicators.
        EscMenuLocked = false;

        GetGameMode();

        // This local, found by type, only sets the allowance. ActionMistake uses the serialized
        // MistakeDisplay field instead.
        MistakeDisplay MistakeDisplay = FindObjectOfType<MistakeDisplay>();
        Mistakes = MistakeDisplay.Items.Length - 1;
    }

    /// <summary>
    /// Allocates the per-board arrays sized by NumColors, so NumColors must be set before this
    /// call. The arrays start with null or zero entries, and the BoardSelected setter indexes
    /// Board.
    /// </summary>
    public void Init()
    {
        Board       = new Board[NumColors];
        Debug.Log("Init Board: "+ NumColors);
        BoardColors = new Color32[NumColors];
        OrderedColors = new int[NumColors];

        BoardSwitcherButton.Init();
    }

    /// <summary>
    /// Asks every tile known to the scene's LevelLoader to refresh its tile set. It does nothing
    /// when no LevelLoader exists.
    /// </summary>
    public void UpdateTileSet()
    {
        LevelLoader levelLoader = FindObjectOfType<LevelLoader>();

        if (levelLoader)
        {
            for (int i = 0; i < levelLoader.AllTiles.Count; i++)
            {
                levelLoader.AllTiles[i].UpdateTileSet();
            }
        }
    }

    /// <summary>
    /// The setter wraps and adjusts the requested board, shows only that board and notifies the
    /// switcher button.
    /// </summary>
    public int BoardSelected
    {
        get
        {
            return _boardSelected;
        }
        set
        {
            _boardSelected          = value;
            // Wraps past the last board. With NumColors 3, setting 4 selects board 1.
            if (_boardSelected      > NumColors) _boardSelected = 1;
            // When the target board is not Populated, the setter steps back two boards. Asking for
            // board 3 when it is empty gives board 1.
            if (!Board[(_boardSelected) - 1].Populated) _boardSelected -= 2;

            Board[_boardSelected - 1].Show();
            for (int i = 0; i < Board.Length; i++)
            {
                if (i != (_boardSelected - 1)) Board[i].Hide();
            }
            
            BoardSwitcherButton.BoardChanged();
            BoardAutoSwitching = false;
        }
    }

    /// <summary>
    /// Stores nothing locally. Reads and writes go straight to the profile manager's current mode.
    /// </summary>
    public MicroUI.GameMode GameMode
    {
        get
        {
            return Toolbox.Instance.ProfileManager.GameMode;
        }
        set
        {
            Toolbox.Instance.ProfileManager.GameMode = value;
        }

    }

    /// <summary>
    /// Changing direction clears the queue. ClearQueue also resets _tileOver, so the next
    /// FixedUpdate pass treats the cursor tile as new.
    /// </summary>
    public int Direction
    {
        get
        {
            return _direction;
        }
        set
        {
            if (_direction != value) ClearQueue();

            _direction = value;
        }
    }

    /// <summary>
    /// Each assignment of true runs LevelCompletedAction again, which is why Update checks !GameWon
    /// before setting it.
    /// </summary>
    internal bool GameWon
    {
        get
        {
            return _gameWon;
        }
        set
        {            
            _gameWon = value;
            if (_gameWon) LevelCompletedAction();
        }
    }

    /// <summary>
    /// Unity calls this in the editor when a serialized value changes, so ticking the serialized
    /// _gameWon box runs the level-complete path through the setter.
    /// </summary>
    private void OnValidate()
    {
        GameWon = _gameWon;

    }

    /// <summary>
    /// Assigning true runs GameOverAction. Update guards this with !GameOver.
    /// </summary>
    internal bool GameOver
    {
        get
        {
            return _gameOver;
        }
        set
        {
            _gameOver = value;
            if (_gameOver) GameOverAction();
        }
    }

    /// <summary>
    /// Setting the pause also sets timeScale to 0 or 1. This stops Time.time-based timing and
    /// scaled-time waits such as WaitForSeconds.
    /// </summary>
    public static bool GamePaused
    {
        get
        {
            return _gamePaused;
        }
        set
        {
            _gamePaused = value;

            Time.timeScale = (_gamePaused ? 0 : 1);
        }
    }

    /// <summary>
    /// Starts at one star and adds one for each of no mistakes and no hint. A mistake with no hint
    /// gives 2, and both gives 1.
    /// </summary>
    public int StarsNumber()
    {
        

        int stars = 1;
        bool madeMistake = Toolbox.Instance.MadeMistake;
        bool hintUsed = Toolbox.Instance.HintUsed;

        if (!madeMistake) stars++;
        if (!hintUsed) stars++;

        return stars;
    }

    /// <summary>
    /// Stores the tiles and selects board 1. It counts the coloured tiles needed to win, picks
    /// token tiles, measures tile spacing, caches the indicators, sets up hints and hides the
    /// loading screen.
    /// </summary>
    public void SetupGame(List<Tile> allTiles)
    {
        AllTiles = allTiles;

        BoardSelected        = 1;

        CanvasLevelComplete.gameObject.SetActive(false);
        CanvasGameOver.gameObject.SetActive(false);

        for (int i = 0; i < AllTiles.Count; i++)
        {
            Tile tile = AllTiles[i];
            // Only coloured tiles on boards numbered up to NumColors count toward the win total.
            if (tile.Colored && tile.Board.BoardNumber <= NumColors)
            {
                TotalColoredTiles++;
            }
        }

        // A copy is used so that removing chosen tiles never changes AllTiles.
        var tempAllTiles = new List<Tile>(AllTiles);
        var totalTiles = 0;

        foreach (var at in tempAllTiles)
        {
            if (at.Colored && at.Board.BoardNumber != BoardDiscovered.BoardNumber)
            {
                totalTiles++;
            }
        }

        // Set the percentage of token here
        var totalTilesToTake = (int)(totalTiles * 0.8f);

        // The token count is truncated. 10 eligible tiles give 8 tokens, and 9 give 7 because 7.2
        // becomes 7.
        var selectedTiles = new List<Tile>();
        // Draws random indices and keeps only coloured tiles that are not on BoardDiscovered. Each
        // kept tile is removed so it cannot be drawn twice, while rejected tiles stay in the list.
        // One draw always happens, so even a target of 0 can pick one tile.
        do
        {
            var count = tempAllTiles.Count;
            var randomIndex = UnityEngine.Random.Range(0, count);
            var at = tempAllTiles[randomIndex];
            if (at.Colored && at.Board.BoardNumber != BoardDiscovered.BoardNumber)
            {
                selectedTiles.Add(at);
                tempAllTiles.RemoveAt(randomIndex);
            }
        } while (selectedTiles.Count < totalTilesToTake);

        TilesWithToken = selectedTiles.ToArray();
        

        // Requires board 1 to have tiles at column 1, rows 1 and 2. Their distance gives the tile
        // pitch.
        Tile perpendicularTile1 = GetTileAt(AllTiles, Board[0], 1, 1);
        Tile perpendicularTile2 = GetTileAt(AllTiles, Board[0], 1, 2);
        _tileDistance           = Vector3.Distance(perpendicularTile1.transform.position, perpendicularTile2.transform.position);


        GameObject boardContainer = GameObject.Find("Container");
        // The indicators are looked up under the scene object named "Container", inactive ones
        // included.
        AllIndicators = boardContainer.GetComponentsInChildren<Indicator>(true);
        RectBoardContainer = boardContainer.GetComponent<RectTransform>();

        // EASY mode gets RANDOM hints, and every other mode gets SQUARE hints.
        Hints.Setup(GameMode == MicroUI.GameMode.EASY ? HintMode.RANDOM : HintMode.SQUARE);

        HideLoading();
    }

    /// <summary>
    /// Called once from Update as soon as no tutorial is shown. From then on the timer runs from
    /// _timeStarted.
    /// </summary>
    void GameStart()
    {
        GameStarted = true;

        _timeStarted = Time.time;

        Hints.GameStarted();
    }

    /// <summary>
    /// Linear scan that returns the first tile matching column, row and board number, or null.
    /// Callers inside loops therefore pay a full scan for each tile.
    /// </summary>
    public Tile GetTileAt(List<Tile> allTiles, Board board, int col, int row)
    {
        for (int i = 0; i < allTiles.Count; i++)
        {
            if (allTiles[i].Column == col && allTiles[i].Row == row && allTiles[i].Board.BoardNumber == board.BoardNumber)
            {
                return allTiles[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Mirrors a discovered tile onto BoardDiscovered at the same column and row and counts it
    /// toward the win. If the tile carries a token, it spawns the token effects and feeds a tool.
    /// Nothing happens, not even the count, when BoardDiscovered has no tile at that position.
    /// </summary>
    public void TileDiscovered(Tile tile)
    {
        Tile t = GetTileAt(AllTiles, BoardDiscovered, tile.Column, tile.Row);

        if (t)
        {
            CurrentColoredTiles++;
            t.TurnTileInto(tile);

            // Only ADVANCED mode reports each discovery to Hints.
            if(GameMode == MicroUI.GameMode.ADVANCED)  Hints.TileDiscovered();

            for (int i = 0; i < TilesWithToken.Length; i++)
            {
                Tile t2 = TilesWithToken[i];

                // Token tiles are matched by board, column and row, and the break stops after the
                // first match.
                if (t2.Board.BoardNumber == tile.Board.BoardNumber && t2.Column == tile.Column && t2.Row == tile.Row)
                {
                    Transform tokenParticles = PoolManager.Pools["InGame"].Spawn("TokenParticles", tile.transform.position, Quaternion.identity, tile.transform);
                    Vector3 sparkDestination = _toolManager.WandSparkDestination.position;
                    ClickMode toolType = ClickMode.TOOL_WAND;

                    // Random.Range with ints gives 0 to 99. Values 50 to 99 choose the bomb and 0
                    // to 49 the wand, an even split.
                    int percentage = UnityEngine.Random.Range(0, 100);
                    int type;

                    if (percentage >= 50)
                    {
                        toolType = ClickMode.TOOL_BOMB;
                        type = 1;
                        sparkDestination = _toolManager.BombSparkDestination.position;
                    }
                    else
                    {
                        type = 0;
                    }

                    // Particles fly from the tile toward the spark destination of the chosen tool.
                    tokenParticles.GetComponent<TokenParticles>().Setup(TileSize, CanvasBoard.transform, sparkDestination);

                    // The token is parented to the matched token tile. Tokens[0] is its sprite for
                    // the wand and Tokens[1] for the bomb.
                    var newToken = PoolManager.Pools["InGame"].Spawn("Token", Vector3.zero, Quaternion.identity, t2.transform);
                    RectTransform rect = newToken.GetComponent<RectTransform>();
                    newToken.GetComponent<Token>().Setup(rect.sizeDelta, Tokens[type]);

                    _toolManager.FillTool(toolType, 0.25f);

                   

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Handles debug keys, starts the game, checks win before loss, updates the timer, resolves
    /// two-button cancels and redraws the drag numbers.
    /// </summary>
    void Update()
    {
        if (IsDebug())
        {
            // W sets every undiscovered coloured tile on all boards to DISCOVERED by assigning
            // State directly.
            if (GameStarted && Input.GetKeyDown(KeyCode.W))
            {
                for (int i = 0; i < AllTiles.Count; i++)
                {
                    if (AllTiles[i].State == TileState.NONE && AllTiles[i].Colored) AllTiles[i].State = TileState.DISCOVERED;
                }
            }
            // Key 1 does the same for the selected board only, then runs the auto-complete scan so
            // the board's remaining tiles block and the board can switch.
            if (GameStarted && Input.GetKeyDown(KeyCode.Alpha1))
            {
                for (int i = 0; i < AllTiles.Count; i++)
                {
                    if (AllTiles[i].Board.BoardNumber == BoardSelected && AllTiles[i].State == TileState.NONE && AllTiles[i].Colored)
                        AllTiles[i].State = TileState.DISCOVERED;
                }

                CheckColumnsAndRowsForAutoComplete();
            }
            // P marks every chapter solved and all its levels completed and unlocked, with random
            // times of 130 to 399 seconds. It then reopens the last chapter and saves.
            if (GameStarted && Input.GetKeyDown(KeyCode.P))
            {
                ChapterManager chapterManager = Toolbox.Instance.ChapterManager;

                for (int i = 1; i <= ChapterManager.TotalChapters; i++)
                {
                    MicroUI.PlayerChapter pc = chapterManager.GetPlayerChapter(i);
                    pc.Status = CaseStatus.SOLVED;

                    for (int j = 0; j < pc.Levels.Count; j++)
                    {
                        pc.Levels[j].Completed = true;
                        pc.Levels[j].Locked = false;
                        pc.Levels[j].Seconds = UnityEngine.Random.Range(130, 400);
                    }
                }

                MicroUI.PlayerChapter pc2 = chapterManager.GetPlayerChapter(ChapterManager.TotalChapters);

                pc2.Status = CaseStatus.OPEN;

                // Walks TotalChaptersLevels entries of the last chapter's level list.
                for (int i = 0; i < ChapterManager.TotalChaptersLevels; i++)
                {
                    pc2.Levels[i].Completed = true;
                    pc2.Levels[i].Locked = false;
                    pc2.Levels[i].Seconds = UnityEngine.Random.Range(130, 400);
                }
                
                Toolbox.Instance.ProfileManager.SaveProfiles();
            }
        }

        // While a tutorial is displayed, the game never starts and Update returns before the
        // timer.
        if (!TutorialDisplayed)
        {
            if (!GameStarted) GameStart();
        }
        if (!GameStarted) return;

        // The win check runs before the mistake check, so a finished board wins even on the same
        // frame a last mistake is made.
        if (CurrentColoredTiles == TotalColoredTiles && !GameWon) GameWon = true;
        if (GameWon) return;

        if (Mistakes < 0 && !GameOver) GameOver = true;
        if (GameOver) return;

        
        // With 125.7 seconds elapsed, SecondsTotal is 125 and the text reads "2:05".
        _timeTaken = Time.time - _timeStarted;

        SecondsTotal    = (int)_timeTaken;
        UiTimerText.text= string.Format("{0}:{1:00}", SecondsTotal / 60, SecondsTotal % 60);

        // Pressing the right button while the left drag is active cancels it. The queue empties
        // and both cancel flags are set.
        if (ButtonDown0)
        {
            if (Input.GetMouseButtonDown(1))
            {
                ClearQueue();
                Button0Cancelled = true;
                Button1Cancelled = true;
            }
            if (Input.GetMouseButton(0))
            {
                ButtonDown0 = false;
            }
        }

        // Mirrors the block above for a right-button drag interrupted by the left button.
        if (ButtonDown1)
        {
            if (Input.GetMouseButtonDown(0))
            {
                ClearQueue();
                Button0Cancelled = true;
                Button1Cancelled = true;
            }
            if (Input.GetMouseButton(1))
            {
                ButtonDown1 = false;
            }
        }

        // Each cancel flag clears only once its own button is up again.
        if (Button0Cancelled && !Input.GetMouseButton(0))
        {
            ButtonDown0 = false;
            Button0Cancelled = false;
        }
        if (Button1Cancelled && !Input.GetMouseButton(1))
        {
            ButtonDown1 = false;
            Button1Cancelled = false;
        }

        // During a drag this clears every tile's number and then labels the queued tiles 1, 2, 3
        // and so on in queue order. The labels use the board's colour, or black while the right
        // button is held.
        if (_mouseDown)
        {
            Color32 highColor = Board[BoardSelected - 1].BoardColor;
            if (Input.GetMouseButton(1)) highColor = Color.black;

            BroadCastClearNumberQueue();
            for (int i = 0; i < TileQueue.Count; i++)
            {
                TileQueue[i].Tile.DisplayQueue(i + 1, highColor);
            }
        }
    }

    /// <summary>
    /// Hides the third small star at two stars and the second at one star. It changes nothing at
    /// three stars.
    /// </summary>
    public void UpdateStars()
    {
        int stars = StarsNumber();
        
        if(stars == 2)
        {
            SmallStar3.SetActive(false);
        }
        else if (stars == 1)
        {
            SmallStar2.SetActive(false);
        }
    }

    /// <summary>
    /// Runs per physics step. It highlights the row and column under the cursor and, in pencil
    /// mode, builds the drag queue.
    /// </summary>
    private void FixedUpdate()
    {
        // No input is read after the game ends, before it starts, or while a drag is locked.
        if (GameWon || GameOver || !GameStarted || _mouseLock) return;

        

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Casts along the camera ray through the mouse, against the Tile and UI layers.
        RaycastHit2D hitHighlight = Physics2D.Raycast(ray.origin, ray.direction, 1000f, (1 << LayerMask.NameToLayer("Tile") | 1 << LayerMask.NameToLayer("UI")));
        if (hitHighlight.collider != null)
        {
            if (hitHighlight.collider.tag == Tags.TILE)
            {
                Tile t2 = hitHighlight.collider.GetComponent<Tile>();

                if (t2)
                {
                    int colCompare = t2.Column;
                    int rowCompare = t2.Row;
                    int firstHighColumn = 0;
                    int firstHighRow = 0;

                    for (int i = 0; i < AllTiles.Count; i++)
                    {
                        Tile t = AllTiles[i];
                        if (t.Board.BoardNumber == BoardSelected)
                        {
                            // Every tile of the selected board that shares the hovered tile's
                            // column or row is highlighted, and all others on that board are
                            // cleared.
                            if (t.Column == colCompare || t.Row == rowCompare)
                            {
                                if (t.Column == colCompare && firstHighColumn == 0) firstHighColumn = colCompare;
                                if (t.Row == rowCompare && firstHighRow == 0) firstHighRow = colCompare;

                                t.Highlight();
                            }
                            else
                            {
                                t.ClearHighlight();
                            }
                        }
                    }
                    for (int i = 0; i < AllIndicators.Length; i++)
                    {
                        Indicator indicator = AllIndicators[i];
                        if (indicator.BoardNumber == BoardSelected)
                        {
                            // HORIZONTAL indicators match by Column and VERTICAL ones by Row, the
                            // same pairing GetIndicator uses.
                            if (indicator.IndicatorType == IndicatorType.HORIZONTAL && indicator.Column == colCompare)
                            {
                                indicator.Highlight();
                            }
                            else if (indicator.IndicatorType == IndicatorType.VERTICAL && indicator.Row == rowCompare)
                            {
                                indicator.Highlight();
                            }
                            else
                            {
                                indicator.ClearHighlight();
                            }
                        }
                    }
                }
            }
            else if (hitHighlight.collider.tag == Tags.BACKGROUND)
            {
                Debug.Log("hitHighlight.collider.tag == Tags.BACKGROUND");
                for (int i = 0; i < AllTiles.Count; i++)
                {
                    if (AllTiles[i].Board.BoardNumber == BoardSelected)
                        AllTiles[i].ClearHighlight();
                }
                for (int i = 0; i < AllIndicators.Length; i++)
                {
                    if (AllIndicators[i].BoardNumber == BoardSelected)
                        AllIndicators[i].ClearHighlight();
                }
            }

        }

        if (CurrentClickMode == ClickMode.PENCIL)
        {
            // No queueing while a two-button cancel is pending.
            if (!Button0Cancelled && !Button1Cancelled)
            {
                if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
                {
                    if (Input.GetMouseButton(0)) ButtonDown0 = true;
                    if (Input.GetMouseButton(1)) ButtonDown1 = true;

                    bool raycastForFirstMouseDown = true;

                    if (raycastForFirstMouseDown)
                    {
                        // A zero-direction cast at the world point under the cursor hits whatever
                        // collider contains that point.
                        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 1000f, (1 << LayerMask.NameToLayer("Tile") | 1 << LayerMask.NameToLayer("UI")));

                        if (hit.collider != null)
                        {
                            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Tile"))
                            {
                                Tile tile = hit.collider.GetComponent<Tile>();

                                if (!_tileOver)
                                {
                                    _tileOver = tile;
                                }
                                else
                                {
                                    // Same tile as last pass: return at once. This also skips the
                                    // background check further down for this pass.
                                    if (_tileOver == tile)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        _tileOver = tile;
                                    }
                                }

                                if (tile && CurrentClickMode == ClickMode.PENCIL)
                                {
                                    // The first tile hit fixes the anchor and the drag button. If
                                    // both buttons are held, the left button wins.
                                    if (!_mouseDown)
                                    {
                                        _mouseDown = true;
                                        ClickCol = tile.Column;
                                        ClickRow = tile.Row;

                                        _mouseButton = (Input.GetMouseButton(0) ? 0 : 1);
                                    }


                                    // The cursor tile must share the anchor's column or row. The
                                    // anchor itself takes the column branch and queues just
                                    // itself.
                                    if (ClickCol == tile.Column || ClickRow == tile.Row)
                                    {
                                        if (ClickCol == tile.Column)
                                        {
                                            // Anchor at column 2, row 3 and cursor at row 6 gives
                                            // Direction 1 and queues rows 3, 4, 5 and 6 of column
                                            // 2.
                                            if (ClickRow <= tile.Row)
                                            {
                                                Direction = 1;

                                                // The queue is rebuilt from scratch, so shrinking
                                                // the drag drops tiles. A click sound plays for each
                                                // tile added on every rebuild.
                                                TileQueue.Clear();

                                                for (int i = ClickRow; i <= tile.Row; i++)
                                                {
                                                    Tile t = GetTileAt(AllTiles, Board[BoardSelected - 1], ClickCol, i);

                                                    TileActionStruct ta = new TileActionStruct
                                                    {
                                                        MouseButtonClicked = _mouseButton,
                                                        Tile               = t
                                                    };

                                                    if (!TileQueue.Contains(ta))
                                                    {
                                                        TileQueue.Add(ta);
                                                        MasterAudio.PlaySound("click");
                                                    }
                                                }

                                            }
                                            else if (ClickRow > tile.Row)
                                            {
                                                // Cursor above the anchor. The queue still starts at
                                                // the anchor and walks rows downward in number.
                                                Direction = 2;

                                                TileQueue.Clear();
                                                for (int i = ClickRow; i >= tile.Row; i--)
                                                {
                                                    Tile t = GetTileAt(AllTiles, Board[BoardSelected - 1], ClickCol, i);

                                                    TileActionStruct ta = new TileActionStruct
                                                    {
                                                        MouseButtonClicked = _mouseButton,
                                                        Tile               = t
                                                    };

                                                    if (!TileQueue.Contains(ta))
                                                    {
                                                        MasterAudio.PlaySound("click");
                                                        TileQueue.Add(ta);
                                                    }

                                                }
                                            }
                                        }
                                        else if (ClickRow == tile.Row)
                                        {
                                            // Same row: Direction 3 walks columns rightward from
                                            // the anchor, and Direction 4 walks them leftward.
                                            if (ClickCol <= tile.Column)
                                            {
                                                Direction = 3;

                                                TileQueue.Clear();

                                                for (int i = ClickCol; i <= tile.Column; i++)
                                                {
                                                    Tile t = GetTileAt(AllTiles, Board[BoardSelected - 1], i, ClickRow);

                                                    TileActionStruct ta = new TileActionStruct
                                                    {
                                                        MouseButtonClicked = _mouseButton,
                                                        Tile               = t
                                                    };

                                                    if (!TileQueue.Contains(ta))
                                                    {
                                                        MasterAudio.PlaySound("click");
                                                        TileQueue.Add(ta);
                                                    }

                                                }
                                            }
                                            else if (ClickCol > tile.Column)
                                            {
                                                Direction = 4;
                                                TileQueue.Clear();
                                                for (int i = ClickCol; i >= tile.Column; i--)
                                                {
                                                    Tile t = GetTileAt(AllTiles, Board[BoardSelected - 1], i, ClickRow);

                                                    TileActionStruct ta = new TileActionStruct
                                                    {
                                                        MouseButtonClicked = _mouseButton,
                                                        Tile               = t
                                                    };

                                                    if (!TileQueue.Contains(ta))
                                                    {
                                                        MasterAudio.PlaySound("click");
                                                        TileQueue.Add(ta);
                                                    }

                                                }

                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Moving off both lines locks input until release and
                                        // empties the queue, so the release applies nothing.
                                        _mouseLock = true;

                                        ClearQueue();
                                    }
                                }
                            }
                        }
                    }


                }
            }
        }

        // While a button is held, a point over the background with no tile under it locks input
        // and clears the queue. This cancels drags that leave the grid.
        if (CurrentClickMode == ClickMode.PENCIL)
        {
            RaycastHit2D hitTile        = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 1000f, (1 << LayerMask.NameToLayer("Tile")));
            RaycastHit2D hitBackground  = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 1000f, (1 << LayerMask.NameToLayer("Background")));

            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                if (hitTile.collider == null && hitBackground.collider != null)
                {
                    _mouseLock = true;
                    ClearQueue();
                }
            }
        }
    }


    /// <summary>
    /// Acts on the release of either button. Tool modes act here directly, while pencil mode
    /// applies the queued line.
    /// </summary>
    void LateUpdate()
    {
        if (GameWon || GameOver || !GameStarted) return;

        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            // Tool modes return before the pencil code below, so the drag state is not reset on
            // this path.
            if (CurrentClickMode != ClickMode.PENCIL)
            {
                if(Input.GetMouseButtonUp(0))
                {
                    

                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 1000f, (1 << LayerMask.NameToLayer("Tile") | 1 << LayerMask.NameToLayer("UI")));

                    if (hit.collider != null)
                    {
                        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Tile"))
                        {
                            Tile tile = hit.collider.GetComponent<Tile>();

                            // The wand acts on just the released tile.
                            if (CurrentClickMode == ClickMode.TOOL_WAND)
                            {
                                tile.ClickAction(0, true);
                            }
                            else if (CurrentClickMode == ClickMode.TOOL_BOMB)
                            {
                                // The bomb acts on the 3×3 block around the tile on the selected
                                // board, and missing positions are skipped. A tile at (1,1) yields
                                // only (1,1), (1,2), (2,1) and (2,2).
                                List<Tile> tiles = new List<Tile>();

                                for (int c = tile.Column - 1; c <= tile.Column + 1; c++)
                                {
                                    for (int r = tile.Row - 1; r <= tile.Row + 1; r++)
                                    {
                                        Tile t = GetTileAt(AllTiles, Board[BoardSelected - 1], c, r);
                                        if (t) tiles.Add(t);
                                    }
                                }

                                for (int i = 0; i < tiles.Count; i++)
                                {
                                    tiles[i].ClickAction(0, true);
                                }
                            }
                            MasterAudio.PlaySound("sequencia1");

                            _toolManager.ToolUsed(CurrentClickMode);
                        }
                    }
                }
                else if(Input.GetMouseButtonUp(1))
                {
                    // A right-button release in a tool mode leaves that tool mode.
                    _toolManager.RemoveToolMode();
                }

                return;
            }



            // Each queued tile gets ClickAction with the button that started the drag, in queue
            // order.
            int Correct = 0;
            for (int i = 0; i < TileQueue.Count; i++)
            {
                TileActionStruct ta = TileQueue[i];
                    if (ta.Tile.ClickAction(ta.MouseButtonClicked))
                    {
                        Correct++;
                    }
            }

            // Any non-empty queue plays the sound and runs the auto-complete scan, whatever the
            // individual results were.
            if (TileQueue.Count > 0)
            {
                MasterAudio.PlaySound("correct_tile");
                CheckColumnsAndRowsForAutoComplete();
            }

            // Resets the drag on every pencil-mode release, including after a lock, so the next
            // press starts a new anchor.
            _mouseButton = -1;
            _mouseDown      = false;
            _mouseLock      = false;

            ClearQueue();
        }
    }

    /// <summary>
    /// Resets _tileOver so the cursor tile counts as new, empties the queue and wipes every tile's
    /// number.
    /// </summary>
    public void ClearQueue()
    {
        _tileOver = null;
        TileQueue.Clear();
        _soundTileCounter = 1;

        BroadCastClearNumberQueue();
    }

    int _soundTileCounter = 1;


    /// <summary>
    /// Uses one allowance and updates the display. It also sets MadeMistake, which costs a star.
    /// The game-over check happens on the next Update.
    /// </summary>
    public void ActionMistake()
    {
        UsedMistakes++;
        Mistakes--;

        MistakeDisplay.SetItemsNumber(UsedMistakes);

        Toolbox.Instance.MadeMistake = true;
        UpdateStars();
    }
    /// <summary>
    /// For the selected board, blocks the remaining tiles of any column or row whose clue total is
    /// fully discovered. It then refreshes the indicators and switches to an incomplete board if
    /// this one is done.
    /// </summary>
    void CheckColumnsAndRowsForAutoComplete()
    {
        List<Tile> tilesNotDiscovered = new List<Tile>();

        for (int i = 1; i <= BoardSize.x; i++)
        {
            tilesNotDiscovered.Clear();
            // Row 0 asks GetIndicator for the column clue. Its group totals summed, for example 2
            // + 1, give 3 tiles needed.
            int totalColored = GetTotalColoredTilesFrom(BoardSelected, i, 0);
            int tempTotalColored = totalColored;

            for (int j = 1; j <= BoardSize.y; j++)
            {
                Tile t = GetTileAt(AllTiles, Board[BoardSelected - 1], i, j);
                if (t)
                {
                    // DISCOVERED tiles count down the needed total. Only NONE tiles are collected
                    // for blocking, and tiles in any other state are left as they are.
                    if (t.State == TileState.DISCOVERED) tempTotalColored--;
                    else if (t.State == TileState.NONE)
                    {
                        tilesNotDiscovered.Add(t);
                    }
                }
            }
            // With 3 needed and 3 discovered, each NONE tile becomes BLOCK. Lines whose clue total
            // is 0 are skipped.
            if (tempTotalColored == 0 && totalColored > 0)
            {
                for (int j = 0; j < tilesNotDiscovered.Count; j++)
                {
                    tilesNotDiscovered[j].State = TileState.BLOCK;
                }
            }
        }

        for (int i = 1; i <= BoardSize.y; i++)
        {
            tilesNotDiscovered.Clear();
            // Column 0 asks for the row clue of row i.
            int totalColored = GetTotalColoredTilesFrom(BoardSelected, 0, i);
            int tempTotalColored = totalColored;

            for (int j = 1; j <= BoardSize.x; j++)
            {
                Tile t = GetTileAt(AllTiles, Board[BoardSelected - 1], j, i);
                if (t)
                {
                    if (t.State == TileState.DISCOVERED) tempTotalColored--;
                    else if (t.State == TileState.NONE)
                    {
                        tilesNotDiscovered.Add(t);
                    }
                }
            }
            if (tempTotalColored == 0 && totalColored > 0)
            {
                for (int j = 0; j < tilesNotDiscovered.Count; j++)
                {
                    tilesNotDiscovered[j].State = TileState.BLOCK;
                }
            }
        }

        tilesNotDiscovered.Clear();

        for (int i = 0; i < AllIndicators.Length; i++)
        {
            Indicator indicator = AllIndicators[i];
            if (indicator.BoardNumber == BoardSelected)
            {
                indicator.UpdateDiscovered();
            }
        }

        // Every board starts as complete, and any coloured tile not yet discovered marks its board
        // incomplete. A board with no coloured tiles stays complete.
        bool[] boardsCompleted = new bool[NumColors];
        for (int i = 0; i < boardsCompleted.Length; i++)
        {
            boardsCompleted[i] = true;
        }

        for (int i = 0; i < AllTiles.Count; i++)
        {
            if (AllTiles[i].Colored && AllTiles[i].State != TileState.DISCOVERED)
            {
                boardsCompleted[AllTiles[i].Board.BoardNumber - 1] = false;
            }
        }

        // Nothing switches unless the selected board is the one just finished.
        if (boardsCompleted[BoardSelected - 1])
        {
            BoardSwitcherButton.CheckCompletedBoard(BoardSelected);
            AutoChangeToNextBoard(BoardSelected - 1, boardsCompleted);
        }
    }

    /// <summary>
    /// Takes a zero-based board index and tests NumColors indices from it, wrapping past the end.
    /// The first incomplete board becomes selected. With 3 boards and index 1 it tests 1, 2 and
    /// then 0. If all are complete, the selection is left as it is.
    /// </summary>
    void AutoChangeToNextBoard(int boardSelected, bool[] boardCompleted)
    {
        int maxBoard = NumColors - 1;

        for (int i = boardSelected; i < boardSelected + NumColors; i++)
        {
            int index = i;
            if (i > maxBoard) index = index - NumColors;
            if (!boardCompleted[index])
            {
                BoardAutoSwitching = true;
                BoardSelected = index + 1;
                break;
            }
        }
    }

    /// <summary>
    /// Column 0 asks for the VERTICAL indicator of that row. Row 0 asks for the HORIZONTAL
    /// indicator of that column. Otherwise both must match. Returns null when there is no match.
    /// </summary>
    Indicator GetIndicator(int boardSelected, int col, int row)
    {
        for (int i = 0; i < AllIndicators.Length; i++)
        {
            Indicator indicator = AllIndicators[i];
            if (col == 0 || row == 0)
            {
                if (col == 0 && indicator.BoardNumber == boardSelected && indicator.Row == row && indicator.IndicatorType == IndicatorType.VERTICAL)
                    return indicator;
                else if (row == 0 && indicator.BoardNumber == boardSelected && indicator.Column == col && indicator.IndicatorType == IndicatorType.HORIZONTAL)
                    return indicator;
            }
            else if (indicator.BoardNumber == boardSelected && indicator.Column == col && indicator.Row == row)
            {
                return indicator;
            }
        }
        return null;
    }

    /// <summary>
    /// Sums the Total of each clue group, so groups 3, 1 and 2 give 6. It requires a matching
    /// indicator to exist.
    /// </summary>
    int GetTotalColoredTilesFrom(int boardSelected, int col, int row)
    {
        Indicator indicator = GetIndicator(boardSelected, col, row);

        int total = 0;
        for (int i = 0; i < indicator.Groups.Count; i++)
        {
            total += indicator.Groups[i].Total;
        }

        return total;
    }

    /// <summary>
    /// Picks a random undiscovered coloured tile on the selected board and flies HintSpark to it.
    /// This method only moves the spark.
    /// </summary>
    public void Hint()
    {
        List<Tile> undiscoveredColoredTiles = new List<Tile>();

        for (int i = 0; i < AllTiles.Count; i++)
        {
            Tile t = AllTiles[i];
            if (t.Board.BoardNumber == BoardSelected && t.Colored && t.State == TileState.NONE)
            {
                undiscoveredColoredTiles.Add(t);
            }
        }

        // Needs at least one such tile. With an empty list, Range returns 0 and the index below
        // fails.
        int random = UnityEngine.Random.Range(0, undiscoveredColoredTiles.Count);

        Tile tile = undiscoveredColoredTiles[random];


        Vector3 startingPoint = Hints.SparkStartingPoint.position;

        // The spark is moved to the start while inactive, then re-enabled before the tween starts.
        HintSpark.gameObject.SetActive(false);
       HintSpark.transform.position = startingPoint;
        Vector3 finalPoint = tile.transform.position;

        // The path runs from the start point, 6 units left, to the tile centre offset right and
        // down by half a tile pitch plus 0.02. It is tweened as a Catmull-Rom curve over 2
        // seconds.
        Vector3[] path = new Vector3[]
        {
            startingPoint,
            startingPoint + new Vector3(-6f, 0f, 0f),
            finalPoint + new Vector3(_tileDistance/2f + 0.02f, ((_tileDistance/2f) + 0.02f) *-1, 0f)
        };
        
        HintSpark.gameObject.SetActive(true);
        HintSpark.transform.DOPath(path, 2, PathType.CatmullRom, PathMode.Ignore, 10);
    }

    /// <summary>
    /// Locks the menu, turns off the hint item, fades the music to 20% over 0.3 s (0.5 becomes
    /// 0.1), plays the win sound, saves progress, records feedback and starts the win sequence.
    /// </summary>
    void LevelCompletedAction()
    {
        EscMenuLocked = true;
        FindObjectOfType<HintItem>().Active = false;


        float volumeCurrent = MasterAudio.PlaylistMasterVolume;
        float volumeTarget  = volumeCurrent * 0.2f;

        DOVirtual.Float(volumeCurrent, volumeTarget, .3f, v => 
        {
            MasterAudio.PlaylistMasterVolume = v;
        });

        MasterAudio.PlaySound("win");
        SetLevelCompleted(Toolbox.Instance.SelectedChapter, Toolbox.Instance.SelectedLevel, SecondsTotal);
        Toolbox.Instance.LevelFeedback = new Toolbox.LevelFeedbackInfo { CaseNumber = Toolbox.Instance.SelectedChapter, GlobalLevel = Toolbox.Instance.SelectedLevel, Active = true };

        StartCoroutine("StartWinSequence");
    }

    /// <summary>
    /// Resolves the level's localized description, waits 2 seconds of scaled time, then fades and
    /// shrinks the game view and fills and fades in the summary window.
    /// </summary>
    IEnumerator StartWinSequence()
    {
       
        // Level 7 becomes "007", so the term looked up is "Levels/Level007".
        string levelNumber                      = Toolbox.Instance.SelectedLevel.ToString("000");
        string levelImageDescription            = LocalizationManager.GetTermTranslation("Levels/Level" + levelNumber);
        SummaryWindow summaryWindow             = CanvasLevelComplete.GetComponentInChildren<SummaryWindow>(true);

        yield return new WaitForSeconds(2f);

        GameObject canvasInGameUI = GameObject.Find("CanvasInGameUI");

        if (canvasInGameUI)
            canvasInGameUI.GetComponent<CanvasGroup>().DOFade(0f, 0.4f);

        GameObject gamePanel = GameObject.Find("GamePanel");

        if (gamePanel)
        {
            gamePanel.transform.DOScale(0.8f, 1f);

            
            RectTransform rect = gamePanel.GetComponent<RectTransform>();
            if (rect)
            {
                Vector2 point = rect.anchoredPosition;
                // Both aspect branches give 23, so the panel's anchored x becomes 23 and its y
                // rises by 10.
                float xOffSetFactor = Camera.main.aspect < 1.4f ? 23f : 23f; ;

                Vector2 destination = new Vector2(xOffSetFactor, point.y + 10f);
                rect.DOAnchorPos(destination, 1f);
            }
        }

        // Fades the board that was showing when the level was won.
        Board[_boardSelected - 1].GetComponent<CanvasGroup>().DOFade(0f, 0.4f);

        BoardDiscovered.SetCompleteAnimation();

        int stars = StarsNumber();

        CameraPlay.MangaFlash(0.5f, 0.5f, 2f, 3, new Color32(244, 255, 194, 150));

        int nextDisplayLevel = Toolbox.Instance.ChapterManager.GetNextDisplayLevelOfCase(Toolbox.Instance.SelectedChapter, Toolbox.Instance.SelectedLevel);
        string nextChapterLevel = Toolbox.Instance.SelectedChapter + " - " + nextDisplayLevel;

        summaryWindow.Setup(stars, Toolbox.Instance.SelectedLevel, levelImageDescription);
        CanvasLevelComplete.gameObject.SetActive(true);

        CanvasGroupLevelComplete.DOFade(1, 0.6f);
        CanvasGroupLevelComplete.interactable = true;
        CanvasGroupLevelComplete.blocksRaycasts = true;
    }

    /// <summary>
    /// Levels are numbered globally across chapters, so chapter × TotalChaptersLevels is this
    /// chapter's last level. With 10 per chapter, chapter 2 ends at level 20. It records the
    /// result, unlocks the next level, and on a chapter's last level opens the next chapter.
    /// </summary>
    private void SetLevelCompleted(int chapterNumber, int level, int seconds = 0)
    {
        int totalChapterLevels = chapterNumber * ChapterManager.TotalChaptersLevels;
        List<MicroUI.PlayerLevel> currentPlayerChapterLevels = Toolbox.Instance.ProfileManager.GetLevelsFromChapter(chapterNumber);
        bool passToNewChapter = false;

        for (int i = 0; i < currentPlayerChapterLevels.Count; i++)
        {
            if (currentPlayerChapterLevels[i].Level == level)
            {
                int levelSeconds = seconds;
                // Keeps the best time. If the level was completed earlier in 90 s and this run
                // took 120 s, 90 is stored.
                if (currentPlayerChapterLevels[i].Completed && currentPlayerChapterLevels[i].Seconds < levelSeconds)
                {
                    levelSeconds = currentPlayerChapterLevels[i].Seconds;
                }

                int levelStars = StarsNumber();
                // Keeps the higher star count of the earlier and the current result.
                if (currentPlayerChapterLevels[i].Completed && levelStars < currentPlayerChapterLevels[i].Stars)
                {
                    levelStars = currentPlayerChapterLevels[i].Stars;
                }

                Debug.Log("---------- SALVANDO STARS " + levelStars);

                currentPlayerChapterLevels[i] = new MicroUI.PlayerLevel()
                {
                    Level       = level,
                    Completed   = true,
                    Locked      = false,
                    Stars       = levelStars,
                    Seconds     = levelSeconds
                };
            }

            // Unlocks the next level only if it lies in this chapter and is still locked.
            int nextLevel = level + 1;
            if (nextLevel <= totalChapterLevels && currentPlayerChapterLevels[i].Level == nextLevel && currentPlayerChapterLevels[i].Locked == true)
            {
                currentPlayerChapterLevels[i] = new MicroUI.PlayerLevel()
                {
                    Level     = nextLevel,
                    Completed = false,
                    Locked    = false,
                    Seconds   = 0
                };
            }

            // True whenever the completed level is its chapter's last and more chapters follow.
            if (chapterNumber < ChapterManager.TotalChapters)
            {
                if (nextLevel > totalChapterLevels)
                { 
                    passToNewChapter = true;
                }
            }
        }

        Toolbox.Instance.ProfileManager.SaveProfiles();

        if (passToNewChapter)
        {
            int nextChapter                 = chapterNumber + 1;
            List<MicroUI.PlayerLevel> levelsNextChapter      = Toolbox.Instance.ProfileManager.GetLevelsFromChapter(nextChapter);
            // Opens the next chapter in the active profile's ModeNormal list.
            List<MicroUI.PlayerChapter> currentNormalChapter = Toolbox.Instance.ProfileManager.GetActivePlayerProfile().ModeNormal;

            for (int i = 0; i < currentNormalChapter.Count; i++)
            {
                if (currentNormalChapter[i].Number == nextChapter)
                {
                    currentNormalChapter[i].Status = CaseStatus.OPEN;
                    break;
                }
            }

            int nextLevel                   = 1;

            if (nextChapter > 1)
            {
                // First global level of the next chapter. With 10 per chapter, chapter 3 starts at
                // level 21.
                nextLevel = ChapterManager.TotalChaptersLevels * (nextChapter - 1) + 1;
            }

            for (int i = 0; i < levelsNextChapter.Count; i++)
            {
                if (levelsNextChapter[i].Level == nextLevel)
                {
                    levelsNextChapter[i] = new MicroUI.PlayerLevel()
                    {
                        Level       = nextLevel,
                        Completed   = false,
                        Locked      = false,
                        Seconds     = 0
                    };
                    break;
                }
            }

            Toolbox.Instance.ProfileManager.SaveProfiles();
        }
        // Completing the last level of the last chapter sets GameEnding.
        if (chapterNumber == ChapterManager.TotalChapters && level == totalChapterLevels)
        {
            Toolbox.Instance.GameEnding = true;
        }
    }
    
    Selectable[] _allUIButtons;
    /// <summary>
    /// Locks the menu, turns off the hint item, makes every cached in-game button non-interactable,
    /// then shows the game-over canvas.
    /// </summary>
    void GameOverAction()
    {
        EscMenuLocked = true;

        FindObjectOfType<HintItem>().Active = false;

        for (int i = 0; i < _allUIButtons.Length; i++)
        {
            _allUIButtons[i].interactable = false;
        }

        CanvasGameOver.gameObject.SetActive(true);
        CanvasGameOver.GetComponent<GameOverWrapper>().Activate();
    }

    /// <summary>
    /// Sets SelectedChapter to 0 when the selected level is the chapter's last one (chapter ×
    /// TotalChaptersLevels, e.g. 30 for chapter 3 at 10 per chapter). It restores the music volume
    /// and loads case selection.
    /// </summary>
    public void BackToCaseSelection()
    {
        int playerChapter = Toolbox.Instance.SelectedChapter;
        int maxLevel = ChapterManager.TotalChaptersLevels;

        if (playerChapter > 1)
        {
            maxLevel = ChapterManager.TotalChaptersLevels * playerChapter;
        }
        if (Toolbox.Instance.SelectedLevel == maxLevel)
        {
            Toolbox.Instance.SelectedChapter = 0;
        }

        // Fades the playlist back to the saved music volume, undoing the win fade.
        float volumeCurrent = MasterAudio.PlaylistMasterVolume;
        float volumeTarget  = Toolbox.Instance.VolumeMusic;

        DOVirtual.Float(volumeCurrent, volumeTarget, .3f, v =>
        {
            MasterAudio.PlaylistMasterVolume = v;
        });
        SceneFader.instance.LoadLevel(Scenes.SelectCase);
    }

    /// <summary>
    /// Restores the music volume and reloads the active scene by name.
    /// </summary>
    public void RestartLevel()
    {
        float volumeCurrent = MasterAudio.PlaylistMasterVolume;
        float volumeTarget = Toolbox.Instance.VolumeMusic;


        DOVirtual.Float(volumeCurrent, volumeTarget, .3f, v =>
        {
            MasterAudio.PlaylistMasterVolume = v;
        });
        SceneFader.instance.LoadLevel(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Clears the drag numbers on tiles of every board, not only the selected one.
    /// </summary>
    public void BroadCastClearNumberQueue()
    {
        for (int i = 0; i < AllTiles.Count; i++)
        {
            AllTiles[i].ClearQueueText();
        }
    }

    /// <summary>
    /// Returns true at the first coloured tile of that board not yet discovered.
    /// </summary>
    bool IsBoardNotCompleted(int boardNumber)
    {
        for (int i = 0; i < AllTiles.Count; i++)
        {
            Tile tile = AllTiles[i];
            if (tile.Board.BoardNumber == boardNumber)
            {
                if (tile.Colored && tile.State != TileState.DISCOVERED)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Moves to the next board that still has undiscovered coloured tiles, searching forward first
    /// and then from board 1. On 2 of 3 boards with board 3 done, the forward search fails and the
    /// wrap finds board 1. Nothing changes when every board is complete.
    /// </summary>
    public void SwitchBoard()
    {
        bool[] boardsNotCompleted = new bool[NumColors];


        for (int i = 0; i < NumColors; i++)
        {
            boardsNotCompleted[i] = IsBoardNotCompleted(i + 1);
        }

        if (BoardSelected == NumColors && boardsNotCompleted[0])
        {
            BoardSelected = 1;
        }
        else
        {
            if (BoardSelected < NumColors)
            {
                for (int i = BoardSelected; i < NumColors; i++)
                {
                    // BoardSelected is one-based, so index i is the board just after the
                    // current one.
                    if (boardsNotCompleted[i])
                    {
                        BoardSelected = i + 1;
                        return;
                    }
                }
            }

            for (int i = 0; i < NumColors; i++)
            {
                if (boardsNotCompleted[i])
                {
                    BoardSelected = i + 1;
                    return;
                }
            }

        }
    }


    /// <summary>
    /// false gives EASY and true gives ADVANCED. The mode is saved to the profile and pushed to
    /// each indicator. The hint mode set in SetupGame is not changed here, while TileDiscovered
    /// reads GameMode each time.
    /// </summary>
    public void SetGameMode(bool mode)
    {
        MicroUI.GameMode gameMode = (mode == false) ? MicroUI.GameMode.EASY : MicroUI.GameMode.ADVANCED;

        Toolbox.Instance.ProfileManager.SetActiveProfileGameMode(gameMode);
        GameMode = gameMode;

        for (int i = 0; i < AllIndicators.Length; i++)
        {
            AllIndicators[i].GameMode = gameMode;
        }
    }

    /// <summary>
    /// Start calls this after SetupGame has filled AllIndicators, since LevelLoader starts before
    /// GameManager.
    /// </summary>
    public void GetGameMode()
    {
        // Copies the active profile's saved mode into the profile manager's current mode and then
        // to each indicator.
        GameMode = Toolbox.Instance.ProfileManager.GetActivePlayerProfile().GameMode;

        for (int i = 0; i < AllIndicators.Length; i++)
        {
            AllIndicators[i].GameMode = GameMode;
        }
    }

    /// <summary>
    /// Fades the scene's CanvasLoading object out over 0.5 s and destroys it when the fade
    /// completes. It returns quietly if that object is absent.
    /// </summary>
    public void HideLoading()
    {
        GameObject loadingCanvasPanel = GameObject.Find("CanvasLoading");
        if (!loadingCanvasPanel) return;

        loadingCanvasPanel.GetComponent<CanvasGroup>().DOFade(endValue: 0f, duration: 0.5f).OnComplete(() =>
        {
            Destroy(loadingCanvasPanel);
        });
    }
}
