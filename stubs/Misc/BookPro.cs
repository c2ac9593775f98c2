// Stand-in for Book - Page Curl Pro: BookPro (the current paper) and AutoFlip (turns it).
using UnityEngine;

public class BookPro : MonoBehaviour
{
    public int CurrentPaper;
}

public class AutoFlip : MonoBehaviour
{
    public BookPro Book; // the host wires the book; else the one on this object

    public void FlipRightPage()
    {
        BookPro book = Book ? Book : GetComponent<BookPro>();
        if (book)
        {
            book.CurrentPaper++;
        }
    }
}
