/*
 * Main screen actions. Play clears the selected chapter, cancels any running fade and loads
 * SelectCase. Exit fades the screen fully over 1.5 seconds and quits once that wait ends.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class MainScreenButton : MonoBehaviour {

    public void PlayAction() {
        // With 0, ChapterManager opens no chapter on load and the header shows the select prompt.
        Toolbox.Instance.SelectedChapter = 0;
        SceneFader.instance.CancelAndReset();
        SceneFader.instance.LoadLevel(Scenes.SelectCase, false);
    }

    public void ExitGameAction() {
        StartCoroutine("CoExitAction");
    }

    IEnumerator CoExitAction() {
        SceneFader.instance.FadeTo(1f, 1.5f);
        yield return new WaitForSeconds(1.5f);
        Application.Quit();
    }
}
