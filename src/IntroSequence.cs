/*
 * Plays the intro cutscene before the board-loading scene. Start hides both canvases, reads the
 * cutscene number from Toolbox and calls Setup, which loads that cutscene's localized text. If the
 * text has more than one "<page>" segment, a coroutine runs a timed sequence: video, book sound,
 * story fade-in with voice-over, skip button, page turn, then the next scene. Otherwise the next
 * scene loads after _delay seconds. The skip button, the coroutine and the delayed call all end in
 * NextScene.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

public class IntroSequence : MonoBehaviour
{
    public CanvasGroup CanvasStory;

    public CanvasGroup CanvasSkip;

    public TextMeshProUGUI StoryText;

    public VideoPlayer Video;

    public AudioClip VoiceOver;

    private AudioSource _as;

    private int _numPages;
    private int _curPage;

    private int _cutScene;
    private float _delay;

    private void Start()
    {
        CanvasStory.interactable = false;
        CanvasStory.alpha = 0;
        CanvasSkip.interactable = false;
        CanvasSkip.alpha = 0;

        _as = GetComponent<AudioSource>();

        _cutScene = Toolbox.Instance.CutsceneNumber;
        _delay = 5f;

        Setup();
    }

    public void Setup()
    {
        // The term key is "Interface/Cutscene" plus the number, so cutscene 2 reads
        // "Interface/Cutscene2".
        var cutscene = LocalizationManager.GetTermTranslation( "Interface/Cutscene" + _cutScene );
        // The split only counts pages. The whole string, markers included, goes to StoryText, and
        // TextMeshPro paginates it at each <page> tag.
        string[] pages = cutscene.Split(new string[] { "<page>" }, System.StringSplitOptions.None);

        StoryText.text = cutscene;
        _numPages = pages.Length;
        _curPage = 0;

        
        Debug.Log("_cutScene " + _cutScene);
        
        if (_numPages > 1 )
        {
            StartCoroutine("AutoTextPageChange");
        } else
        {
            Debug.Log("_delay " + _delay);
            Invoke("NextScene", _delay);
        }
    }

    private System.Collections.IEnumerator AutoTextPageChange()
    {
        Video.gameObject.SetActive(true);
        Video.Play();
        // Timeline from the start: the story fades in at 5 s, skip appears at 8 s, the page turns
        // at 12 s and the scene changes at 19 s.
        yield return new WaitForSeconds(5);
        MasterAudio.PlaySound("book_intro");

        CanvasStory.interactable = true;
        CanvasStory.DOFade(1, 0.4f);
        _as.PlayOneShot(VoiceOver, Toolbox.Instance.VolumeSFX);
        yield return new WaitForSeconds(3);
        CanvasSkip.interactable = true;
        CanvasSkip.DOFade(1, 0.4f);

        yield return new WaitForSeconds(4);
        StoryText.pageToDisplay = StoryText.pageToDisplay + 1;
        yield return new WaitForSeconds(7);

        NextScene();

    }

    public void SkipClickAction()
    {
        // Fades the voice-over volume to zero over 0.2 s. The button is then disabled so a second
        // click cannot request the load again.
        _as.DOFade(0, 0.2f);
        CanvasSkip.GetComponentInChildren<UnityEngine.UI.Button>().interactable = false;
        NextScene();
    }

    public void NextScene()
    {
        SceneFader.instance.LoadLevel(Scenes.BoardLoading);
    }
}
