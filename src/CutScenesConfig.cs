/*
 * Lists the levels that have cut scenes and gives a delay in seconds per level. The delay table
 * also has an entry for level 120, which the list lacks.
 */
using System.Collections.Generic;

public static class CutScenesConfig{
    public static int[] LevelsWithCutScenes = {
        11, 21, 31, 41, 51, 61, 81, 91, 101, 111
    };

    public static IDictionary<int, float> CutSceneDelays = new Dictionary<int, float>{
            {11, 9f},
            {21, 11f},
            {31, 19f},
            {41, 16f},
            {51, 13f},
            {61, 12f},
            {81, 11f},
            {91, 11f},
            {101, 10f},
            {111, 12f},
            {120,  8f}
    };
}
