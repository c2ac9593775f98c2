/*
 * Swaps the mouse cursor between CursorTexture and the default one (null), with the hotspot at the
 * top-left.
 */
using UnityEngine;

public class CustomCursor : MonoBehaviour {

    public Texture2D CursorTexture;

    public void SetCursor(bool custom)
    {
        Cursor.SetCursor(custom ? CursorTexture : null, Vector3.zero, CursorMode.Auto);
    }
}
