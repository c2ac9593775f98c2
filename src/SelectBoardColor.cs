/*
 * Board picker button. On a left click it tells GameManager which board is selected, unless that
 * board is completed. SetSelected shows or hides a highlight object taken from the second child.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectBoardColor : MonoBehaviour, IPointerClickHandler
{  
    internal int                                ButtonBoardNumber;
    internal bool                               BoardCompleted;
    public GameObject                           BoardSelected;
    private GameManager                         _gm;

    private void Start()
    {
        _gm                                     = FindObjectOfType<GameManager>();
        // Overwrites any inspector value with the second child, so this object needs at least two
        // children.
        BoardSelected                           = transform.GetChild(1).gameObject;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            if (BoardCompleted)
            {
                return;
            }
            // Only records the number; this class does not call SetSelected itself.
            _gm.BoardSelected                   = ButtonBoardNumber; 
        }
    }

    public void SetSelected(bool val)
    {
        BoardSelected.SetActive(val);
    }
}
