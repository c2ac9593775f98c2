using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tool token shown on a tile; spawned from the in-game pool.
/// </summary>
public class Token : MonoBehaviour
{
    public void Setup(Vector2 size, Sprite sprite)
    {
        GetComponent<RectTransform>().sizeDelta = size;
        GetComponent<Image>().sprite = sprite;
    }
}
