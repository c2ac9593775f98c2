/*
 * On screens narrower than 1.4 width per height, moves and slightly shrinks the board panel once
 * at start.
 */
using UnityEngine;

public class AspectRatioAdjust : MonoBehaviour
{
    public Transform PanelBoards;
    public RectTransform SideBarUI;

    void Start()
    {
        if (Camera.main.aspect >= 1.4f)
            return;

        PanelBoards.localPosition = new Vector3(-20, -30, 0);
        PanelBoards.localScale = new Vector3(0.95f, 0.95f, 1);
    }
}
