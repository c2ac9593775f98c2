/*
 * Runs the options window as a single instance that survives scene loads, loading volume,
 * fullscreen and cursor settings into its controls and writing changes back. Awake keeps the first
 * instance and destroys any later copy. After each scene load, component references are fetched
 * again, because VolumeListener is looked up in the scene. Start and each window opening refresh
 * the controls from Toolbox and PlayerPrefs. Volume changes take effect at once, while the cursor
 * choice is stored only when Apply runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MicroUI;

public class MicroUIWindowOptionsAction : MonoBehaviour
{
    public Scrollbar MusicVolumeScrollbar;
    public Scrollbar SoundVolumeScrollbar;
    public Toggle FullscreenToogle;
    public Toggle CustomCursorToogle;

    internal CustomCursor CustomCursor;
    internal VolumeListener VolumeListener;
    private MicroUIWindow _uiWindow;

    private static MicroUIWindowOptionsAction _mInstance;
    public static MicroUIWindowOptionsAction Instance { get { return _mInstance; } }
    void Awake()
    {
        if (Instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        _mInstance = this;
        // Keeps this instance across scene loads, which is why LoadComponents also runs on each
        // sceneLoaded event.
        DontDestroyOnLoad(gameObject);
        LoadComponents();
    }
    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        LoadComponents();
    }

    void Start ()
    {
        LoadValues();
	}
    
    private void LoadComponents()
    {
        CustomCursor = GetComponent<CustomCursor>();
        VolumeListener = FindObjectOfType<VolumeListener>();
        _uiWindow = GetComponent<MicroUIWindow>();
    }

    void LoadValues()
    {
        MusicVolumeScrollbar.value = Toolbox.Instance.VolumeMusic;
        SoundVolumeScrollbar.value = Toolbox.Instance.VolumeSFX;
        // Both flags default to on (1) when no preference has been stored yet.
        FullscreenToogle.isOn = PlayerPrefs.GetInt("Fullscreen", 1) == 1;
        CustomCursorToogle.isOn = PlayerPrefs.GetInt("CustomCursor", 1) == 1;
        // Applies the stored cursor choice right away; the toggle is read back after it has been
        // set.
        CustomCursor.SetCursor(CustomCursorToogle.isOn);
    }

    private void WindowAction(bool status)
    {
        if (status)
            LoadValues();
    }

    public void SetFullScreen(bool fullScreen)
    {
        Toolbox.Instance.FullScreen = fullScreen;
    }

    public void UpdateFullScreenToggle()
    {
        LoadValues();
    }

    public void VolumeChanged()
    {
        // Ignores scrollbar callbacks while the window is closed or missing, so values set while
        // it is closed are not written back.
        if (!_uiWindow || !_uiWindow.Opened)
            return;

        Toolbox.Instance.VolumeSFX = SoundVolumeScrollbar.value;
        Toolbox.Instance.VolumeMusic = MusicVolumeScrollbar.value;
        // Volumes are stored as floats under these keys and flushed only by a later
        // PlayerPrefs.Save, such as the one in Apply.
        PlayerPrefs.SetFloat("SoundVolume", SoundVolumeScrollbar.value);
        PlayerPrefs.SetFloat("MusicVolume", MusicVolumeScrollbar.value);
        VolumeListener.VolumeChanged();
    }

    public void Apply()
    {
        // Stores the cursor choice as 1 or 0 and writes it to disk before applying it.
        PlayerPrefs.SetInt("CustomCursor", CustomCursorToogle.isOn ? 1 : 0);
        PlayerPrefs.Save();
        CustomCursor.SetCursor(CustomCursorToogle.isOn);
    }
}
