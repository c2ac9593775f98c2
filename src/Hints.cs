/*
 * Counts the hints the player has banked and lets the Button be used only while at least one is
 * available.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.UI;

public class Hints : MonoBehaviour {
    public HintMode HintMode;

    public HintItem Item;
    public Button Button;
    public Transform SparkStartingPoint;

    private int _amount = 0;

    private GameManager _gm;

    public int Amount {
        get => _amount;
        set {
            _amount = value;
            // Each change to the count, whether from filling or using a hint, updates the button's
            // state.
            Button.interactable = _amount > 0;
        }
    }

    void Start() {
        // The item calls back into this object, so this link is made in Start.
        this.Item.HintWrapper = this;
        this.Amount = 0;
        this.Item.FillAmount = Amount;
        this._gm = FindObjectOfType<GameManager>();
    }


    public void Setup(HintMode mode) {
        this.HintMode = mode;
    }

    public void GameStarted() {
        // In TILL_GENERATED mode hints fill over time; in any other mode the timer stays off and
        // hints come only from TileDiscovered.
        if (HintMode == HintMode.TILL_GENERATED) {
            this.Item.ActivateTimer();
        } else {
            this.Item.Active = false;
        }
    }

    public void TileDiscovered() {
        // Each discovered tile adds a fifth, so five discoveries bank one hint and empty the fill.
        this.Item.FillAmount += .2f;
        if (this.Item.FillAmount >= 1) {
            this.Item.FillAmount = 0;
            this.HintFilled();
        }
    }

    public void HintUsed() {        
        // The count drops before the manager applies the hint, and star updates run after the
        // Toolbox flag is set.
        Amount--;                        
        _gm.Hint();
        Toolbox.Instance.HintUsed = true;
        _gm.UpdateStars();
    }

    public void HintFilled() {
        this.Amount++;
    }
}
