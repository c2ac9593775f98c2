/*
 * Holds one board's per-colour tile lists and moves the board on and off screen. Awake creates the
 * tile lists. In Start, only the board numbered one past the colour count sizes its Border child
 * from the game manager's board and tile size, and builds a black backdrop in the board container.
 * SetCompleteAnimation later fades that backdrop in. SetupPosition records the position that Show
 * restores after Hide, so SetupPosition must run before either of them.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Board : MonoBehaviour
{
    public int BoardNumber;

    public RectTransform BoardWrapper;
    private RectTransform _imageBorder;
    private RectTransform _boardContainer;
    public RectTransform Indicators;
    private RectTransform _myRect;
    private GameManager _gm;
    private LevelCompletedWrapper _levelCompletedWrapper;
    private GameObject _bgGap;

    public Color32 BoardColor;
    public List<Tile>[] TilesColor;
    public bool Populated;

    public Vector2 IndicatorSize;

    public Indicator[] MyIndicators;

    public GameObject MyGap;

    private Vector2 _oldPos;

    private void Awake() {
        // There is one list per colour index from 0 to NumColors-1. The inner loop reassigns the
        // same slot i, so each slot ends with one empty list.
        TilesColor = new List<Tile>[GameManager.NumColors];
        for (int i = 0; i < GameManager.NumColors; i++) {
            for (int j = 0; j < GameManager.NumColors; j++) {
                TilesColor[i] = new List<Tile>();
            }
        }
        _myRect = GetComponent<RectTransform>();

        // Only the board whose number equals the colour count looks up the level-completed
        // wrapper.
        if (BoardNumber == GameManager.NumColors) {
            _levelCompletedWrapper = FindObjectOfType<LevelCompletedWrapper>();
        }
    }

    // Start is called before the first frame update
    void Start(){
        this._gm = GameObject.FindWithTag(Tags.GAMEMANAGER).GetComponent<GameManager>();
        if (GameManager.NumColors + 1 == this.BoardNumber) {
            _boardContainer = GameObject.FindWithTag(Tags.BOARDCONTAINER).GetComponent<RectTransform>();
            _imageBorder = this.transform.Find("Border").GetComponent<RectTransform>();
            // Example: an 8 by 6 board with 32-unit tiles gives a 265 by 203 border. The check
            // below widens it to 268 by 203, and the gap becomes 258 by 191.
            _imageBorder.sizeDelta = new Vector2(_gm.BoardSize.x * this._gm.TileSize + 9f, _gm.BoardSize.y * this._gm.TileSize + 11f);

            // The comparison uses a tolerance because TileSize is a float.
            if (System.Math.Abs(_gm.TileSize - 32.0f) < 0.01f) {
                _imageBorder.sizeDelta += new Vector2(3, 0);
            }
            _bgGap = new GameObject {
                name = "bgGap"
            };

            RectTransform gapRect = _bgGap.AddComponent<RectTransform>();
            _bgGap.transform.SetParent(_boardContainer);

            gapRect.anchorMin = new Vector2(0, 1f);
            gapRect.anchorMax = new Vector2(0, 1f);
            gapRect.pivot = new Vector2(0, 1f);

            gapRect.sizeDelta = _imageBorder.sizeDelta;
            gapRect.sizeDelta = gapRect.sizeDelta + new Vector2(-10,-12);
            gapRect.localScale = Vector3.one;
            gapRect.anchoredPosition = new Vector2(1024f, -768f);
            
            // Making it the first sibling draws it behind everything else in the container.
            gapRect.SetAsFirstSibling();

            _bgGap.AddComponent<Image>().color = Color.black;
        }
    }

    public void TriggerBoardChange() {
    }

    public void SetCompleteAnimation() {
        // Only the board that built _bgGap in Start has it; on any other board _bgGap is null
        // here.
        _bgGap.GetComponent<Image>().DOFade(0.7f, 0.6f).SetDelay(0.3f);
    }

    public void SetupPosition() {
        // This must run before Show, or Show moves the board to a zero position.
        this._oldPos = this._myRect.anchoredPosition;
    }

    public void Hide() {
        // The board stays active, so it keeps its state while out of view.
        this._myRect.anchoredPosition = new Vector2(-3000, -3000);
    }

    public void Show() {
        this._myRect.anchoredPosition = this._oldPos;
    }
}
