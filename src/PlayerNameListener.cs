/*
 * Shows the active profile's name in a text label and fades its canvas in, or hides the canvas
 * when no profile is active. It also offers a static helper that capitalises the first letter of a
 * string and lowercases the rest.
 */
using DG.Tweening;
using I2.Loc;
using MicroUI;
using TMPro;
using UnityEngine;

public class PlayerNameListener : MonoBehaviour
{
    [SerializeField]
    public CanvasGroup                      MyCanvas;
    [SerializeField]                        
    public TextMeshProUGUI                  PlayerName;
    internal MicroUIProfileManager          ProfileManager;

    private void Awake()
    {
        // Looked up in Awake so that the UpdatePlayerName call from Start can use it.
        ProfileManager = FindObjectOfType<MicroUIProfileManager>();
    }

    private void Start()
    {
        UpdatePlayerName();
    }

    public void UpdatePlayerName()
    {
        PlayerProfile cPlayerProfile = ProfileManager.GetActivePlayerProfile();
        if (cPlayerProfile != null)
        {
            PlayerName.text = cPlayerProfile.Name;
            // Skips the tween when the canvas is already fully visible, so repeated calls don't
            // restart a fade.
            if (MyCanvas.alpha == 1) return;
            MyCanvas.DOFade(1, 0.2f);
        }
        else
        {
            MyCanvas.alpha = 0;
        }
    }

    public static string TidyCase(string sourceStr)
    {         
        // Trim runs before the empty check, so whitespace-only input returns an empty string.
        // Example: " mARY ann " trims to "mARY ann", then m becomes M and A, R, Y become
        // lowercase, giving "Mary ann".
        sourceStr = sourceStr.Trim();

        if (!string.IsNullOrEmpty(sourceStr))
        {
            char[] charArr = sourceStr.ToCharArray();

            for(int i = 0; i < charArr.Length; i++)
            {
                char c = charArr[i];

                if (i == 0)
                {
                    if (char.IsLower(c))
                    {
                        charArr[i] = char.ToUpper(c);
                    }
                } 
                else if (char.IsUpper(c))
                {
                    charArr[i] = char.ToLower(c);
                }
            }
            return new string(charArr);
        }
        return sourceStr;
    }
}
