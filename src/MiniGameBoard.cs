/*
 * Holds a board number that the inspector limits to 1 through 12.
 */
using UnityEngine;

public class MiniGameBoard : MonoBehaviour
{
    [Range(1, 12)]
    public int Board = 1;
}
