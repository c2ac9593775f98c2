/*
 * Fills one hint slot over time and reports back to its Hints owner, which banks a hint when the
 * slot fills and is called when a hint is spent.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.UI;

public class HintItem : MonoBehaviour {
    public float _fillAmount = 0;
    public int SecondsToFill;

    internal bool Active = false;

    internal Hints HintWrapper;

    void Awake() {
    }

    private float _timer = 0;

    public float FillAmount {
        get => _fillAmount;
        set {
            _fillAmount = value;            
            // Every write goes straight to the shared material's _Progress value, so the visible
            // fill always matches this number.
            FillMaterial.SetFloat("_Progress", _fillAmount);
        }
    }

    public void ActivateTimer() {
        this.Active = true;
        this.FillAmount = 0;
        this._timer = 0;
    }

    public void UseHint() {
        this.FillAmount = 0;
        this._timer = 0;
        this.HintWrapper.HintUsed();
    }

    void Update() {
        // Once the fill reaches 1, updates stop, so HintFilled fires once per cycle until UseHint
        // or ActivateTimer resets it to 0.
        if(Active == false || this.FillAmount >= 1)
            return;

        _timer += Time.deltaTime;
        // With SecondsToFill 10 and 2.5 seconds elapsed, the fill is 0.25.
        this.FillAmount = _timer / SecondsToFill;

        if(_timer >= SecondsToFill) {
            HintWrapper.HintFilled();
        }
    }

    public Material FillMaterial;
}
