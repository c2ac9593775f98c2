/*
 * Moves on to NextScene once it starts. From the board loading scene it loads asynchronously with
 * activation held back, and Update releases activation after at least one second has passed. From
 * any other scene it waits SecondsDelay and then loads synchronously. When the in-game scene
 * arrives, it removes the AudioListener from an object named CameraLoading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class SceneManagerBypass : MonoBehaviour
{

    public string               NextScene;
    public LoadSceneMode        Mode;
    public float                SecondsDelay;
    public bool                 KeepThisOnLoad;
    private bool                isLoading;
    /// <summary>
    /// Shortest time, in seconds, the loading scene stays up before the new scene may activate.
    /// </summary>
    private const float         MIN_TIME_TO_SHOW    = 1f;
    private AsyncOperation      currentLoadingOperation;

    private float               timeElapsed;

    private void Awake()
    {
        if (KeepThisOnLoad)
        {
            // Keeps this object alive across the load, so OnSceneLoaded can still run when the
            // in-game scene arrives.
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start()
    {
        SceneManager.sceneLoaded    += OnSceneLoaded;
        StartCoroutine("Load");
    }

    private void OnDisable()
    {
        // Unsubscribing stops the static sceneLoaded event from calling into a disabled or
        // destroyed object.
        SceneManager.sceneLoaded    -= OnSceneLoaded;
    }

    private void Update()
    {
        if (isLoading)
        {
            if (!currentLoadingOperation.isDone)
            {
                // With activation held back the operation does not finish, so this keeps counting
                // until the one-second threshold allows activation. Example: a load that is ready
                // after 0.3 s still activates only once timeElapsed reaches 1 s.
                timeElapsed                     += Time.deltaTime;
                if (timeElapsed >= MIN_TIME_TO_SHOW)
                {
                    //Si el tiempo necesitado para cargar es mas rapido que el tiempo minnimo visible, debemos esperar ese tiempo.
                    currentLoadingOperation.allowSceneActivation    = true;
                }
            }
        }
    }

    IEnumerator Load()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.BoardLoading)
        {
            currentLoadingOperation                 = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(NextScene);
            isLoading                               = true;
            // Set in the same frame the load starts, so the new scene cannot activate before
            // Update allows it.
            currentLoadingOperation.allowSceneActivation = false;
        }
        else
        {
            yield return new WaitForSeconds(SecondsDelay);
            UnityEngine.SceneManagement.SceneManager.LoadScene(NextScene);
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == Scenes.InGame)
        {
            GameObject cLoadingCamera   = GameObject.Find("CameraLoading");
            if (cLoadingCamera)
            {
                Destroy(cLoadingCamera.GetComponent<AudioListener>());
            }
        }
    }

}
