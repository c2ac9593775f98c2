// Stand-in for Book - Page Curl Pro: BookPro (the current paper) and AutoFlip (turns it).
using UnityEngine;

public class BookPro : MonoBehaviour
{
    public int CurrentPaper;
}

public class AutoFlip : MonoBehaviour
{
    // Turns the book on this object.
    public void FlipRightPage()
    {
        GetComponent<BookPro>().CurrentPaper++;
    }
}
