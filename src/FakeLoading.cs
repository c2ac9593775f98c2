using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the Image from 0 to 1 over `seconds`, whatever real loading is happening. With seconds set
/// to 0 the division gives infinity or NaN before the clamp.
/// </summary>
public class FakeLoading : MonoBehaviour
{
    public float seconds = 1f;
    private Image _img;
    private bool loaded = false;
    private float current;
    // Start is called before the first frame update
    void Start()
    {
        _img = GetComponent<Image>();
        // Update does nothing until the Image has been fetched.
        loaded = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!loaded) {
            return;
        }

        current += Time.deltaTime;
        float f = current / seconds;
        f = Mathf.Clamp01(f);
        _img.fillAmount = f;
    }
}
