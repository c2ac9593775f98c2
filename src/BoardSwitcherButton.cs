/*
 * Builds and updates a row of buttons, one per board, showing which board is selected and which
 * are done. Init must run first. It instantiates the prefab once per colour under the Tiles child
 * and fills parallel arrays, each indexed by board number minus one. BoardChanged hides the
 * buttons of unpopulated boards, then gives each visible button its board's colour sprite and
 * marks the selected one. CheckCompletedBoard pops a check mark and flags the matching buttons as
 * completed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoardSwitcherButton : MonoBehaviour
{
    internal GameManager GameManager;
    public GameObject UIBoardColorPrefab;
    public Image ScreenColor;
    internal Image[] Tiles;
    internal RectTransform[] CheckTiles;
    internal SelectBoardColor[] SelectBoardColors;

    public Sprite[] DisplayTiles;
    public Sprite[] ComputerColors;
    public Color DisabledColorTiles;
    internal List<RectTransform> RectTiles;

    private Transform _transformWrapper;

    private void Awake() {
        GameManager = FindObjectOfType<GameManager>();
        _transformWrapper = transform.Find("Tiles").transform;
    }

    public void Init() {
        RectTiles = new List<RectTransform>();

        Tiles = new Image[GameManager.NumColors];
        CheckTiles = new RectTransform[GameManager.NumColors];
        SelectBoardColors = new SelectBoardColor[GameManager.NumColors];
        for (int i = 0; i < GameManager.NumColors; i++) {
            GameObject newTile = Instantiate(this.UIBoardColorPrefab, _transformWrapper);
            // Names and ButtonBoardNumber are 1-based, so button i belongs to board i+1.
            newTile.name = "B" + (i+1);
            newTile.transform.localScale = new Vector3(0.8f,0.8f,1.0f);
            SelectBoardColors[i] = newTile.GetComponent<SelectBoardColor>();
            SelectBoardColors[i].ButtonBoardNumber = (i + 1);
            Tiles[i] = newTile.GetComponent<Image>();
            // The prefab's first child is taken as the check mark.
            CheckTiles[i] = newTile.transform.GetChild(0).GetComponent<RectTransform>();
            RectTiles.Add(Tiles[i].GetComponent<RectTransform>());
        }
    }

    public void CheckCompletedBoard(int boardSelected) {
        // boardSelected is 1-based, so 0 or a value above NumColors falls outside the arrays.
        CheckTiles[boardSelected - 1].gameObject.SetActive(true);
        // The mark scales to 1.3 over 0.2s, then back to 1 over 0.1s.
        CheckTiles[boardSelected - 1].DOScale(new Vector3(1.3f,1.3f,1.0f), 0.2f).SetEase(Ease.OutExpo).OnComplete(() => {
            CheckTiles[boardSelected - 1].DOScale(Vector3.one, 0.1f);
        });

        // This searches every SelectBoardColor in the scene, so any button with this board number
        // is flagged.
        SelectBoardColor[] buttons = FindObjectsOfType<SelectBoardColor>();
        for (int i = 0; i < buttons.Length; i++) {
            SelectBoardColor b = buttons[i];
            if (b.ButtonBoardNumber == boardSelected) {
                b.BoardCompleted = true;
            }
        }
    }

    public void BoardChanged() {
        for (int i = 0; i < GameManager.NumColors; i++) {
            // Nothing in this method shows a hidden button again.
            if (!GameManager.Board[i].Populated) {
                Tiles[i].gameObject.SetActive(false);
            }
        }

        int col = GameManager.OrderedColors[GameManager.BoardSelected - 1];
        for (int i = 0; i < GameManager.NumColors; i++) {
            int boardNumber = (i + 1);
            // Buttons hidden above are skipped, so they keep their old sprite and selection.
            if (Tiles[i].IsActive()) {
                Tiles[i].sprite = DisplayTiles[GameManager.OrderedColors[i]];
                SelectBoardColors[i].SetSelected( (GameManager.BoardSelected == boardNumber) );
            }
        }
    }
}
