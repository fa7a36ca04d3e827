/*
 * Shows one GameObject of Pages at a time. Awake hides every page but the first, Next steps
 * forward and calls the OnFinished hook once the index passes the last page, and SkipTo jumps
 * directly to a page. currentIndex is shared by all three and starts at 0, which matches the page
 * Awake shows.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIPageSequence : MonoBehaviour
{
    private int currentIndex;
    public GameObject[] Pages;

    private void Awake()
    {
        if (Pages != null && Pages.Length > 0)
        {
            foreach (GameObject pages in Pages)
            {
                pages.SetActive(false);
            }
            Pages[0].SetActive(true);
        }
    }

    public void SkipTo(int page)
    {
        // Only targets 1 to Pages.Length - 1 are accepted; with 4 pages, SkipTo(0) or SkipTo(4)
        // leaves the current page unchanged.
        if (currentIndex < Pages.Length && page < Pages.Length && page > 0)
        {
            Pages[currentIndex].SetActive(false);
            Pages[page].SetActive(true);
            currentIndex = page;
        }
    }

    public void Next()
    {
        // Once the sequence has ended, each further call only fires OnFinished again and does not
        // touch any page.
        if (currentIndex >= Pages.Length)
        {
            this.OnFinished();
            return;
        }

        Pages[currentIndex].SetActive(false);
        currentIndex++;
        if (currentIndex < Pages.Length)
        {
            Pages[currentIndex].SetActive(true);
        }
        else
        {
            this.OnFinished();
        }
    }

    /// <summary>
    /// Empty hook that subclasses override to react when Next moves past the last page.
    /// </summary>
    protected virtual void OnFinished()
    {
    }
}
