/*
 * Holds a board colour palette, twelve numbered tile sprite sets, and three numbered sprites each
 * for mistake, block and background tiles, as an asset made from the editor's create menu. Callers
 * pass a set number to a lookup method and get back the matching array or sprite. Each lookup
 * falls through to its last numbered field for any number it does not match. So an out-of-range
 * number, such as 0 or 99, gets the last set instead of an error.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/BoardColorsScriptableObject", order = 1)]
public class BoardColorsScriptableObject : ScriptableObject
{
    /// <summary>
    /// Colour palette for boards; none of the lookup methods here read it.
    /// </summary>
    public Color32[]                    BoardColors;
    public Sprite[]                     BoardTiles_1;
    public Sprite[]                     BoardTiles_2;
    public Sprite[]                     BoardTiles_3;
    public Sprite[]                     BoardTiles_4;
    public Sprite[]                     BoardTiles_5;
    public Sprite[]                     BoardTiles_6;
    public Sprite[]                     BoardTiles_7;
    public Sprite[]                     BoardTiles_8;
    public Sprite[]                     BoardTiles_9;
    public Sprite[]                     BoardTiles_10;
    public Sprite[]                     BoardTiles_11;
    public Sprite[]                     BoardTiles_12;

    public Sprite                       BoardTilesMistake_1;           
    public Sprite                       BoardTilesMistake_2;           
    public Sprite                       BoardTilesMistake_3;           
    public Sprite                       BoardTilesBlock_1;           
    public Sprite                       BoardTilesBlock_2;           
    public Sprite                       BoardTilesBlock_3;           
    public Sprite                       BoardTilesBackground_1;           
    public Sprite                       BoardTilesBackground_2;           
    public Sprite                       BoardTilesBackground_3;           

    /// <summary>
    /// Numbers 1 to 11 each return their own array, and every other value returns BoardTiles_12,
    /// including 0 and negatives. Example: setNumber 13 skips all eleven checks and returns
    /// BoardTiles_12.
    /// </summary>
    public Sprite[] GetSelecteTileSet(int setNumber)
    {
        if (setNumber == 1)
        {
            return BoardTiles_1;
        }
        if (setNumber == 2)
        {
            return BoardTiles_2;
        }
        else if (setNumber == 3)
        {
            return BoardTiles_3;
        }
        else if (setNumber == 4)
        {
            return BoardTiles_4;
        }
        else if (setNumber == 5)
        {
            return BoardTiles_5;
        }
        else if (setNumber == 6)
        {
            return BoardTiles_6;
        }
        else if (setNumber == 7)
        {
            return BoardTiles_7;
        }
        else if (setNumber == 8)
        {
            return BoardTiles_8;
        }
        else if (setNumber == 9)
        {
            return BoardTiles_9;
        }
        else if (setNumber == 10)
        {
            return BoardTiles_10;
        }
        else if (setNumber == 11)
        {
            return BoardTiles_11;
        }
        return BoardTiles_12;
    }

    /// <summary>
    /// Only 1 and 2 have their own sprite; any other number, such as 0 or 4, returns
    /// BoardTilesMistake_3.
    /// </summary>
    public Sprite GetSelecteTileSetMistake(int setNumber)
    {
        if (setNumber == 1)
        {
            return BoardTilesMistake_1;
        }
        if (setNumber == 2)
        {
            return BoardTilesMistake_2;
        }
        return BoardTilesMistake_3;
    }

    /// <summary>
    /// Same fall-through rule as the mistake lookup: any number other than 1 or 2 returns
    /// BoardTilesBlock_3.
    /// </summary>
    public Sprite GetSelecteTileSetBlocked(int setNumber)
    {
        if (setNumber == 1)
        {
            return BoardTilesBlock_1;
        }
        if (setNumber == 2)
        {
            return BoardTilesBlock_2;
        }
        return BoardTilesBlock_3;
    }

    /// <summary>
    /// Any number other than 1 or 2 returns BoardTilesBackground_3.
    /// </summary>
    public Sprite GetSelecteTileSetBackground(int setNumber)
    {
        if (setNumber == 1)
        {
            return BoardTilesBackground_1;
        }
        if (setNumber == 2)
        {
            return BoardTilesBackground_2;
        }
        return BoardTilesBackground_3;
    }
}
