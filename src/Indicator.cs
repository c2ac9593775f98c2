/*
 * Shows the clue numbers for one row or column of a board, one text per tile group, and crosses
 * numbers out once their tiles are discovered.
 */
using System.Collections.Generic;
using MicroUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour {
    /// <summary>
    /// Each group has its tiles, their total and a Risked flag that marks its number as crossed.
    /// </summary>
    [SerializeField] private List<TileGroups> _groups = new List<TileGroups>();

    private GameMode _gameMode;

    internal GameMode GameMode {
        get => _gameMode;
        set {
            _gameMode = value;
            // Crosses are cleared before they are worked out again, so a change of mode starts
            // from a clean state.
            ClearRisked();
            UpdateDiscovered();
        }
    }

    public IndicatorType IndicatorType;

    public List<TileGroups> Groups {
        get => _groups;
        set {
            _groups = value;
            // Setting new groups resets Total and redraws every text.
            GroupsToText();
        }
    }

    public GameObject ImageHighlight;
    private GameObject _indicatorNumberCrossPrefab;

    public int BoardNumber, Column, Row;
    public int Total;

    public TextMeshProUGUI[] Texts;

    internal Material CrossedNumberMaterial;
    internal Material DefaultNumberMaterial;

    private Image _img;
    
    internal GameObject IndicatorNumberCrossPrefab {
        get => _indicatorNumberCrossPrefab;
        set {
            _indicatorNumberCrossPrefab = value;

            // Adds one cross object under each text. GroupsToText and ClearRisked later switch
            // child 0 of each text, which is expected to be this cross.
            for (int i = 0; i < Texts.Length; i++) {
                Instantiate(_indicatorNumberCrossPrefab, Texts[i].transform);
            }
        } 
    }

    /// <summary>
    /// Sets Total to the sum of the group totals, hides every text, and then shows one text per
    /// group in order. Texts needs at least as many entries as there are groups. Texts for Risked
    /// groups get their cross and the crossed material; the default material comes back only
    /// through ClearRisked.
    /// </summary>
    private void GroupsToText() {
        this.Total = 0;
        if (_groups.Count == 0) {
            for (int i = 0; i < Texts.Length; i++) {
                Texts[i].text = "";
                Texts[i].gameObject.SetActive(false);
            }
            return;
        }

        for (int i = 0; i < Texts.Length; i++) {
            Texts[i].text = "";
            Texts[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _groups.Count; i++) {
            this.Total += _groups[i].Total;
            if (IndicatorType == IndicatorType.HORIZONTAL) {
                Texts[i].text = _groups[i].Total + "";
                Texts[i].gameObject.SetActive(true);
                if(_groups[i].Risked) {
                    Texts[i].transform.GetChild(0).gameObject.SetActive(true);
                    Texts[i].fontSharedMaterial = CrossedNumberMaterial;
                }
            } else if (IndicatorType == IndicatorType.VERTICAL) {
                Texts[i].text = _groups[i].Total + "";
                Texts[i].gameObject.SetActive(true);
                if(_groups[i].Risked) {
                    Texts[i].transform.GetChild(0).gameObject.SetActive(true);
                    Texts[i].fontSharedMaterial = CrossedNumberMaterial;
                }
            }
        }
    }

    void Start() {
        var gameManager = GameObject.FindWithTag(Tags.GAMEMANAGER)
            .GetComponent<GameManager>();

        foreach (var group in _groups) {
            this.Total += group.Total;
        }

        // The first-border child stays visible only while Column (for a row) or Row (for a column)
        // is 1 or less.
        if (Column > 1 && IndicatorType == IndicatorType.HORIZONTAL) {
            transform.Find("Borda1st").gameObject.SetActive(false);
        }

        if (Row > 1 && IndicatorType == IndicatorType.VERTICAL) {
            transform.Find("Borda1st").gameObject.SetActive(false);
        }
    }

    public void Highlight() {
        ImageHighlight.SetActive(true);
    }

    public void ClearHighlight() {
        ImageHighlight.SetActive(false);
    }

    /// <summary>
    /// In SORTED mode each group is crossed out on its own once all of its tiles are discovered. In
    /// any other mode every group is crossed out together, and only once all tiles in the indicator
    /// are discovered. For example, with groups of 2 and 3 where only the first group is fully
    /// discovered, SORTED crosses out the 2 and the other modes cross out nothing. A group that has
    /// no tiles counts as discovered.
    /// </summary>
    public void UpdateDiscovered() {
        if (GameMode == GameMode.SORTED) {
            for (int i = 0; i < Groups.Count; i++) {
                var group  = Groups[i];
                bool discovered = true;
                for (int z = 0; z < group.Tiles.Count; z++) {                    
                    if (group.Tiles[z].State != TileState.DISCOVERED)  {
                        discovered = false;
                    }
                }

                if (discovered) {
                    // The list entry is replaced with a copy whose Risked is true, and the other
                    // fields stay the same.
                    Groups[i] = new TileGroups() {
                        Tiles = group.Tiles,
                        Total = group.Total,
                        Risked = true
                    };
                    GroupsToText();
                }
            }
        } else {
            bool discovered = true;
            for (int i = 0; i < Groups.Count; i++) {
                var group  = Groups[i];                
                for (int z = 0; z < group.Tiles.Count; z++) {                    
                    if (group.Tiles[z].State != TileState.DISCOVERED)  {
                        discovered = false;
                    }
                }
            }

            if (discovered) {
                for(int i = 0; i < Groups.Count; i++) {
                    var group  = Groups[i];
                    Groups[i] = new TileGroups() {
                        Tiles = group.Tiles,
                        Total = group.Total,
                        Risked = true
                    };
                }
                GroupsToText();
            }
        }
    }

    /// <summary>
    /// Each group's Risked flag is reset, and each visible text loses its cross and gets the
    /// default material back.
    /// </summary>
    private void ClearRisked() {
        for (int i = 0; i < Groups.Count; i++) {
            var group = Groups[i];
            Groups[i] = new TileGroups() {
                Tiles = group.Tiles,
                Total = group.Total,
                Risked = false
            };
        }
        for(int i = 0; i < Texts.Length; i++) {
            // Texts that are hidden or disabled are skipped, so their cross and material stay as
            // they were.
            if (Texts[i].isActiveAndEnabled) {
                Texts[i].transform.GetChild(0).gameObject.SetActive(false);
                Texts[i].fontSharedMaterial = DefaultNumberMaterial;
            }
        }
    }

    public void SetNumberColor(Color32 color, float width = 1f) {
        // Only visible texts are recolored, so a text that is shown later keeps its earlier color.
        for (int i = 0; i < Texts.Length; i++) {
            if (Texts[i].isActiveAndEnabled) {
                Texts[i].faceColor = color;
            }
        }
    }
}
