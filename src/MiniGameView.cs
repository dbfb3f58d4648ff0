/*
 * Opens a web page from PostDataHelper.MiniGame and pauses background music. GoBack is handed to
 * webControl as its callback; it closes the view and resumes the music.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 超级大转轮
/// </summary>
public class MiniGameView : View
{
    [SerializeField]
    private WebControl webControl;  // web 控制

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
        // Music pauses after the load call, and only GoBack restarts it.
        webControl.ShowWeb(PostDataHelper.MiniGame, GoBack, false);  // 加载web

        AudioManager.Instance.PauseBg();    // 暂停背景音乐
    }

    protected override void GoBack()
    {
        CloseView();    // 返回

        AudioManager.Instance.PlayBg();     // 切换背景音乐
    }
}
