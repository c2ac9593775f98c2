/*
 * Sets the orthographic size to half the screen height over 100, so a 1080 px tall screen gives
 * 5.4.
 */
using UnityEngine;

public class PixelPerfect : MonoBehaviour
{
    public void Awake()
    {
        GetComponent<Camera>().orthographicSize = Screen.height / 100f / 2f;
    }
}
