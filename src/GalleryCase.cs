/*
 * Groups one case's gallery items, collecting every child GalleryLevelItem, inactive ones
 * included, at Awake.
 */
using UnityEngine;

public class GalleryCase : MonoBehaviour
{
    [Range(1,12)]
    public int CaseNumber;

    public GalleryLevelItem[] GalleryLevelItems;

    private void Awake() {
        GalleryLevelItems = GetComponentsInChildren<GalleryLevelItem>(true);
    }
}
