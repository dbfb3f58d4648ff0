/*
 * Plays an opening story scene. Refreshing localizes its labels, pauses the background music,
 * brings the view to the front, hides the web view and starts a timed sequence. The sequence plays
 * a narration clip, runs a Spine animation and, after about 14 seconds, swaps to the Act2 view.
 * Skip jumps straight to Act2. Return closes the scene, resumes the music and closes the web
 * control.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Act1View : View
{
    [SerializeField]
    private Button skipBtn;
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private TextExtra[] texts;
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    private WebControl webControl;

    protected override void Awake()
    {
        base.Awake();
        skipBtn.onClick.AddListener(ClickSkipBtn);
        returnBtn.onClick.AddListener(ClickReturnBtn);
    }
    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        // Passing false only shows the view again, without replaying the narration or restarting
        // the timer.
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
        AudioManager.Instance.PauseBg();
        // As the last sibling, the view is drawn above the other children of its parent.
        transform.SetAsLastSibling();
        webControl.HideWebView();
        StartCoroutine(ShowPlot());
    }

    private void ClickSkipBtn()
    {
        // PlayClipAtPoint creates a temporary object named "One shot audio", and destroying it
        // cuts the narration short. Find returns only the first object with that name.
        Destroy(GameObject.Find("One shot audio"));
        Close();
        OpenViewNoStack(ViewIndex.Act2);
    }

    private void ClickReturnBtn()
    {
        Destroy(GameObject.Find("One shot audio"));
        Close();
        AudioManager.Instance.PlayBg();
        webControl.CloseWeb();
    }

    private IEnumerator ShowPlot()
    {
        AudioSource.PlayClipAtPoint(AudioManager.Instance.act1Aside, transform.position, UserHelper.VolumnValue);
        // Timing: the animation plays once on track 0 one second after the narration starts. The
        // view closes 13 seconds after that, 14 seconds in all. Close deactivates the GameObject,
        // which stops this coroutine, so skipping or returning early cancels the pending Act2
        // switch.
        yield return new WaitForSeconds(1);
        skeletonGraphic.AnimationState.SetAnimation(0, "idle", false);
        yield return new WaitForSeconds(13);
        Close();
        OpenViewNoStack(ViewIndex.Act2);
    }
}
