/*
 * Shows a localised prompt that closes itself: each open refreshes the labels and starts a
 * coroutine that, three seconds later, closes this view through CloseViewNoStack with its own
 * ViewIndex.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChallengePromptView : View
{
    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();
    }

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
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        // The timer starts after the labels are set, so the prompt stays visible with its
        // localised text for three seconds.
        StartCoroutine(ClosePrompt());
    }

    protected override void GoBack()
    {
        CloseView();
    }


    IEnumerator ClosePrompt()
    {
        yield return new WaitForSeconds(3f);
        CloseViewNoStack(ViewIndex.ChallengePrompt);
    }
}
