/*
 * Types a Text component's content out one character at a time. Start caches the text set on the
 * component and blanks it, SetStart picks the given or cached text, and the Animate coroutine
 * plays one typewriter sound and then appends a character per step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class TextTypeWritter : MonoBehaviour {

    private float _interval;
    private string _fulltext;
    private int _index;
    
    private Text _textComponent;

    private string _myText;
    private void Start()
    {
        _textComponent = GetComponent<Text>();
        if (_textComponent.text != "")
        {
            _myText = _textComponent.text;
            _textComponent.text = "";
        }
    }

    public void SetStart(string text = "")
    {
        if (String.IsNullOrEmpty(text))
        {
            text = _myText;
        }
        _textComponent.text = "";
        _index = 0;
        _fulltext = text;
        // Spreads the whole text over about two seconds, so 40 characters give 0.05 s per
        // character.
        _interval = 2f / _fulltext.Length;
        // A second call while typing is running stops the first one, which shares _index.
        StopCoroutine("Animate");
        StartCoroutine("Animate");
    }

    IEnumerator Animate()
    {
        MasterAudio.PlaySound("typewriter");
        
        string animText = "";

        while (_index < _fulltext.Length)
        {
            animText += _fulltext[_index].ToString();
            _textComponent.text = animText;
            _index++;
            yield return new WaitForSeconds(_interval);
        }
    }
}
