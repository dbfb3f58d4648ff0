/*
 * Plays a timed story scene. Opening the view localises its labels, puts the boat back at its
 * start point and starts a coroutine. That coroutine plays narration, slides the boat toward its
 * target, and after 14 seconds hands over to the Act3 view. Skip jumps straight to Act3; return
 * stops the narration, restarts background music and closes the web layer through the WebControl.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Act2View : View
{
    [SerializeField]
    private Button skipBtn;
    [SerializeField]
    private Button returnBtn;

    [SerializeField]
    private Transform boat;
    [SerializeField]
    private Transform boatOrigin;
    [SerializeField]
    private Transform boatTarget;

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
        // Refresh, and with it the whole plot, runs only when isRefresh is true, so showing the
        // view again without a refresh leaves it as it is.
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
        // Resetting the boat before the coroutine starts makes each replay begin from the origin
        // rather than where the last tween left it.
        boat.position = boatOrigin.position;
        StartCoroutine(ShowPlot());
    }

    private void ClickSkipBtn()
    {
        // PlayClipAtPoint plays its clip on a temporary object Unity names "One shot audio";
        // destroying it cuts the narration off.
        Destroy(GameObject.Find("One shot audio"));
        Close();
        OpenViewNoStack(ViewIndex.Act3);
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
        AudioSource.PlayClipAtPoint(AudioManager.Instance.act2Aside, transform.position, UserHelper.VolumnValue);

        yield return new WaitForSeconds(1f);
        BoatMove();

        // The 13-second wait matches the 13-second boat tween, so the boat arrives as the view
        // closes, 14 seconds after the plot started.
        yield return new WaitForSeconds(13f);
        Close();
        OpenViewNoStack(ViewIndex.Act3);
    }
    private void BoatMove()
    {
        boat.DOMove(boatTarget.position, 13f);
    }
}
