/*
 * Lists the courses of one category and keeps each category's scroll position in the local
 * database. Refresh sets the title and database row from PostDataHelper.KeChengList.fenlei and
 * requests the list. ResponseCallback rebuilds one CourseItem per course, sizes the content and
 * restores the saved scroll value. Close and GoBack write the current scroll value back to that
 * row, so a category reopens where it was left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holder component for a RecKeChengList; CourseView fetches it from its own GameObject in Awake
/// and exposes it as Asset.
/// </summary>
public class CourseAsset : MonoBehaviour
{
    public RecKeChengList RecKeChengList { get; set; }
}

public class CourseView : View
{
    private CourseAsset asset;
    public CourseAsset Asset { get { return asset; } }

    [SerializeField]
    private GameObject courseItem;
    [SerializeField]
    private Transform courseItemParent;
    [SerializeField]
    private Scrollbar courseSlider;
    /// <summary>
    /// Database row that stores the scroll value for the current category: rows 13 to 18 for
    /// categories "1" to "6".
    /// </summary>
    private int scrollPositionRow;
    [SerializeField]
    private Button returnBtn;

    /// <summary>
    /// Height given to each course item; the content height is this times the course count.
    /// </summary>
    [SerializeField]
    private int itemSize;

    [SerializeField]
    private TextExtra[] texts;
    [SerializeField]
    private Text title;

    protected override void Awake()
    {
        base.Awake();
        asset = GetComponent<CourseAsset>();
        returnBtn.onClick.AddListener(ClickReturnBtn);
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        Refresh();
    }

    protected override void Close()
    {
        // The value is stored as text, and ResponseCallback reads it back with Convert.ToSingle.
        DBHelper.ModifyUserTable(scrollPositionRow, courseSlider.value.ToString());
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
        title.font = fonts[LanguageSettings.CurrentLanguage];
        // Category "4", for example, gives title text "1111" and row 16. An unknown category
        // leaves both the title and the row from the previous open.
        switch (PostDataHelper.KeChengList.fenlei)
        {
            case "1":
                title.text = LanguageSettings.GetText("1108");
                scrollPositionRow = 13;
                break;
            case "2":
                title.text = LanguageSettings.GetText("1109");
                scrollPositionRow = 14;
                break;
            case "3":
                title.text = LanguageSettings.GetText("1110");
                scrollPositionRow = 15;
                break;
            case "4":
                title.text = LanguageSettings.GetText("1111");
                scrollPositionRow = 16;
                break;
            case "5":
                title.text = LanguageSettings.GetText("1112");
                scrollPositionRow = 17;
                break;
            case "6":
                title.text = LanguageSettings.GetText("1113");
                scrollPositionRow = 18;
                break;
            default:
                break;
        }

        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
    }

    protected override void GoBack()
    {
        DBHelper.ModifyUserTable(scrollPositionRow, courseSlider.value.ToString());
        CloseView();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ResponseCallback(string msg)
    {
        // Old items are destroyed before the reply is checked, so a failed reply leaves an empty
        // list. Destroy is deferred to the end of the frame, so the children stay in place while
        // this index loop runs.
        for (int i = 0; i < courseItemParent.transform.childCount; i++)
        {
            Destroy(courseItemParent.GetChild(i).gameObject);
        }
        RecKeChengList rec = JsonHelper.ParseMsg<RecKeChengList>(msg);
        if (rec.Message == MsgHelper.Success)
        {
            RectTransform rect = courseItemParent.GetComponent<RectTransform>();
            // Example: with itemSize 150 and 8 courses the content becomes 1200 high and keeps its
            // width.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, itemSize * rec.Data.Count);

            for (int i = 0; i < rec.Data.Count; i++)
            {
                // Each course carries its word list as a JSON string, which is parsed here and
                // handed to the item together with the course record.
                List<WordStock> ws = JsonHelper.ParseMsg<List<WordStock>>(rec.Data[i].WordStockJson);
                GameObject obj = Instantiate(courseItem,courseItemParent);
                obj.GetComponent<CourseItem>().Set(rec.Data[i], ws);
            }
            // Restores the saved scroll value for this category, or sets 1 when the row has none.
            User user = DBHelper.DynamicQuery<User>(scrollPositionRow);
            if (user != null)
            {
                courseSlider.value = Convert.ToSingle(user.Status);
            }
            else
            {
                courseSlider.value = 1;
            }
        }
        else if (rec.Message == MsgHelper.ParaError)
        {
            // GoBack saves the scroll value and closes this view before the login prompt opens.
            GoBack();
            OpenViewNoStack(ViewIndex.LoginPrompt);
        }
    }
}
