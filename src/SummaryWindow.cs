/*
 * Fills an end-of-level summary: Setup shows one, two or three star objects and writes the given
 * name into the label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SummaryWindow : MonoBehaviour
{
    [SerializeField] public     ThumbMapScriptableObject    ThumbMap; 
    [SerializeField] public     GameObject                  Star1;
    [SerializeField] public     GameObject                  Star2;
    [SerializeField] public     GameObject                  Star3;
    [SerializeField] public     Image                       Thumb;
    [SerializeField] public     TextMeshProUGUI             Name;

    void Start()
    {
    }

    public void Setup(int stars, int level, string name)
    {
        // All stars are hidden first, so a count of 0 or anything above 3 shows none.
        Star1.SetActive(false);
        Star2.SetActive(false);
        Star3.SetActive(false);
        if (stars == 1)
        {
            Star1.SetActive(true);
        }
        else if (stars == 2)
        {
            Star1.SetActive(true);
            Star2.SetActive(true);
        }
        else if (stars == 3)
        {
            Star1.SetActive(true);
            Star2.SetActive(true);
            Star3.SetActive(true);
        }
        Name.text                   = name;
    }
}
