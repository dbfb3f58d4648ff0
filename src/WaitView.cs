/// <summary>
/// Skips the base Awake, so it registers without being closed at start-up; each Open moves it to
/// the last sibling so it draws over its siblings.
/// </summary>
public class WaitView : View
{
    /// <summary>
    /// 面板初始化
    /// </summary>
    protected override void Awake()
    {
        ViewDic.Add(viewIndex, this);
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
        transform.SetAsLastSibling();
    }
} // class WaitView
