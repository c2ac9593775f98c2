/*
 * Full-screen UI overlay panel. Awake sizes its RectTransform to the screen. Action shows or hides
 * the panel, moves it to the top or bottom of its siblings, and resizes an optional BoxCollider2D
 * to match.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MicroUI
{
public class MicroUIBlockPanel : MonoBehaviour 
{
    Image _backgroundImage;
    RectTransform _rect;
    BoxCollider2D _collider;
    void Awake()
    {
        _backgroundImage = GetComponent<Image>();
        _rect = GetComponent<RectTransform>();
        _collider = GetComponent<BoxCollider2D>();
        _rect.sizeDelta = new Vector2(Screen.width, Screen.height);
    }

    public void SetInitialColor(Color color)
    {
        _backgroundImage.color = color;
    }

    public void Action(bool status, Color color)
    {
        gameObject.SetActive(status);
        if (status == true)
        {
            // The last sibling is drawn above the others in a Canvas, so the shown panel covers
            // them; its collider takes the screen-sized rect.
            transform.SetAsLastSibling();
            if(_collider)
            {
                _collider.size = _rect.sizeDelta;
            }
        }
        else{
            transform.SetAsFirstSibling();
            if(_collider)
            {
                _collider.size = new Vector2(0,0);
            }
        }
    }
}
}
