// Stand-in for Unity UI Extensions: ScrollSnap and ScrollSnapGallery (page keepers; nothing scrolls).
using System;

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnap : MonoBehaviour
    {
        public int CurrentPage { get; private set; }

        public void SetPage(int page)
        {
            CurrentPage = page;
        }
    }

    public class ScrollSnapGallery : MonoBehaviour
    {
        public int CurrentPage { get; private set; }
        public event Action<int> onPageChange;

        // The pages are the children of the ScrollRect's content, when there is one.
        private int PageCount
        {
            get
            {
                ScrollRect rect = GetComponent<ScrollRect>();
                return rect && rect.content ? rect.content.childCount : int.MaxValue;
            }
        }

        public void NextScreen()
        {
            ChangePage(Math.Min(CurrentPage + 1, PageCount - 1));
        }

        public void PreviousScreen()
        {
            ChangePage(Math.Max(CurrentPage - 1, 0));
        }

        private void ChangePage(int page)
        {
            CurrentPage = page;
            onPageChange?.Invoke(page);
        }
    }
}
