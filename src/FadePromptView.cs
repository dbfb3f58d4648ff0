/*
 * Shows PromptHelper.Msg as a short notice that hides itself 1.5 seconds after each open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadePromptView : View
{
    [SerializeField]
    private Text prompt;

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        Refresh();
    }

    protected override void Close()
    {
        gameObject.SetActive(false);
    }

    protected override void Refresh()
    {
        prompt.font = fonts[LanguageSettings.CurrentLanguage];
        // Moving to the last sibling draws the notice after, and so over, the other views under
        // the same parent.
        transform.SetAsLastSibling();
        prompt.text = PromptHelper.Msg;
        // Stopping earlier timers means a new message gets its full 1.5 seconds instead of being
        // closed by an older one.
        StopAllCoroutines();
        StartCoroutine(DelayClose());
    }

    IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(1.5f);
        Close();
    }
}
