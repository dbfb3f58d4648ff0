/*
 * Screen that lists challenge courses in six categories, one per toggle. Selecting a toggle builds
 * the request body for that category's number, sends it in a coroutine and sets the title from the
 * category's text key. ResponseCallback then clears the item container and fills it with one
 * CourseItem per returned course, and it shows the prompt when the list is empty. Refresh applies
 * the current language to the labels and selects the first toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 世界挑战界面
/// </summary>
public class WorldChallengeView : View
{
    [SerializeField]
    private Toggle toggle01;
    [SerializeField]
    private Toggle toggle02;
    [SerializeField]
    private Toggle toggle03;
    [SerializeField]
    private Toggle toggle04;
    [SerializeField]
    private Toggle toggle05;
    [SerializeField]
    private Toggle toggle06;
    [SerializeField]
    private Transform challengeItemParent;
    [SerializeField]
    private GameObject challengeItem;
    [SerializeField]
    private int itemSize;

    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private Text title;
    [SerializeField]
    private GameObject prompt;

    [SerializeField]
    private TextExtra[] texts;                  // 文本类

    protected override void Awake()
    {
        base.Awake();
        toggle01.onValueChanged.AddListener(ClickToggle01);
        toggle02.onValueChanged.AddListener(ClickToggle02);
        toggle03.onValueChanged.AddListener(ClickToggle03);
        toggle04.onValueChanged.AddListener(ClickToggle04);
        toggle05.onValueChanged.AddListener(ClickToggle05);
        toggle06.onValueChanged.AddListener(ClickToggle06);
        returnBtn.onClick.AddListener(ClickReturnBtn);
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
        // 切换字体和文本
        for (int i = 0; i < texts.Length; i++)
        {
            // 设置字体
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            // 设置文本
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            // 设置字号
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        title.font = fonts[LanguageSettings.CurrentLanguage];
        prompt.GetComponent<Text>().font = fonts[LanguageSettings.CurrentLanguage];
        // Setting isOn raises onValueChanged only when the value actually changes, so if toggle01
        // was already on, no new request is sent here and the current list stays.
        toggle01.isOn = true;

        // This covers the case where toggle01 was already on and its handler did not run, so the
        // title still matches the first category.
        title.text = LanguageSettings.GetText("1108");
        prompt.SetActive(false);
    }

    protected override void GoBack()
    {
        CloseView();
    }

    /// <summary>
    /// Each handler ignores the off event that a toggle sends when it is deselected, so only the
    /// newly selected category sends a request. Handlers 02 to 06 differ from this one only in the
    /// category number and the title key.
    /// </summary>
    private void ClickToggle01(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("1");
            // The request body is read from PostDataHelper.KeChengList after GenerateKeChengList
            // has been called with this category.
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1108");
        }
    }

    private void ClickToggle02(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("2");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1109");
        }
    }

    private void ClickToggle03(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("3");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1110");
        }
    }

    private void ClickToggle04(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("4");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1111");
        }
    }

    private void ClickToggle05(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("5");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1112");
        }
    }

    private void ClickToggle06(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("6");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1113");
        }
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ResponseCallback(string msg)
    {
        // 清空子对象
        for (int i = 0; i < challengeItemParent.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // the loop and every old item is removed.
            Destroy(challengeItemParent.GetChild(i).gameObject);
        }

        var rec = JsonHelper.ParseMsg<RecKeChengList>(msg);
        // For any message other than success nothing is added, which leaves the container empty
        // and the prompt hidden.
        if (rec.Message == MsgHelper.Success)
        {
            // 初始化课程内容
            for (int i = 0; i < rec.Data.Count; i++)
            {
                // Each course carries its word list as a nested JSON string, which is parsed
                // separately and passed with the course to the new item.
                var list = JsonHelper.ParseMsg<List<WordStock>>(rec.Data[i].WordStockJson);
                Instantiate(challengeItem, challengeItemParent).GetComponent<CourseItem>().Set(rec.Data[i], list);
            }

            // The prompt appears only for a successful reply that contains zero courses.
            if (rec.Data.Count == 0)
            {
                prompt.SetActive(true);
            }
        }
    }
}
