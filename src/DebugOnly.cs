using UnityEngine;

/// <summary>
/// Keeps its object only in debug mode (a "debug" file in StreamingAssets).
/// </summary>
public class DebugOnly : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(GameManager.IsDebug());
    }
}
