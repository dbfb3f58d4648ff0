/*
 * Shows the detail page of one character entry. Opening resets the scroll, refreshes the video
 * player, pauses background music and requests the entry from the server. ResponseCallback fills
 * the character, cover image, paraphrase, word list, synonyms and video for the current language,
 * and sends a play-count request when a video exists. The content height is set one frame later
 * from the paraphrase height. Return closes the view and the video and resumes background music.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FontDetailView : View
{
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private Button shareBtn;
    [SerializeField]
    private Text hanzi;
    [SerializeField]
    private Text paraphrase;
    [SerializeField]
    private Text words;
    [SerializeField]
    private Text Synonym;
    /// <summary>
    /// Player that receives the cover sprite and video path; it is refreshed on open and closed on
    /// return.
    /// </summary>
    [SerializeField]
    private VedioControl vedioControl;
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private Scrollbar scrollBar;
    [SerializeField]
    private TextExtra[] texts;
    /// <summary>
    /// Label whose localised template gets the play count inserted with string.Format.
    /// </summary>
    [SerializeField]
    private TextExtra playTimes;

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
        shareBtn.onClick.AddListener(ClickShareBtn);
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
        // Reset to 1 on each open so a new entry does not inherit the scroll position of the last
        // one.
        scrollBar.value = 1;
        vedioControl.RefreshVedio();
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuInfo, UrlHelper.ZiKuInfo, ResponseCallback));
        // Paused here and resumed in ClickReturnBtn, so the two calls must stay paired.
        AudioManager.Instance.PauseBg();
    }

    private void ClickReturnBtn()
    {
        GoBack();
        vedioControl.ExternalClose();
        AudioManager.Instance.PlayBg();
    }
    private void ClickShareBtn()
    {
        // The share view opens outside the view stack while this page stays open.
        OpenViewNoStack(ViewIndex.WXShare);
    }

    private void ResponseCallback(string msg)
    {
        RecZiKuInfo rec = JsonHelper.ParseMsg<RecZiKuInfo>(msg);
        // A non-success reply changes nothing, so the fields keep the previous entry's content.
        if (rec.Message == MsgHelper.Success)
        {
            playTimes.text.font = fonts[LanguageSettings.CurrentLanguage];
            playTimes.text.text = string.Format(LanguageSettings.GetText(playTimes.text.name), rec.Data.BoFangShuLiang);
            playTimes.text.fontSize = playTimes.fontSize[LanguageSettings.CurrentLanguage];

            // separatorNum counts the '-'-separated parts of the character string; a string with
            // one '-' splits into 2 parts and gets font size 150.
            int separatorNum = 1;
            string path = string.Empty;
            // Each language reads its own fields. JianTi uses the JianTi set. FanTi uses the FanTi
            // set. English uses the FanTi set for character, image, words, synonyms and video, but
            // YParaphrase for the paraphrase. Any other language fills nothing.
            switch (LanguageSettings.CurrentLanguage)
            {
                case (int)EnumLanguage.JianTi:
                    hanzi.text = rec.Data.JianTiZi;
                    separatorNum = rec.Data.JianTiZi.Split('-').Length;
                    hanzi.fontSize = CalculateFontSize(separatorNum);
                    // The cover image downloads from the server root plus the entry's relative URL
                    // and is passed to vedioControl.SetCover when it arrives.
                    StartCoroutine(HttpHelper.GetSprite(UrlHelper.Server+rec.Data.JianTiImgUrl,vedioControl.SetCover));
                    paraphrase.font = fonts[LanguageSettings.CurrentLanguage];
                    paraphrase.text = JsonHelper.Unicode2String(rec.Data.JParaphrase);
                    // Started right after the paraphrase text is set so the size is measured from
                    // the new text.
                    StartCoroutine(CalculateContentSize());
                    words.font = fonts[LanguageSettings.CurrentLanguage];
                    if (string.IsNullOrEmpty(rec.Data.JianTiCiYu))
                    {
                        words.text = string.Empty;
                    }
                    else
                    {
                        // Full-width commas in the word list become spaces; an empty or null field
                        // gives an empty label.
                        words.text = rec.Data.JianTiCiYu.Replace('，', ' ');
                    }
                    Synonym.font = fonts[LanguageSettings.CurrentLanguage];
                    if (string.IsNullOrEmpty(rec.Data.JianTiJinYiCi))
                    {
                        Synonym.text = string.Empty;
                    }
                    else
                    {
                        Synonym.text = rec.Data.JianTiJinYiCi.Replace('，', ' ');
                    }
                    // Without a video field, path stays empty, LoadVedio is still called with it,
                    // and no play-count request is sent.
                    if (!string.IsNullOrEmpty(rec.Data.JianTiShiPin))
                    {
                        path = UrlHelper.Server + rec.Data.JianTiShiPin;
                        PostDataHelper.GenerateZiKuBoFangLiang(rec.Data.Id);
                        // The play-count request is sent once per loaded entry that has a video,
                        // with no callback.
                        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang));
                    }
                    vedioControl.LoadVedio(path);
                    break;
                case (int)EnumLanguage.FanTi:
                    hanzi.text = rec.Data.FanTiZi;
                    separatorNum = rec.Data.FanTiZi.Split('-').Length;
                    hanzi.fontSize = CalculateFontSize(separatorNum);
                    StartCoroutine(HttpHelper.GetSprite(UrlHelper.Server+rec.Data.FanTiImgUrl,vedioControl.SetCover));
                    paraphrase.font = fonts[LanguageSettings.CurrentLanguage];
                    paraphrase.text = JsonHelper.Unicode2String(rec.Data.FParaphrase);
                    StartCoroutine(CalculateContentSize());
                    words.font = fonts[LanguageSettings.CurrentLanguage];
                    if (string.IsNullOrEmpty(rec.Data.FanTiCiYu))
                    {
                        words.text = string.Empty;
                    }
                    else
                    {
                        words.text = rec.Data.FanTiCiYu.Replace('，', ' ');
                    }
                    Synonym.font = fonts[LanguageSettings.CurrentLanguage];
                    if (string.IsNullOrEmpty(rec.Data.FanTiJinCi))
                    {
                        Synonym.text = string.Empty;
                    }
                    else
                    {
                        Synonym.text = rec.Data.FanTiJinCi.Replace('，', ' ');
                    }
                    if (!string.IsNullOrEmpty(rec.Data.FanTiShiPin))
                    {
                        path = UrlHelper.Server + rec.Data.FanTiShiPin;
                        PostDataHelper.GenerateZiKuBoFangLiang(rec.Data.Id);
                        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang));
                    }
                    vedioControl.LoadVedio(path);
                    break;
                case (int)EnumLanguage.English:
                    hanzi.text = rec.Data.FanTiZi;
                    separatorNum = rec.Data.FanTiZi.Split('-').Length;
                    hanzi.fontSize = CalculateFontSize(separatorNum);
                    StartCoroutine(HttpHelper.GetSprite(UrlHelper.Server+rec.Data.FanTiImgUrl,vedioControl.SetCover));
                    paraphrase.font = fonts[LanguageSettings.CurrentLanguage];
                    paraphrase.text = JsonHelper.Unicode2String(rec.Data.YParaphrase);
                    StartCoroutine(CalculateContentSize());
                    words.font = fonts[LanguageSettings.CurrentLanguage];
                    if (string.IsNullOrEmpty(rec.Data.FanTiCiYu))
                    {
                        words.text = string.Empty;
                    }
                    else
                    {
                        words.text = rec.Data.FanTiCiYu.Replace('，', ' ');
                    }
                    Synonym.font = fonts[LanguageSettings.CurrentLanguage];
                    if (string.IsNullOrEmpty(rec.Data.FanTiJinCi))
                    {
                        Synonym.text = string.Empty;
                    }
                    else
                    {
                        Synonym.text = rec.Data.FanTiJinCi.Replace('，', ' ');
                    }
                    if (!string.IsNullOrEmpty(rec.Data.FanTiShiPin))
                    {
                        path = UrlHelper.Server + rec.Data.FanTiShiPin;
                        PostDataHelper.GenerateZiKuBoFangLiang(rec.Data.Id);
                        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang));
                    }
                    vedioControl.LoadVedio(path);
                    break;
                default:
                    break;
            }
        }
    }

    IEnumerator CalculateContentSize()
    {
        // Waiting for the end of the frame lets layout resize the paraphrase RectTransform to its
        // new text before its height is read.
        yield return new WaitForEndOfFrame();
        // Example: a paraphrase 450 high gives a content height of 2450, the fixed 2000 plus the
        // paraphrase height.
        content.sizeDelta = new Vector2(content.sizeDelta.x, 2000 + paraphrase.GetComponent<RectTransform>().sizeDelta.y);
    }

    /// <summary>
    /// Maps the part count to a font size: 1 gives 300, 2 gives 150, 3 or more gives 100. The
    /// starting 90 is always overwritten, and Split never returns fewer than one part.
    /// </summary>
    int CalculateFontSize(int count)
    {
        int size = 90;
        switch (count)
        {
            case 1:
                size = 300;
                break;
            case 2:
                size = 150;
                break;
            case 3:
                size = 100;
                break;
            default:
                size = 100;
                break;
        }

        return size;
    }
}
