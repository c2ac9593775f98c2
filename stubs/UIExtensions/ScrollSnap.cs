// Stand-in for Unity UI Extensions: ScrollSnap (a page keeper) and ScrollSnapGallery (pages
// from the content's position; nothing is drawn).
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
        public event Action<int> onPageChange;
        private int _page;

        private RectTransform Content => GetComponent<ScrollRect>().content;

        // The pages are the content's children, laid out one page width apart.
        private float PageWidth => Content.GetChild(1).localPosition.x - Content.GetChild(0).localPosition.x;

        // The page whose child stands at the view's centre, worked out from the content's position.
        public int CurrentPage => Math.Clamp((int)Math.Round(-(Content.GetChild(0).localPosition.x + Content.anchoredPosition.x) / PageWidth), 0, Content.childCount - 1);

        // Wherever the content was moved from, a new page is announced.
        private void Update()
        {
            int page = CurrentPage;
            if (page != _page)
            {
                _page = page;
                onPageChange?.Invoke(page);
            }
        }

        public void NextScreen()
        {
            MoveTo(Math.Min(CurrentPage + 1, Content.childCount - 1));
        }

        public void PreviousScreen()
        {
            MoveTo(Math.Max(CurrentPage - 1, 0));
        }

        // Moves the content by whole pages so that the page stands at the view's centre.
        private void MoveTo(int page)
        {
            Content.anchoredPosition = new Vector2(-(Content.GetChild(0).localPosition.x + page * PageWidth), Content.anchoredPosition.y);
        }
    }
}
