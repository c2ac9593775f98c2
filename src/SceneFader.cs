/*
 * Provides a persistent full-screen black overlay that fades out after each scene load and fades
 * in before a new scene loads. The instance property finds an existing fader, or builds an overlay
 * canvas sorted at 1000 and adds the fader to it. Awake creates the background image child.
 * LoadLevel waits the delay, fades to black in real time and then loads the scene. _anim blocks
 * overlapping loads until the sceneLoaded handler's fade-out completes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SceneFader : MonoBehaviour
{
	static bool _applicationIsQuitting = false;
    private static SceneFader _instance;
    public static SceneFader instance
    {
        get
        {
	        // Once OnApplicationQuit has run, the getter returns null instead of building a new
	        // fader during shutdown.
	        if (!_instance && !_applicationIsQuitting)
	        {
		        _instance = FindObjectOfType(typeof(SceneFader)) as SceneFader;
		        if (!_instance)
		        {
			        var go = new GameObject("SceneFader");
			        go.AddComponent<RectTransform>();
			        go.AddComponent<CanvasRenderer>();
			        
			        var c = go.AddComponent<Canvas>();

			        c.renderMode = RenderMode.ScreenSpaceOverlay;
			        c.pixelPerfect = true;
			        c.sortingOrder = 1000;

			        _instance = go.AddComponent<SceneFader>();
			        DontDestroyOnLoad(go);
		        }
	        }

	        return _instance;
        }
    }

    void OnApplicationQuit() {
	    _applicationIsQuitting = true;
	    _instance = null;
	    Destroy(gameObject);
    }
    
	private float _FadeDuration = 1f;
	private RectTransform _background = null;
	private Image _backgroundImage;

	private RectTransform Background
	{
		get
		{
			if (_background == null)
			{
				var go = new GameObject();
				go.name = "Background";

				var r = go.AddComponent<RectTransform>();
				
				r.SetParent(transform);

				r.sizeDelta = new Vector2(Screen.width, Screen.height);
				r.localPosition = Vector3.zero;
				
				var image = go.AddComponent<Image>();
				image.color = new Color(0, 0, 0, 0);

				_background = r;
				_backgroundImage = image;
			}

			// Resized to the screen in pixels on every access, not only when the background is
			// created.
			_background.sizeDelta = new Vector2(Screen.width, Screen.height);
			
			return _background;
		}
		set => _background = value;
	}

	void Awake()
	{
		// Reading the property creates the background here, so later code can use _background and
		// _backgroundImage directly.
		var b = Background;
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable()
	{
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	private float _FadeDelay = 0;
	
	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		_background.sizeDelta = new Vector2(Screen.width, Screen.height);
		_background.localPosition = Vector3.zero;
		
		var duration = _FadeDuration;

		// On the Reset and PreReset scenes the overlay is left as it is and _anim is not cleared,
		// so a normal LoadLevel does nothing until CancelAndReset.
		if (SceneManager.GetActiveScene().name != Scenes.Reset)
		{
			if (SceneManager.GetActiveScene().name != Scenes.PreReset)
			{
				if (SceneManager.GetActiveScene().name == Scenes.MainScreen)
				{
					duration = 2;
				}
				
				_backgroundImage.DOFade(0, duration).SetUpdate(true).OnComplete(() => { _anim = false; });
			}
		}

		// Delay and duration go back to 0 and 1 s after every load.
		_FadeDelay = 0f;
		_FadeDuration = 1f;
	}

	public void CancelAndReset()
	{
		// This cancels a pending load coroutine, but a fade tween that is already running
		// continues.
		StopAllCoroutines();
		_anim = false;
	}

	private bool _anim = false;
	IEnumerator loadLevelEnumerator(string levelToLoad)
	{
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(_FadeDelay));
		
		_anim = true;
		// SetUpdate(true) and the real-time waits let the fade run even when Time.timeScale is 0.
		_backgroundImage.DOFade(1f, _FadeDuration).SetUpdate(true);
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(_FadeDuration));
		SceneManager.LoadScene(levelToLoad);
	}

	public void LoadLevel(string levelToLoad, bool fastLoad = false)
	{
		_background.sizeDelta = new Vector2(Screen.width, Screen.height);
		_background.localPosition = Vector3.zero;
		
		if (fastLoad)
		{
			// fastLoad skips the delay, the fade and the _anim check.
			SceneManager.LoadScene(levelToLoad);
		}
		else if (!_anim)
		{
			StartCoroutine(loadLevelEnumerator(levelToLoad));
		}
	}
	
	public void FadeTo(float alpha, float duration = 0f)
	{
		_background.sizeDelta = new Vector2(Screen.width, Screen.height);
		_background.localPosition = Vector3.zero;
		
		if (duration > 0f)
		{
			_backgroundImage.DOFade(alpha, duration).SetUpdate(true);
		}
		else
		{
			// Without a duration the overlay snaps: alpha 1 or more gives opaque black and
			// anything lower gives fully clear, so 0.5 gives clear.
			_backgroundImage.color = alpha >= 1f ? Color.black : new Color(0, 0, 0, 0);
		}
	}
}
