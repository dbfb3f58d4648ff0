/*
 * Plays a timed scene in which four Spine characters each run a one-shot "haidao" animation with
 * their own voice clip over the narration, then hands over to the Act4 view. Refresh localises the
 * labels and starts the ShowPlot coroutine. The skip button goes to Act4 at once, and the return
 * button stops the narration, resumes background music and closes the web layer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class Act3View : View
{
    [SerializeField]
    private Button skipBtn;
    [SerializeField]
    private Button returnBtn;

    [SerializeField]
    private SkeletonGraphic guoguo;
    [SerializeField]
    private SkeletonGraphic paopao;
    [SerializeField]
    private SkeletonGraphic tangtang;
    [SerializeField]
    private SkeletonGraphic xiaobai;
    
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
        // Each TextExtra picks its font and size by the current language index, and its text is
        // looked up with the Text object's name as the key.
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
        // Deactivating the GameObject in Close also stops the ShowPlot coroutine, so the timed
        // jump to Act4 does not fire a second time after a skip.
        Destroy(GameObject.Find("One shot audio"));
        Close();
        OpenViewNoStack(ViewIndex.Act4);
    }
    private void ClickReturnBtn()
    {
        Destroy(GameObject.Find("One shot audio"));
        Close();
        AudioManager.Instance.PlayBg();
        webController.CloseWeb();
    }

    /// <summary>
    /// Waits are relative, so the cues fall at 7 s (paopao), 10 s (guoguo), 14 s (xiaobai) and 20 s
    /// (tangtang), and the view moves on at 27 s.
    /// </summary>
    private IEnumerator ShowPlot()
    {
        AudioSource.PlayClipAtPoint(AudioManager.Instance.act3Aside, transform.position, UserHelper.VolumnValue);

        yield return new WaitForSeconds(7f);
        // Track 0 with loop set to false plays "haidao" once for this character.
        paopao.AnimationState.SetAnimation(0, "haidao", false);
        AudioSource.PlayClipAtPoint(AudioManager.Instance.paopao, transform.position, UserHelper.VolumnValue);

        yield return new WaitForSeconds(3f);
        guoguo.AnimationState.SetAnimation(0, "haidao", false);
        AudioSource.PlayClipAtPoint(AudioManager.Instance.guoguo, transform.position, UserHelper.VolumnValue);

        yield return new WaitForSeconds(4f);
        xiaobai.AnimationState.SetAnimation(0, "haidao", false);
        AudioSource.PlayClipAtPoint(AudioManager.Instance.xiaobai, transform.position, UserHelper.VolumnValue);

        yield return new WaitForSeconds(6f);
        tangtang.AnimationState.SetAnimation(0, "haidao", false);
        AudioSource.PlayClipAtPoint(AudioManager.Instance.tangtang, transform.position, UserHelper.VolumnValue);

        yield return new WaitForSeconds(7f);
        Close();
        OpenViewNoStack(ViewIndex.Act4);
    }
}
