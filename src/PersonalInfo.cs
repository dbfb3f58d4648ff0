/*
 * Edits the profile: it shows the cached avatar, nickname and phone. A nickname is saved locally
 * as soon as editing ends. When the user returns, the avatar URL and nickname are sent to the
 * server, and the view closes only when that request's reply arrives. The avatar button opens the
 * preset picker on top of this view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 个人资料
/// </summary>
public class PersonalInfo : View
{
    [SerializeField]
    private Button returnBtn;   // 返回按钮

    [SerializeField]
    private Image avatarImg;    // 头像图片

    [SerializeField]
    private Text phone; // 手机号文本

    [SerializeField]
    private Button avatarBtn;   // 修改头像按钮

    [SerializeField]
    private InputField nicknameInput;   // 昵称输入框

    [SerializeField]
    private TextExtra[] texts;  // 需要进行多语言改变的文本

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
        avatarBtn.onClick.AddListener(ClickAvatarBtn);
        // onEndEdit fires when editing finishes, not on each keystroke, so ChangeNickname sees
        // only the final text.
        nicknameInput.onEndEdit.AddListener(ChangeNickname);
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
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        avatarImg.sprite = UserHelper.CurrentHeadImg;
        // Assigning text in code raises onValueChanged, not onEndEdit, so this line does not call
        // ChangeNickname.
        nicknameInput.text = UserHelper.NickName;    // 设置昵称
        phone.text = UserHelper.Phone;  // 设置号码
    }

    protected override void GoBack()
    {
        CloseView();    // 返回
    }

    /// <summary>
    /// 点击返回按钮
    /// </summary>
    private void ClickReturnBtn()
    {
        // 向服务端发送当前昵称
        Debug.Log("向服务端发送新的昵称:" + UserHelper.NickName); 

        // Sends the cached head image and nickname together, so an unchanged avatar is sent again
        // as is. The device type is always "android", whatever the device.
        PostDataHelper.GenerateUserInfoEdit(UserHelper.HeadImgUrl, UserHelper.NickName, UserHelper.UserID, UserHelper.LastLoginID, "android");
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.UserInfoEdit, UrlHelper.UserInfoEdit, ResponseCallback));
    }

    /// <summary>
    /// 服务器编辑请求响应回调
    /// </summary>
    /// <param name="msg">服务器返回数据</param>
    private void ResponseCallback(string msg)
    {
        // The reply is not read; any response closes the view.
        GoBack();
    }

    /// <summary>
    /// 点击修改头像按钮
    /// </summary>
    private void ClickAvatarBtn()
    {
        OpenViewInStack(ViewIndex.PersonalAvatar);  // 打开个人修改头像界面
    }

    private void ChangeNickname(string nickname)
    {
        UserHelper.NickName = nickname;     //编辑昵称
        // Phone login writes the nickname under 11. WeChat login writes "1" under 20 and the
        // nickname under 22. Any other login type changes only UserHelper.
        if (UserHelper.LoginType == LoginTypeStr.Phone)
        {
            DBHelper.ModifyUserTable(11, nickname);
        }
        else if(UserHelper.LoginType == LoginTypeStr.WeChat)
        {
            DBHelper.ModifyUserTable(20, "1");
            DBHelper.ModifyUserTable(22, nickname);
        }
    }
}
