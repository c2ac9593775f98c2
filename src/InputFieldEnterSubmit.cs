/*
 * Forwards an input field's end-of-edit text to the serializable EnterSubmit string event, but
 * only when Return or keypad Enter caused it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class InputFieldEnterSubmit : MonoBehaviour
{
    [Serializable]
    public class EnterSubmitEvent : UnityEvent<string>{}

    public EnterSubmitEvent EnterSubmit;

    public TMP_InputField TextInput;

    private void Awake()
    {
    }
    
    public void OnEndEdit(string txt)
    {
        // GetKeyDown is true only in the frame the key went down, so ending the edit by clicking
        // elsewhere does not submit.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            EnterSubmit.Invoke(txt);
        }
    }
}
