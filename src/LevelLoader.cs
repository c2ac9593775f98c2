/*
 * Builds a puzzle level from a text file in StreamingAssets/levels. LoadLevel reads a 20x15 grid
 * of letter codes, maps each code to a palette colour and records the distinct colours in order of
 * first appearance. It then creates one Board per colour plus a final discovered board numbered
 * one higher. FillBoard spawns 300 tiles on each board, colours the matching cells and adds row
 * and column indicators. UpdateIndicators turns each row and column into runs of coloured tiles
 * and blocks lines that have none, and the tile list and colour order then go to
 * GameManager.SetupGame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using Lean.Touch;
using MicroUI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = System.Random;

public class LevelLoader : MonoBehaviour {

	/// <summary>
	/// Cell codes used in level files; a code's position is its index into BoardColors, and "Z"
	/// marks an empty cell that gets no palette colour.
	/// </summary>
	string[] _map = new []{"A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "Z"};

	[NonSerialized]
	internal Color[,] BoardArrayColor;

	[NonSerialized]
	internal int[,] BoardArrayNumber;

	[NonSerialized]
	internal int[] OrderedColors;

	[NonSerialized]
	internal ChapterManager ChapterManager;
	
	[NonSerialized]
	internal Color32[] BoardColors;
	
	public GameManager GameManager;

	public List<Tile> AllTiles = new List<Tile>();
	/// <summary>
	/// FillBoard clears this list on every call, and the discovered board is filled last, so the
	/// list ends up holding only that board's 300 tiles, which ChangeTileSet walks.
	/// </summary>
	public List<Tile> AllTilesDiscovered = new List<Tile>();

	public BoardColorsScriptableObject BoardColorsTable;
	public Sprite[] BackgroundTile;
	public Sprite[] BlockedTile;
	public Sprite[] MistakeTile;

	public RectTransform BoardPrefab;
	public RectTransform BoardDiscoveredPrefab;
	public RectTransform IndicatorPrefabHorizontal;
	public RectTransform IndicatorPrefabVertical;
	public GameObject IndicatorNumberCrossPrefab;
	public RectTransform TilePrefab;

	public Material DefaultNumberMaterial;
	public Material CrossedNumberMaterial;
	
	public TextAsset[] Level;
	public int LoadLevelNumber;

	/// <summary>
	/// LoadLevel sets this to 32 before any board is filled; FillBoard uses it for tile positions
	/// and indicator sizes.
	/// </summary>
	private float _tileSize;
	
	private void Awake() {
		ChapterManager = FindObjectOfType<ChapterManager>();
		BoardColors = BoardColorsTable.BoardColors;
	}
	
	/// <summary>
	/// A SelectedLevel above zero, such as one stored by LevelForceLoad, replaces the inspector
	/// value before loading.
	/// </summary>
	void Start() {
		if (Toolbox.Instance.SelectedLevel > 0) {
			LoadLevelNumber = Toolbox.Instance.SelectedLevel;
		}
		Debug.Log($"===============>>>>> Loading Level {LoadLevelNumber}");
		LoadLevel(LoadLevelNumber);
	}

	/// <summary>
	/// Stores the number typed in the first TMP_InputField found and reloads the active scene, so
	/// Start loads that level; text that is not an integer makes Int32.Parse throw.
	/// </summary>
	public void LevelForceLoad() {
		var input = FindObjectOfType<TMP_InputField>();
		Debug.Log($"Loading FORCE Level {input.text}");
		Toolbox.Instance.SelectedLevel = Int32.Parse(input.text);
		SceneFader.instance.LoadLevel(SceneManager.GetActiveScene().name,false);
	}
	
	/// <summary>
	/// Strips CR, LF and the Unicode line (U+2028) and paragraph (U+2029) separators from anywhere
	/// in the string; null or empty input is returned as is.
	/// </summary>
	public string RemoveLineEndings(string value)
	{
		if (String.IsNullOrEmpty(value))
		{
			return value;
		}
		string lineSeparator = ((char) 0x2028).ToString();
		string paragraphSeparator = ((char) 0x2029).ToString(); 
     
        return value.Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty).Replace(lineSeparator, string.Empty).Replace(paragraphSeparator, string.Empty);
	}
	
	/// <summary>
	/// The file name is the level number padded to three digits, so level 7 reads 007.txt; a
	/// missing file only logs and returns, and no boards are built.
	/// </summary>
	public void LoadLevel(int level) {
		string filename = $"{level:000}.txt";
		string filePath = Path.Combine(Application.streamingAssetsPath, "levels", filename);

		if (!File.Exists(filePath)) {
			Debug.Log($"Level not found: {filename}");
			return;
		}
		
		// Splitting on LF alone leaves a trailing CR with Windows line endings, which
		// RemoveLineEndings strips below.
		string[] lines = System.IO.File.ReadAllText(filePath).Split(new[]{"\n"[0]});

		List<Color> Colors = new List<Color>();
		List<int> orderedColors = new List<int>();
		
		var width = 20;
		var height = 15;
		BoardArrayColor = new Color[width,height];
		BoardArrayNumber = new int[width,height];

		List<string> m = new List<string>();

		// The first line is a header and is skipped, as are blank lines; every other line holds
		// its row data after an '=', and a line without '=' makes values[1] throw.
		for (int i = 0; i < lines.Length; i++) {
			string line = lines[i];
			if(i == 0 || RemoveLineEndings(line) == "")
				continue;
			var values = line.Split('=');
			string LineFormated = RemoveLineEndings(values[1]);
			m.Add(LineFormated);
		}
		
		char[] separator = { ','};
		// Needs at least 15 collected rows of at least 20 comma-separated codes, or m[y] or col[x]
		// throws. A code matching no _map entry leaves the cell at the default colour, all
		// components zero.
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				string[] col = m[y].Split(separator);
				for (int i = 0; i < _map.Length; i++) {
					
					// On a match the cell is first set to black, then overwritten with the palette
					// colour unless the code is "Z". A colour seen for the first time adds its
					// palette index to orderedColors and the colour to Colors, so codes first
					// appearing as C, A, C, B give orderedColors [2, 0, 1].
					if (_map[i] == col[x]) {
						BoardArrayColor[x, y] = Color.black;
						if (_map[i] != "Z") {
							Color32 c = BoardColors[i];
							BoardArrayColor[x, y] = c;	
							if (!Colors.Contains(c)) {
								orderedColors.Add(i);
								Colors.Add(c);
								break;
							}
						}
					}
				}
			}
		}

		#region GAMBIARRA LOGO!
		if (GameManager.IsDebug()) {
			var levelDisplay = GameObject.Find("LevelDisplayInterno");
			if (levelDisplay) {
				var text = levelDisplay.GetComponent<TextMeshProUGUI>();
				if (text) {
					text.text = $"{level:000}";
				}
			}
		}
		#endregion

		GameManager.NumColors = Colors.Count;
        GameManager.Init();
		OrderedColors = orderedColors.ToArray();
		this.GameManager.BoardSize = new Vector2(width, height);

		this._tileSize = 32;

		var profile = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();
        
		Debug.Log($"CARREGANDO TILE SET {profile.TileSet}");
		Debug.Log($"CARREGANDO BLOCKTILE SET {profile.BlockTileSet}");

		
		GameManager.BoardColors = BoardColors;

		#region Spawn Table Container

		var container = GameObject.Find("Container");

		// Runs NumColors + 1 times: indices below NumColors make Board1..BoardN stored in
		// GameManager.Board, and the last index makes BoardDiscovered with BoardNumber N + 1. With
		// three colours that is Board1, Board2, Board3 and a discovered board numbered 4.
		for (int boardIndex = 0; boardIndex <= GameManager.NumColors; boardIndex++) {
			int boardNumber = boardIndex + 1;
			Transform newBoard = null;

			if (boardIndex < GameManager.NumColors) {
				newBoard = Instantiate(BoardPrefab);
				newBoard.name = "Board" + boardNumber;
			}
			else if (boardIndex == GameManager.NumColors) {
				newBoard = Instantiate(BoardDiscoveredPrefab);
				newBoard.name = "BoardDiscovered";
			}

			var boardComponent = newBoard.GetComponent<Board>();
			boardComponent.BoardNumber = boardNumber;
			boardComponent.transform.SetParent(container.transform);
			boardComponent.transform.localPosition = Vector3.zero;
			boardComponent.transform.localScale = Vector3.one;

			if (boardIndex < GameManager.NumColors) {
				GameManager.Board[boardIndex] = boardComponent;
				if (OrderedColors.Length > boardIndex) {
					FillBoard(boardComponent, width, height, this.OrderedColors, Colors);	
				}
			}
			else if (boardIndex == GameManager.NumColors) {
				GameManager.BoardDiscovered = boardComponent;
				// The discovered board gets null colours, so FillBoard spawns its tiles but skips
				// colouring and indicators.
				FillBoard(boardComponent, width, height, null, null);
			}

		}


		#endregion

		var biggestX = 0f;
        var biggestY = 0f;
        
        // Testa maior indicador de linha Horizontal
        for (int i = 0; i < GameManager.Board.Length; i++) {
            var currBoard = GameManager.Board[i];
            if (currBoard.IndicatorSize.x > biggestX) {
                biggestX = currBoard.IndicatorSize.x;
            }
            
            // Testa maior indicador de linha Vertical
            if (currBoard.IndicatorSize.y > biggestY) {
                biggestY = currBoard.IndicatorSize.y;
            }
        }
        
		// The container offsets depend on the tile size; with the 32 set above they are -20 and
		// 70.
		var xOffset = 0;
		var yOffset = 0;
		
		if (_tileSize == 57) {
			xOffset = -35;
		}
		else if (_tileSize == 42) {
			xOffset = -10;
			yOffset = 90;
		}
		else if (_tileSize == 32) {
			xOffset = -20;
			yOffset = 70;
		}
		
		// For a 20x15 board of 32-unit tiles, w = 840 and h = 500, so the container is anchored at
		// (-860, 570).
		var w = width * this._tileSize + 200;
		var h = height * this._tileSize + 20;
		container.GetComponent<RectTransform>().anchoredPosition = new Vector2(w * -1 + xOffset, h + yOffset);

		this.GameManager.TileSize = this._tileSize;
        
        this.GameManager.OrderedColors = OrderedColors;
		// Receives AllTiles only after every board, including the discovered one, has been filled.
		this.GameManager.SetupGame(AllTiles);
	}

	/// <summary>
	/// Spawns a width by height grid of tiles under board.BoardWrapper; when boardColors is given
	/// it also colours this board's cells and builds its indicators. colors is indexed whenever
	/// boardColors is non-null, so both must be passed together.
	/// </summary>
	private void FillBoard(Board board, int width, int height, int[] boardColors = null, List<Color> colors = null) {
		
		board.Populated = true;
		AllTilesDiscovered.Clear();
		
		Debug.Log($">>>>>>>>>>>>> BoardNumber {board.BoardNumber}");
		var padding = 0;
		
		var colorIndex = 0;
		// Picks this board's palette index and colour by its 1-based number: Board2 with
		// OrderedColors [2, 0, 1] gets colorIndex 0 and the second distinct colour.
		if (boardColors != null) {
			for (int i = 1; i <= boardColors.Length; i++) {
				if (board.BoardNumber == i) {
					colorIndex = boardColors[i - 1];
					Debug.Log($"[{i}] colorIndex {colorIndex}");
					board.BoardColor = colors[board.BoardNumber - 1];
				}    
			}			
		}


		#region SPAWN TILES
		
		// x and y are 1-based column and row; tile (x, y) is placed at ((x - 1) * size, -(y - 1) *
		// size), so with size 32 tile (3, 2) sits at (64, -32), with the grid growing right and
		// down.
		for (int x = 1; x <= width; x++) {
			for (int y = 1; y <= height; y++) {
				var row = 0;
				var newTile = Instantiate(TilePrefab, board.BoardWrapper.transform, true);
				newTile.GetComponent<RectTransform>().anchoredPosition = new Vector3((x - 1) * this._tileSize + padding, ((y - 1) * this._tileSize) * -1 - row);
				Vector3 v3Pos = newTile.transform.localPosition;
				newTile.transform.localScale = Vector3.one;
				newTile.transform.localPosition = new Vector3(v3Pos.x, v3Pos.y, 0);
				
				var tile = newTile.GetComponent<Tile>();
				tile.LevelLoader = this;
				// Tiles of the discovered board, numbered NumColors + 1, go on the "Discovered"
				// layer and all others on "Tile".
				tile.gameObject.layer = LayerMask.NameToLayer(board.BoardNumber == GameManager.NumColors + 1 ? "Discovered" : "Tile");	

				tile.SetSize(_tileSize);
				// Columns and rows 5, 10 and 15 get a gap, splitting the 20x15 grid into blocks of
				// five.
				if (x == 5 ||  x == 10 | x == 15) {
					tile.SetGap(-1,0, board.BoardNumber == GameManager.NumColors + 1);
				}
				if (y == 5 ||  y == 10 | y == 15) {
					tile.SetGap(0, -1, board.BoardNumber == GameManager.NumColors + 1);
				}
				
				tile.Board = board;
				tile.Row = y;
				tile.Column = x;
				newTile.name= $"Tile_{x}x{y}";
				
				AllTiles.Add(tile);
				if (board.BoardNumber == GameManager.NumColors + 1) {
					AllTilesDiscovered.Add(tile);
				}
			}
		}

		#endregion


		#region SPAWN BOARD TIPS

		// Each cell whose parsed colour equals this board's colour gets the board's palette index
		// through SetColor; the grid is read 0-based while GetTileAt takes 1-based positions.
		if (boardColors != null) {
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					var tile = this.GameManager.GetTileAt(AllTiles, board, x + 1, y + 1);
					var color = BoardArrayColor[x, y];

					if (colors[board.BoardNumber -1] == color) {
						Debug.Log($"[{x+1}x{y+1}]{board.BoardNumber}   --- color index: {colorIndex}");
						tile.SetColor(colorIndex);
					}
				}
			}		
		}

		#endregion

		#region  SPAWN INDICATORS

		// One vertical indicator per row is placed a tile left of column 1 and one horizontal
		// indicator per column a tile above row 1, 35 in all per colour board. Indicator names use
		// the 0-based index, while Row and Column are 1-based.
		if (boardColors != null) {
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {

					if (x == 0) {
						var newIndicator = Instantiate(IndicatorPrefabVertical);
						newIndicator.transform.SetParent(board.Indicators.transform);

						var newIndicatorTile = this.GameManager.GetTileAt(AllTiles, board, x + 1, y + 1);

						var rectTransform = newIndicator.GetComponent<RectTransform>();
						rectTransform.anchoredPosition = (newIndicatorTile.GetComponent<RectTransform>().anchoredPosition) + new Vector2(this._tileSize * -1, 0);
						
						rectTransform.sizeDelta = new Vector2(_tileSize, _tileSize);
						newIndicator.transform.localScale = Vector3.one;
						newIndicator.name = $"Indicator_V{y}";

						var indicator = newIndicator.GetComponent<Indicator>();
						indicator.IndicatorType = IndicatorType.VERTICAL;
						indicator.Column = x + 1;
						indicator.Row = y + 1;
						indicator.BoardNumber = board.BoardNumber;	
						
						indicator.IndicatorNumberCrossPrefab = IndicatorNumberCrossPrefab;
						indicator.CrossedNumberMaterial = CrossedNumberMaterial;
						indicator.DefaultNumberMaterial = DefaultNumberMaterial;
					}

					if (y == 0) {
						var newIndicator = Instantiate(IndicatorPrefabHorizontal);
						newIndicator.transform.SetParent(board.Indicators.transform);

						var newIndicatorTile = this.GameManager.GetTileAt(AllTiles, board, x + 1, y + 1);

						var rectTransform = newIndicator.GetComponent<RectTransform>();
						rectTransform.anchoredPosition = (newIndicatorTile.GetComponent<RectTransform>().anchoredPosition) + new Vector2(0, this._tileSize);
						rectTransform.sizeDelta = new Vector2(_tileSize, _tileSize);
						newIndicator.transform.localScale = Vector3.one;
						newIndicator.name = $"Indicator_H{x}";
						
						var indicator = newIndicator.GetComponent<Indicator>();
						indicator.IndicatorType = IndicatorType.HORIZONTAL;
						indicator.Column = x + 1;
						indicator.Row = y + 1;
						indicator.BoardNumber = board.BoardNumber;	
						
						
						indicator.IndicatorNumberCrossPrefab = IndicatorNumberCrossPrefab;
						indicator.CrossedNumberMaterial = CrossedNumberMaterial;
						indicator.DefaultNumberMaterial = DefaultNumberMaterial;
					}
				}
			}
		}
		
		#endregion

		// UpdateIndicators runs only after this board's tiles have had SetColor called, since it
		// groups tiles by their Colored flag.
		board.SetupPosition();

		if (boardColors != null) {
			UpdateIndicators(board, width, height);	
		}

	}

	/// <summary>
	/// For every column and row, finds the matching indicator and builds the runs of consecutive
	/// coloured tiles it shows. Tiles and indicators are gathered including inactive ones, and
	/// IndicatorSize only grows, ending at the largest group count of any column (x) or row (y).
	/// </summary>
	private void UpdateIndicators(Board board, int width, int height) {
        // Pega indicador horizontal e Vertical
        Indicator[] indicators = board.GetComponentsInChildren<Indicator>(true);
        board.MyIndicators = indicators;
        
        // Pega tiles
        Tile[] tiles = board.GetComponentsInChildren<Tile>(true);

        for (int i = 0; i < width; i++) {
            var currTiles = new List<Tile>();
            Indicator horizontalIndicator = null;

            // Pega indicador horizontal e as tiles com a mesmma coluna
            for (int j = 0; j < indicators.Length; j++) {
                Indicator indicator = indicators[j];
                if (indicator.Column == (i + 1) && indicator.IndicatorType == IndicatorType.HORIZONTAL) {                   
					horizontalIndicator = indicator;
                }
            }
            
            for (int j = 0; j < tiles.Length; j++) {
                Tile tile = tiles[j];
                if (tile.Column == (i + 1)) {
                    currTiles.Add(tile);
                }
            }
            
            // Ordena tiles
            var orderedTiles = currTiles.OrderBy(o => o.Row).ToList();
            var touch = false;
            var qtd = 0;
            var groups = new List<TileGroups>();
            var groupTiles = new List<Tile>();
            // Run-length scan in row order: a coloured tile starts or extends a run, and a run
            // closes at the next uncoloured tile or at the last tile. A column coloured as _ X X _
            // X yields groups of 2 and 1; a column with no coloured tile yields none.
            for (int j = 0; j < orderedTiles.Count; j++) {
                var orderedTile = orderedTiles[j];
                if (orderedTile.Colored) {
                    if (touch == false) {
                        touch = true;
                        qtd = 1;
                    } else {
                        qtd++;
                    }
                    groupTiles.Add(orderedTile);

                    if (j == orderedTiles.Count - 1) {
                        groups.Add(new TileGroups {
                            Total = qtd,
                            Tiles = new List<Tile>(groupTiles)
                        });
                        
                        if (groups.Count > board.IndicatorSize.x) {
                            board.IndicatorSize.x = groups.Count;
                        }
                        groupTiles.Clear();
                    }

                } else {
                    if (touch) {
                        touch = false;
                        groups.Add(new TileGroups {
                            Total = qtd,
                            Tiles = new List<Tile>(groupTiles)
                        });
                        
                        if (groups.Count > board.IndicatorSize.x) {
                            board.IndicatorSize.x = groups.Count;
                        }
                        groupTiles.Clear();
                    }
                }
            }
            // ReSharper disable once Unity.RedundantNullCheckOnLifetime
            if (horizontalIndicator) {
                horizontalIndicator.Groups = new List<TileGroups>(groups);
            }
        }

        // The same scan for rows, walking tiles in column order and updating IndicatorSize.y.
        for (int i = 0; i < height; i++) {
            var currTiles = new List<Tile>();
            Indicator verticalIndicator = null;
            
             // Pega indicador Vertical e as tiles com a mesmma linha
             for (int j = 0; j < indicators.Length; j++) {
                 Indicator indicator = indicators[j];
                 if (indicator.Row == (i + 1) && indicator.IndicatorType == IndicatorType.VERTICAL) {                   
                     verticalIndicator = indicator;
                 }
             }
            
            for (int j = 0; j < tiles.Length; j++) {
                Tile tile = tiles[j];
                if (tile.Row == (i + 1)) {
                    currTiles.Add(tile);
                }
            }
            
            // Ordena tiles
            var orderedTiles = currTiles.OrderBy(o => o.Column).ToList();
            var touch = false;
            var qtd = 0;
            var groups = new List<TileGroups>();
            var groupTiles = new List<Tile>();
            for (int j = 0; j < orderedTiles.Count; j++) {
                var orderedTile = orderedTiles[j];
                if (orderedTile.Colored) {
                    if (touch == false) {
                        touch = true;
                        qtd = 1;
                    } else {
                        qtd++;
                    }
                    groupTiles.Add(orderedTile);

                    if (j == orderedTiles.Count - 1) {
                        groups.Add(new TileGroups {
                            Total = qtd,
                            Tiles = new List<Tile>(groupTiles)
                        });
                        
                        if (groups.Count > board.IndicatorSize.y) {
                            board.IndicatorSize.y = groups.Count;
                        }
                        groupTiles.Clear();
                    }

                } else {
                    if (touch) {
                        touch = false;
                        groups.Add(new TileGroups {
                            Total = qtd,
                            Tiles = new List<Tile>(groupTiles)
                        });
                        
                        if (groups.Count > board.IndicatorSize.y) {
                            board.IndicatorSize.y = groups.Count;
                        }
                        groupTiles.Clear();
                    }
                }
            }
            // ReSharper disable once Unity.RedundantNullCheckOnLifetime
            if (verticalIndicator) {
                verticalIndicator.Groups = new List<TileGroups>(groups);
            }
        }
        
        // For each indicator whose Total is 0, every tile in its column (horizontal) or row
        // (vertical) is set uncoloured and to BLOCK.
        List<Indicator> deleteList = new List<Indicator>();
        for (int i = 0; i < indicators.Length; i++) {
            if (indicators[i].Total == 0) {
                deleteList.Add(indicators[i]);
            }
        }

        for (int i = 0; i < deleteList.Count; i++) {
            Indicator dd = deleteList[i];
            if (dd.IndicatorType == IndicatorType.HORIZONTAL) {
                for (int j = 0; j < tiles.Length; j++) {
                    if (tiles[j].Column == dd.Column) {
                        tiles[j].Colored = false;
                        tiles[j].State = TileState.BLOCK;
                    }
                }
            } else {
                for (int j = 0; j < tiles.Length; j++) {
                    if (tiles[j].Row == dd.Row) {
                        tiles[j].Colored = false;
                        tiles[j].State = TileState.BLOCK;
                    }
                }
            }
        }

		// Every indicator number takes this board's palette colour, found through OrderedColors by
		// the 1-based board number.
		var orderedIndex = OrderedColors[board.BoardNumber - 1];
		var color = BoardColors[orderedIndex];

		for (int i = 0; i < indicators.Length; i++) {
			Indicator indicator = indicators[i];
			indicator.SetNumberColor(color);
		}
	}

	public void ChangeTileSet() {
		for (int i = 0; i < AllTilesDiscovered.Count; i++) {
			AllTilesDiscovered[i].ChangeTileSet();
		}
	}
}
