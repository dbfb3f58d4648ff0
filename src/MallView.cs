/*
 * Shows the store as a web page. Refresh builds the store request from the user ID and language
 * and passes PostDataHelper.Mall to webControl together with GoBack.
 */
using UnityEngine;

public class MallView : View
{
    [SerializeField]
    private WebControl webControl;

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
        PostDataHelper.GenerateMall(UserHelper.UserID, LanguageSettings.GetLanguage());

        webControl.ShowWeb(PostDataHelper.Mall, GoBack, true);
    }

    protected override void GoBack()
    {
        CloseView();
    }
}
