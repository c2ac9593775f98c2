/*
 * Holds one footprint's level data, which CaseDetails.SetCase fills and LevelRecordBestTime reads;
 * Reset zeroes every field.
 */
using UnityEngine;

public class FootprintLevel : MonoBehaviour {

    public int CaseNumber;
    public int GlobalLevel;
    public int DisplayLevel;
    public bool Completed;
    public bool Reopen;

    public void Reset() {
        CaseNumber = 0;
        GlobalLevel = 0;
        DisplayLevel = 0;
        Completed = false;
        Reopen = false;
    }
}
