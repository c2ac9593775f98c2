/*
 * Once at start, fits a button label inside its parent and tints the text by the name of the
 * parent image's sprite.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ButtonVisualAdjustments : MonoBehaviour
{
	void Start ()
	{
        TextMeshProUGUI tm = GetComponent<TextMeshProUGUI>();
        RectTransform rt = GetComponent<RectTransform>();

        if (rt)
        {
            rt.anchoredPosition = Vector2.zero;
            // With stretched anchors, these negative values make the label 10 units narrower and
            // 24 units shorter than its parent.
            rt.sizeDelta = new Vector2(-10f, -24f);
        }

        // Green is the default. The sprite name is lowercased before matching, and "red" is
        // checked before "yellow", so "Btn_Red" gives Red.
        tm.color = Green;
        Image img = transform.parent.GetComponent<Image>();
        if (img)
        {
            string s = img.sprite.name.ToLower();
            if (s.Contains("red"))
                tm.color = Red;
            else if (s.Contains("yellow"))
                tm.color = Yellow;
        }
    }

    private static readonly Color32 Green = new Color32(25, 87, 12, 255);
    private static readonly Color32 Red = new Color32(87, 23, 12, 255);
    private static readonly Color32 Yellow = new Color32(87, 81, 12, 255);
}
