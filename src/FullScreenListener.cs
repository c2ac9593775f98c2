/*
 * Keeps a shared full-screen flag in Toolbox and the real screen mode in step, and saves the
 * choice. Awake seeds both Toolbox flags from the screen. It then destroys this object if another
 * listener exists; otherwise it keeps the object across scenes and records the native resolution.
 * Each frame, a request made through FullScreen is applied first. Failing that, a mode changed
 * outside the game is copied into both flags. Either path saves to PlayerPrefs, resizes the screen
 * and sends FullScreenChanged.
 */
using UnityEngine;

public class FullScreenListener : MonoBehaviour {
    private bool _active;
    private Vector2 _nativeResolution;

    private void Init() {
        if (FindObjectsOfType(typeof(FullScreenListener)).Length > 1) {
            Destroy(gameObject);
            Debug.LogWarning ("More than one FullScreenListener prefab exists in this Scene. Destroying the newer one called '" + GetInstanceID () + "'. You may wish to set up a Bootstrapper Scene so this does not occur.");
        } else {
            DontDestroyOnLoad(gameObject);
            // Screen.resolutions is sorted with lower resolutions first, so the last entry is the
            // largest.
            Resolution resolution = Screen.resolutions[Screen.resolutions.Length-1];
            _nativeResolution.x = resolution.width;
            _nativeResolution.y = resolution.height;
        }
    }

    private void Awake() {
        // This runs even on a duplicate that Init then destroys, and it rewrites both flags from
        // the current mode.
        Toolbox.Instance.CurrentFullScreen = Screen.fullScreen;
        Toolbox.Instance.FullScreen = Screen.fullScreen;
        this.Init ();
    }

    private void Start() {
        this._active = true; 
    }

    private void Update() {
        if (!_active) {
            return;
        }

        // FullScreen differs from CurrentFullScreen only after something sets FullScreen. The
        // return leaves the screen comparison for the next frame.
        if ( Toolbox.Instance.FullScreen != Toolbox.Instance.CurrentFullScreen ) {
            Toolbox.Instance.CurrentFullScreen = Toolbox.Instance.FullScreen;
            this.UpdateFullScreen();
            return;
        }
        if ( Toolbox.Instance.FullScreen != Screen.fullScreen || Toolbox.Instance.CurrentFullScreen != Screen.fullScreen ) {
            Toolbox.Instance.CurrentFullScreen = Toolbox.Instance.FullScreen = Screen.fullScreen;
            this.UpdateFullScreen();
        }
    }

    private void UpdateFullScreen() {
        PlayerPrefs.SetInt("Fullscreen", ( Toolbox.Instance.FullScreen ) ? 1 : 0 );
        PlayerPrefs.Save();
        if( Toolbox.Instance.FullScreen ) {
            Screen.SetResolution( (int) _nativeResolution.x, (int) _nativeResolution.y, true );
        } else {
            // Windowed mode always uses 1024 by 768.
            Screen.SetResolution( 1024, 768, false );
        }

        // SendMessage reaches only components on this game object, and by default it logs an error
        // when none of them receives the message.
        gameObject.SendMessage("FullScreenChanged", Toolbox.Instance.FullScreen );
    }
}
