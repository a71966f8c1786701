using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the shop's ball list, beside its ScrollRect; each child of the content is one page.
/// </summary>
public class UUICenterOnChild : MonoBehaviour
{
    public int GetCurrentPageIndex()
    {
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        int pages = scrollRect.content.childCount;
        // Position 0 is the first page and 1 the last; the nearest page is the one centred.
        return pages > 1 ? (int)System.Math.Round(scrollRect.horizontalNormalizedPosition * (pages - 1)) : 0;
    }
}
