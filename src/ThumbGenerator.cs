/*
 * Holds grid and tile settings for thumbnails, with defaults of 20 columns, 15 rows and 32-pixel
 * tiles, plus a list of single-letter codes. The class defines no methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ThumbGenerator : MonoBehaviour
{
    private GridLayoutGroup                                 _grid;
    private List<string>                                    _rowInfo;
    private List<GameObject>                                _all;
    private char[]                                          _sep;
    private char[]                                          _rSep;
    public int                                              GridWidth               = 20;
    public int                                              GridHeight              = 15;
    private Sprite[]                                        _boardTiles;
    private int                                             _tileSize               = 32;  

    /// <summary>
    /// Sixteen codes: A to O, then Z.
    /// </summary>
    string[] map = {
    "A",
    "B",
    "C",
    "D",
    "E",
    "F",
    "G",
    "H",
    "I",
    "J",
    "K",
    "L",
    "M",
    "N",
    "O",
    "Z"
    };

}
