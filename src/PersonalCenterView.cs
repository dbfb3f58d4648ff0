/*
 * Shows the profile page: the cached avatar sprite, nickname and phone held in UserHelper. Each
 * button either opens another view on the stack or logs out. The policy and about-us buttons first
 * generate setup-info post data, each with its own argument, before opening their views.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleSQL;

public class PersonalCenterView : View
{
    [SerializeField]
    Button returnBtn; //返回键

    [SerializeField]
    Image avatarImg; //图片

    [SerializeField]
    Text nickName; //名字

    [SerializeField]
    Text phone; //手机号

    [SerializeField]
    Button avatarBtn; //头像按钮

    [SerializeField]
    Button callBtn; //联系我们按钮

    [SerializeField]
    Button policyBtn; //政策按钮

    [SerializeField]
    Button aboutUsBtn; //关于我们按钮

    [SerializeField]
    Button logoutBtn; //退出登录按钮
  
    [SerializeField]
    private TextExtra[] texts;  // 需要进行多语言改变的文本

    protected override void Awake() //重写 Awake 方法，为各按钮添加点击监听
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);  // 点击返回键
        avatarBtn.onClick.AddListener(ClickAvatarBtn);  // 点击头像，跳转到个人资料界面
        callBtn.onClick.AddListener(ClickCallBtn);  // 点击联系我们，跳转到联系我们界面
        policyBtn.onClick.AddListener(ClickPolicyBtn);  // 点击政策，跳转到政策界面
        aboutUsBtn.onClick.AddListener(ClickAboutUsBtn);  // 点击关于我们，跳转到关于我们界面
        logoutBtn.onClick.AddListener(ClickLogoutBtn); // 退出登录
    }

    protected override void Open(bool isRefresh = true) //重写父类中的 Open 方法，设置当前 gameObject 为激活状态，并调用 Refresh() 方法
    {
        gameObject.SetActive(true);
        Refresh();
    }

    protected override void Close() //设置当前 gameObject 为关闭状态
    {
        gameObject.SetActive(false);
    }

    protected override void Refresh()
    {
        // Applies the same per-language font, key and size refresh as the other views.
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        // CurrentHeadImg is the sprite that PersonalAvatarView caches after a change, so reopening
        // this view shows the latest avatar.
        avatarImg.sprite = UserHelper.CurrentHeadImg;
        nickName.text = UserHelper.NickName;  // 设置昵称
        phone.text = UserHelper.Phone;  // 设置手机号
    }

    protected override void GoBack() //重写父类中的 GoBack() 方法，调用 CloseView() 方法
    {
        CloseView();
    }

    private void ClickReturnBtn() //定义`ClickReturnBtn()`方法，调用`GoBack()`方法.
    {
        GoBack();
    }

    private void ClickAvatarBtn() //定义`ClickAvatarBtn()`方法,调用`OpenViewInStack()`方法
    {
        OpenViewInStack(ViewIndex.PersonalInfo); //个人资料界面
    }

    private void ClickCallBtn() //定义`ClickCallBtn()`方法,调用`OpenViewInStack()`方法
    {
        OpenViewInStack(ViewIndex.Phone); //联系我们界面
    }

    private void ClickPolicyBtn() //定义`ClickPolicyBtn()`方法,调用`OpenViewInStack()`方法
    {
        // The setup-info post data is built before the view opens; this button passes "1" and the
        // about-us button passes "4".
        PostDataHelper.GenerateSetUpInfo("1");
        OpenViewInStack(ViewIndex.Service); //政策界面:版权声明
    }

    private void ClickAboutUsBtn() //定义`ClickAboutUsBtn()`方法,调用`OpenViewInStack()`方法
    {
        PostDataHelper.GenerateSetUpInfo("4");
        OpenViewInStack(ViewIndex.AboutUs); //政策界面:关于界面
    }

    private void ClickLogoutBtn() //退出登录并返回
    {
        // UserHelper.Logout runs first; the view then closes through the same path as the return
        // button.
        UserHelper.Logout();

        GoBack();
    }

    /// <summary>
    /// 按名称找到头像并赋值
    /// </summary>
    /// <param name="img">名称</param>
    private void SetAvatar(string img)
    {
        // Maps "1" through "4" to the prefabs touxiang_01 through touxiang_04; any other value,
        // null included, falls to touxiang_01.
        switch (img)
        {
            case "1":
                // Resources.Load returns null for a missing prefab, so each name must exist under
                // a Resources folder; the sprite comes from the prefab's Image component.
                avatarImg.sprite = (Resources.Load("touxiang_01") as GameObject).GetComponent<Image>().sprite;

                break;
            case "2":
                avatarImg.sprite = (Resources.Load("touxiang_02") as GameObject).GetComponent<Image>().sprite;

                break;
            case "3":
                avatarImg.sprite = (Resources.Load("touxiang_03") as GameObject).GetComponent<Image>().sprite;

                break;
            case "4":
                avatarImg.sprite = (Resources.Load("touxiang_04") as GameObject).GetComponent<Image>().sprite;

                break;
            default:
                avatarImg.sprite = (Resources.Load("touxiang_01") as GameObject).GetComponent<Image>().sprite;
                break;
        }
    }
}
