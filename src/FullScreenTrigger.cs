/*
 * On FullScreenChanged, refreshes the options window's full-screen toggle if one is in the scene.
 */
using UnityEngine;

public class FullScreenTrigger : MonoBehaviour
{
    void FullScreenChanged(bool fullScreen) {
        MicroUIWindowOptionsAction options = FindObjectOfType<MicroUIWindowOptionsAction>();
        if (options) {
            options.UpdateFullScreenToggle();
        }
    }
}
