/*
 * Plays a level's story cut-scene in a book. Awake restores the saved volumes, hides the skip
 * button and picks the page and voice clip from the selected level's position in the cut-scene
 * list. It then starts one of two coroutine paths. The normal path flips a page, plays the
 * voice-over, waits the level's configured delay and loads the board-loading scene, while a skip
 * button fades in after three seconds. The ending path uses page 10, hides the right hot spot and
 * flips once more after the delay, staying in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using DS.Helpers.Asyncronist;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelCutScene : MonoBehaviour
{
    public CanvasGroup SkipCanvasGroup;
    public BookPro Book;
    public AutoFlip BookFlip;
    public TextMeshProUGUI[] PageText;
    
    public AudioClip[] VoiceOver;
    
    private AudioClip _clip;
    private AudioSource _as;
    private int _level;

    private void Awake()
    {
        _as = GetComponent<AudioSource>();
        
        Toolbox.Instance.VolumeSFX = PlayerPrefs.GetFloat("SoundVolume", 1);
        Toolbox.Instance.VolumeMusic = PlayerPrefs.GetFloat("MusicVolume", 1);
        
        SkipCanvasGroup.alpha = 0;
        SkipCanvasGroup.interactable = false;
        SkipCanvasGroup.blocksRaycasts = false;

        _level = Toolbox.Instance.SelectedLevel;

        Debug.Log("LevelCutScene Awake ");
        Debug.Log("_level " + _level);

        var cutsceneNumber = 1;
        Book.CurrentPaper = 0;
        // The page index counts the listed levels before the selected one, so the third listed
        // level gives page 2 and cutsceneNumber 3; an unlisted level ends at the list length.
        foreach (var i in CutScenesConfig.LevelsWithCutScenes)
        {
            if (_level == i)
            {
                break;
            }

            cutsceneNumber++;
            Book.CurrentPaper++;
        }

        // The page index is also the voice-over index, so VoiceOver needs one clip per listed
        // level, plus index 10 for the ending.
        _clip = VoiceOver[Book.CurrentPaper];

        if (Toolbox.Instance.GameEnding)
        {
            Toolbox.Instance.GameEnding = false;
            Book.CurrentPaper = 10;
            _clip = VoiceOver[Book.CurrentPaper];
            var hostspot = GameObject.Find("RightHotSpot");
            if (hostspot)
            {
                hostspot.SetActive(false);
            }

            StartCoroutine("GameEndingAnimation");
        }
        else
        {
            StartCoroutine("FullAnimation");
            StartCoroutine("ShowSkipButton");
        }
    }
    
    IEnumerator FullAnimation()
    {
        yield return new WaitForSeconds(1f);

        Flip();
        
        yield return new WaitForSeconds(1f);
        _as.clip = _clip;
        _as.volume = Toolbox.Instance.VolumeSFX;
        _as.Play();

        var cutsceneDelay = 0f;
        // A level missing from CutSceneDelays keeps a delay of 0, so the scene moves on right
        // after the clip starts.
        CutScenesConfig.CutSceneDelays.TryGetValue(_level, out cutsceneDelay);
        yield return new WaitForSeconds(cutsceneDelay);
        
        NextScene();
    }

    IEnumerator GameEndingAnimation()
    {
        yield return new WaitForSeconds(1f);
        
        Flip();
        
        yield return new WaitForSeconds(1f);
        
        _as.clip = _clip;
        _as.volume = Toolbox.Instance.VolumeSFX;
        _as.Play();

        var cutsceneDelay = 0f;
        CutScenesConfig.CutSceneDelays.TryGetValue(_level, out cutsceneDelay);
        yield return new WaitForSeconds(cutsceneDelay);

        Flip();
    }

    IEnumerator ShowSkipButton()
    {
        yield return new WaitForSeconds(3);
        SkipCanvasGroup.DOFade(1, .4f).OnComplete(() =>
        {
            SkipCanvasGroup.interactable = true;
            SkipCanvasGroup.blocksRaycasts = true;
        });
    }

    void Flip()
    {
        MasterAudio.PlaySound("book_intro");
        BookFlip.FlipRightPage();
    }

    public void SkipClickAction()
    {
        // Disabling the button stops a second click while the voice fades out over 0.2 s.
        SkipCanvasGroup.GetComponentInChildren<Button>().interactable = false;
        _as.DOFade(0, .2f);
        NextScene();
    }

    public void NextScene()
    {
        SceneFader.instance.LoadLevel(Scenes.BoardLoading);
    }
}
