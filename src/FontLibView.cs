/*
 * Shows a three-column grid of character items loaded from the ZiKuList endpoint, with a search
 * box, a cancel button and more pages loaded when the scrollbar reaches the bottom. Refresh,
 * search and cancel each reset the page counter and the scroll position, then send a request whose
 * ResponseCallback clears the grid and rebuilds it. Update asks for the next page when the
 * scrollbar value is 0, and RefreshCallback appends those items. Two flags gate paging: isRefresh
 * blocks a new page request until CanRefresh sets it again one second later, and isStopRefresh
 * stops paging after an empty page until RestartRefresh gets a positive value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FontLibView : View
{
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private CharacterItem characterItem;
    [SerializeField]
    private Transform characterItemParent;
    [SerializeField]
    private Button searchBtn;
    [SerializeField]
    private Button cancelBtn;
    [SerializeField]
    private InputField searchCondition;
    [SerializeField]
    private int itemSize;
    [SerializeField]
    private GameObject noDataImage;
    [SerializeField]
    private Scrollbar scrollbar;
    [SerializeField]
    private GameObject curPrompt;
    [SerializeField]
    private Text promptText;
    /// <summary>
    /// Set by RefreshCallback when a page comes back empty and cleared only by RestartRefresh;
    /// while it is true, Update sends no page requests.
    /// </summary>
    private bool isStopRefresh = false;

    //刷新标识，避免多次调用接口进行加载内容
    private bool isRefresh = true;
    /// <summary>
    /// Next page number that Update requests. It is reset to 2 on every full reload, and
    /// RefreshCallback raises it by one after each non-empty page.
    /// </summary>
    private int pageIndex = 2;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();

        returnBtn.onClick.AddListener(ClickReturnBtn);
        searchBtn.onClick.AddListener(ClickSearchBtn);
        cancelBtn.onClick.AddListener(ClickCancelBtn);
    }

    /// <summary>
    /// The parameter hides the field of the same name, so it decides only whether to reload here
    /// and never touches the paging flag.
    /// </summary>
    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);

        if(isRefresh)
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
        for(int i = 0;i < texts.Length;i++)
        {
            // Font and size arrays are indexed by the current language, and each label's text key
            // is the name of its Text object.
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        noDataImage.SetActive(false);
        searchCondition.text = string.Empty;
        scrollbar.value = 1;
        isRefresh = true;
        pageIndex = 2;

        // Sends whatever body PostDataHelper.ZiKuList already holds without rebuilding it, so the
        // last built list request (for example the empty search built before this view opens) is
        // the one reloaded.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuList, UrlHelper.ZiKuList, ResponseCallback));
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ClickSearchBtn()
    {
        noDataImage.SetActive(false);
        scrollbar.value = 1;
        // Turns paging off for search results. ResponseCallback never turns it back on, so search
        // results are not paged until cancel or Refresh reloads the full list.
        isRefresh = false;
        pageIndex = 2;

        PostDataHelper.GenerateZiKuList(searchCondition.text);

        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuList, UrlHelper.ZiKuList, ResponseCallback));
    }

    private void ClickCancelBtn()
    {
        searchCondition.text = string.Empty;

        noDataImage.SetActive(false);
        scrollbar.value = 1;
        // Paging is allowed again because the list is rebuilt with an empty search condition,
        // which matches the empty condition Update uses for later pages.
        isRefresh = true;
        pageIndex = 2;

        PostDataHelper.GenerateZiKuList("");

        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuList, UrlHelper.ZiKuList, ResponseCallback));
    }

    private void ResponseCallback(string msg)
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same during this
        // loop and indexing by i reaches every child. The grid is cleared before the reply is
        // parsed, so a failed reply leaves it empty without the no-data image.
        for (int i = 0;i < characterItemParent.childCount;i++)
        {
            Destroy(characterItemParent.GetChild(i).gameObject);
        }

        RecZiKuList rec = JsonHelper.ParseMsg<RecZiKuList>(msg);

        if (rec.Message == MsgHelper.Success)
        {
            if (rec.Data.Count > 0)
            {
                noDataImage.SetActive(false);

                RectTransform rect = characterItemParent.GetComponent<RectTransform>();

                // Three items per row: 7 items give CeilToInt(7 / 3f) = 3 rows, so the height is 3
                // × itemSize.
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, itemSize * Mathf.CeilToInt(rec.Data.Count / 3f));

                for(int i = 0;i < rec.Data.Count;i++)
                {
                    Instantiate(characterItem, characterItemParent).GetComponent<CharacterItem>().Set(rec.Data[i]);
                }
            }
            else
            {
                noDataImage.SetActive(true);
            }
        }
    }

    private void Update()
    {
        // A value of 1 is the top, where every reload puts it, and 0 is the bottom.
        if (scrollbar.value == 0 && isRefresh && !isStopRefresh)
        {
            // Cleared at once so the following frames do not send the same page again while the
            // scrollbar is still at 0.
            isRefresh = false;

            PostDataHelper.GenerateZiKuList(pageIndex, "");

            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuList, UrlHelper.ZiKuList, RefreshCallback));

            StartCoroutine(ShowPrompt("2518"));
        }
    }

    /// <summary>
    /// Any value above zero clears isStopRefresh. Zero or a negative value leaves it unchanged.
    /// </summary>
    public void RestartRefresh(float value)
    {
        if(value > 0)
        {
            if (isStopRefresh)
            {
                isStopRefresh = false;
            }
        }
    }

    private void RefreshCallback(string msg)
    {
        RecZiKuList rec = JsonHelper.ParseMsg<RecZiKuList>(msg);

        if (rec.Message == MsgHelper.Success)
        {
            if (rec.Data.Count > 0)
            {
                for (int i = 0; i < rec.Data.Count; i++)
                {
                    Instantiate(characterItem, characterItemParent).GetComponent<CharacterItem>().Set(rec.Data[i]);
                }

                RectTransform rect = characterItemParent.GetComponent<RectTransform>();
                // Uses the total child count, old items plus new ones: 9 existing and 4 added give
                // 13, so 5 rows.
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, itemSize * Mathf.CeilToInt(characterItemParent.childCount / 3f));

                pageIndex++;

                StartCoroutine(CanRefresh());
            }
            else
            {
                // An empty page ends paging. isRefresh is still restored after one second, but
                // this flag keeps Update from sending until RestartRefresh clears it.
                isStopRefresh = true;

                StartCoroutine(CanRefresh());

                StartCoroutine(ShowPrompt("2519"));
            }
        }
    }

    private IEnumerator CanRefresh()
    {
        yield return new WaitForSeconds(1f);

        isRefresh = true;
    }

    /// <summary>
    /// Shows the localized text for textId for half a second.
    /// </summary>
    private IEnumerator ShowPrompt(string textId)
    {
        curPrompt.SetActive(true);

        promptText.font = fonts[LanguageSettings.CurrentLanguage];
        promptText.text = LanguageSettings.GetText(textId);

        yield return new WaitForSeconds(0.5f);

        curPrompt.SetActive(false);
    }
}
