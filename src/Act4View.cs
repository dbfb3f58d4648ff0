/*
 * Plays the last narration scene before the mini game. Opening localises the labels and starts a
 * coroutine that plays the narration and, after 8 seconds, closes the view and starts the mini
 * game through the WebControl. Skip starts the mini game at once; return stops the narration,
 * resumes background music and closes the web layer.
 */
using System.Collections;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;

public class Act4View : View
{
    [SerializeField]
    private Button skipBtn;
    [SerializeField]
    private Button returnBtn;

    [SerializeField]
    private TextExtra[] texts;
    [SerializeField]
    private WebControl webController;

    protected override void Awake()
    {
        base.Awake();
        skipBtn.onClick.AddListener(ClickSkipBtn);
        returnBtn.onClick.AddListener(ClickReturnBtn);
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        if (isRefresh)
        {
            Refresh();
        }
    }

    protected override void Close()
    {
        gameObject.SetActive(false);
    }

    protected override void GoBack()
    {
        CloseView();
    }

    protected override void Refresh()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        StartCoroutine(ShowPlot());
    }

    private void ClickSkipBtn()
    {
        Destroy(GameObject.Find("One shot audio"));
        Close();
        // Skip ends in the same MiniGameRunStart call as the timed path, and Close deactivates the
        // object so the pending coroutine does not call it again.
        webController.MiniGameRunStart();
    }
    private void ClickReturnBtn()
    {
        Destroy(GameObject.Find("One shot audio"));
        Close();
        AudioManager.Instance.PlayBg();
        webController.CloseWeb();
    }

    private IEnumerator ShowPlot()
    {
        AudioSource.PlayClipAtPoint(AudioManager.Instance.act4Aside, transform.position, UserHelper.VolumnValue);

        yield return new WaitForSeconds(8f);
        Close();
        // Close runs first so this view is hidden before the WebControl starts the mini game.
        webController.MiniGameRunStart();
    }
}
