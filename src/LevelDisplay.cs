/*
 * When a chapter is selected, writes "chapter - number" to this object's text label, taking the
 * number from the chapter manager's display value for the selected level.
 */
using TMPro;
using UnityEngine;

public class LevelDisplay : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (Toolbox.Instance.SelectedChapter > 0)
        {
            var m = Toolbox.Instance.ChapterManager.GetNextDisplayLevelOfCase(Toolbox.Instance.SelectedChapter, Toolbox.Instance.SelectedLevel);

            var label = GetComponent<TextMeshProUGUI>();
            label.text = Toolbox.Instance.SelectedChapter + " - " + m;
        }
    }
    
}
