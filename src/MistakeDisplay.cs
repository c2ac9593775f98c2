/*
 * Shows a mistake count: SetItemsNumber(n) calls Risk on the n-th MistakeItems entry and ignores n
 * at or below zero or above the Items count.
 */
using UnityEngine;
using UnityEngine.UI;

public class MistakeDisplay : MonoBehaviour
{

    public Image[] Items;
    public MistakeDisplayItem[] MistakeItems;
    public Sprite MistakeSprite;
    public Sprite[] MistakeSpritesAnim;

    void Start()
    {
        
    }

    public void SetItemsNumber(int n)
    {
        if (n <= 0)
        {
            return;
        }

        if (n > Items.Length)
        {
            return;
        }
        
        
        MistakeItems[n-1].Risk();
    }
    
    
}
