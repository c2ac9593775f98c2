/*
 * Tag names for FindWithTag lookups, such as those Board uses to find the game manager and the
 * board container.
 */
using UnityEngine;

 public static class Tags {
     public static string BOARDWRAPPER = "BoardWrapper";
     public static string BOARD = "Board";
     public static string BOARDCONTAINER = "BoardContainer";
     public static string INDICATOR = "Indicator";
     public static string TILE = "Tile";
     public static string GAMEMANAGER = "GameManager";
     public static string WINDOWWRAPPER = "WindowWrapper";
     public static string BACKGROUND = "Background";
 }
