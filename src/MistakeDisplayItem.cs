/*
 * Plays a mistake marker's animation. Risk steps the image through the first seven sprites of the
 * parent MistakeDisplay's MistakeSpritesAnim, one every 0.03 s, and stops on the seventh. The
 * sprite list needs at least seven entries.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MistakeDisplayItem : MonoBehaviour
{
    private MistakeDisplay _md = null;
    private Image _img = null;
    
    // Start is called before the first frame update
    void Start()
    {
        _md = GetComponentInParent<MistakeDisplay>();
        _img = GetComponent<Image>();
    }

    public void Risk()
    {
        StartCoroutine("RiskAnimation");
    }

    private IEnumerator RiskAnimation()
    {
        var waitTime = 0.03f;
        // One wait object is cached and reused for every frame.
        var waiter = new WaitForSeconds(waitTime);
        
        for (int i = 0; i < 7; i++)
        {
            _img.sprite = _md.MistakeSpritesAnim[i];
            yield return waiter;
        }
    }
}
