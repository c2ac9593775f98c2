using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: Instance finds the existing T, or makes a GameObject with one that is
/// kept across scene loads.
/// </summary>
public class CSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<T>();
            }
            if (!_instance)
            {
                GameObject singleton = new GameObject(typeof(T).Name);
                _instance = singleton.AddComponent<T>();
                DontDestroyOnLoad(singleton);
            }
            return _instance;
        }
    }
}
