/*
 * Keeps its object alive across scene loads for 8.1 seconds, then destroys it, and sets its
 * AudioSource volume to the music volume every frame.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class ExtraSound : MonoBehaviour {

    AudioSource _a;

    void Awake()
    {
        _a = GetComponent<AudioSource>();
        DontDestroyOnLoad(this.gameObject);
        Invoke("DestroyMe", 8.1f);
    }

    void DestroyMe()
    {
        Destroy(this.gameObject);
    }

    void Update()
    {
        _a.volume = Toolbox.Instance.VolumeMusic;
    }
}
