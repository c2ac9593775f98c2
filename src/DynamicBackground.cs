/*
 * Assigns the Target image a random sprite from Background at start and on each RandomChange call.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DynamicBackground : MonoBehaviour
{
    public Image Target;
    public Sprite[] Background;
    private void Awake()
    {
    }
    void Start()
    {
        RandomChange();
    }

    public void RandomChange() {
        // The int overload excludes the maximum, so the index stays within the array.
        int index = Random.Range(0, Background.Length);
        Target.sprite = Background[index];
    }
}
