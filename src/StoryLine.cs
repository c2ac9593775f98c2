/*
 * Drives cutscene text. After a short delay it splits a localised cutscene term on <page> markers
 * to count pages. NextStoryPage then advances the TextMeshPro page shown and loads NextSceneName
 * through the scene fader once the page number passes that count. A single-page text instead loads
 * the next scene by itself after Delay seconds.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class StoryLine : MonoBehaviour
{
    [SerializeField]                    public TextMeshProUGUI StoryText;
    [SerializeField]                    public string NextSceneName;
    [SerializeField]                    public int CutScene;
    [SerializeField]                    public float Delay;
    private int                         _numPages;
    private int                         _curPage;

    private void Start()
    {
        // Setup is invoked by name after 0.05 s, so renaming it breaks this string.
        Invoke("Setup", 0.05f);
    }

    public void Setup()
    {
        // Only the page count is kept from the split. Example: "A<page>B<page>C" gives three
        // pages.
        string[] fullText               = I2.Loc.LocalizationManager.GetTermTranslation("Interface/Cutscene01").Split(new[] { "<page>" }, System.StringSplitOptions.None);
        _numPages                       = fullText.Length;
        _curPage                        = 0;
        if (_numPages > 1)
        {
            StartCoroutine("AutoTextPageChange");
        }
        else
        {
            Invoke("LoadNextScene", Delay);
        }
    }

    System.Collections.IEnumerator AutoTextPageChange()
    {
        yield return null;
    }

    public void NextStoryPage()
    {
        StoryText.pageToDisplay++;
        // If pageToDisplay starts at 1, then with 3 pages the third call raises it to 4 and loads
        // the next scene.
        if (StoryText.pageToDisplay > _numPages) LoadNextScene();
    }

    private void LoadNextScene()
    {
        SceneFader.instance.LoadLevel(NextSceneName,false);
    }
}
