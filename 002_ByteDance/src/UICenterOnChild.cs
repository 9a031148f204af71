using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages the ScrollRect it sits on one child of the content at a time: the current page's child is
/// slid to the centre of the view. ToLeft and ToRight move one page (not past either end) and raise
/// OnCenter; SetCurrentPageIndex centres a page without raising it.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class UICenterOnChild : MonoBehaviour
{
    public event Action OnCenter;

    private int _currentPageIndex;

    public int GetCurrentPageIndex()
    {
        return _currentPageIndex;
    }

    public void SetCurrentPageIndex(int index)
    {
        _currentPageIndex = index;
        RectTransform content = GetComponent<ScrollRect>().content;
        Vector3 page = content.GetChild(index).localPosition;
        content.DOLocalMove(new Vector3(-page.x, content.localPosition.y, content.localPosition.z), 0.3f);
    }

    public void ToLeft()
    {
        _centerOn(_currentPageIndex - 1);
    }

    public void ToRight()
    {
        _centerOn(_currentPageIndex + 1);
    }

    private void _centerOn(int index)
    {
        if (index < 0 || index >= GetComponent<ScrollRect>().content.childCount)
        {
            return;
        }
        SetCurrentPageIndex(index);
        OnCenter?.Invoke();
    }
}
