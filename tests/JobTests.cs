/*
 * Runs each job a user does in the app end to end: a Player process is driven by commands, and its
 * printed views, screen stack, local user rows and server replies are checked. LoggedIn is the
 * common start for jobs that need an account: it registers a fresh phone through Backend, then
 * logs in through the Player's views. Jobs that check what survives a restart dispose one Player
 * and start another on the same DataFolder, and some read or set user table rows directly to see
 * what the app stored. Timed behaviour, such as the splash, prompts and story acts, is checked by
 * waits on either side of the expected moment.
 */
using Xunit;
using static Player;

/// <summary>One test a job of JOBS.md, run from the Player as a user runs it.</summary>
public class JobTests
{
    /// <summary>A Player at Home, logged in by phone as a new user.</summary>
    internal static Player LoggedIn(out string phone, string nickName = "李雷", string args = "")
    {
        // A new number on every call, so no two tests log in as the same user.
        phone = Backend.NewPhone();
        Backend.Register(phone, nickName, "pw1234");
        var p = new Player(args: args);
        p.Start();
        p.LogIn(phone, "pw1234");
        // LogIn does not wait for the server; this wait lets the app reach Home as a logged-in
        // user.
        p.Do("wait 0.1");
        return p;
    }

    [Fact]
    public void Job01_SplashForEightAndAHalfSecondsThenHomeWithMusic()
    {
        using var p = new Player();
        // The splash lasts 8.5 seconds: still Start at 8.4, Home at 8.6, which is 8.4 plus the
        // next 0.2.
        Assert.Equal(new[] { "Start" }, Screens(p.Do("wait 8.4", "show")));
        var home = p.Do("wait 0.2", "show");
        Assert.Equal(new[] { "Home" }, Screens(home));
        Assert.Contains("[music] playing volume=1 mute=False", home);
    }

    [Fact]
    public void Job02_HomeAsVisitorInTheDeviceLanguage()
    {
        // --lang en sets the device language, so the visitor's nickname and labels come out in
        // English; touxiang_04 is the avatar a user without a head image gets, as Job20 also
        // shows.
        using var p = new Player(args: "--lang en");
        var home = p.Start();
        Assert.Contains("Home/nickName: \"Visitor\"", home);
        Assert.Contains("Home/1101: \"World Challenge\"", home);
        Assert.Contains("Home/avatarImg: <image touxiang_04.png 157x157>", home);
    }

    [Fact]
    public void Job03_RestartLogsInAgainFromTheStoredRows()
    {
        string phone = Backend.NewPhone();
        string id = Backend.Register(phone, "王小明同学", "pw1234");
        // The head image is changed on the server before the first Player logs in.
        Backend.Post("/Api/v1/User/UpdateHeadImg", "{\"userId\":\"" + id + "\",\"headImg\":\"" + Backend.Url + "/img/touxiang_03.png\"}");
        string folder;
        using (var first = new Player())
        {
            first.Start();
            first.LogIn(phone, "pw1234");
            folder = first.DataFolder;
        }
        Backend.Restart();
        using var again = new Player(folder);
        var home = again.Start();
        // A five-character nickname is cut to four plus an ellipsis: 王小明同学 becomes 王小明同....
        Assert.Contains("Home/nickName: \"王小明同...\"", home);
        Assert.Contains("Home/avatarImg: <image touxiang_03.png", home);
    }

    [Fact]
    public void Job04_VisitorIsAskedToLogIn()
    {
        using var p = new Player();
        p.Start();
        foreach (var button in new[] { "worldChallengeBtn", "messageBtn", "avatarBtn" })
        {
            // Each button sends a visitor to the login prompt; returnBtn closes it so the next
            // button starts from Home alone.
            Assert.Equal(new[] { "Home", "LoginPrompt" }, Screens(p.Do("click Home/" + button, "show")));
            p.Do("click LoginPrompt/returnBtn");
        }
        Assert.Equal(new[] { "Home", "Login" }, Screens(p.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "show")));
    }

    [Fact]
    public void Job05_PhoneLoginStoresTheLoginAndShowsTheNickname()
    {
        using var p = LoggedIn(out string phone);
        var home = p.Show();
        Assert.Equal(new[] { "Home" }, Screens(home));
        Assert.Contains("Home/nickName: \"李雷\"", home);
        // After a phone login, row 1 holds the login type, rows 2 and 3 the phone and password,
        // row 5 reads 1 and row 11 holds the nickname.
        Assert.Equal(new[] { LoginTypeStr.Phone, phone, "pw1234", "1", "李雷" }, new[] { p.Row(1), p.Row(2), p.Row(3), p.Row(5), p.Row(11) });
    }

    [Fact]
    public void Job06_RegisterKeepsTheFieldsAcrossTheTermsAndLogsIn()
    {
        string phone = Backend.NewPhone();
        using var p = new Player();
        p.Start();
        // Every field and the agreement are filled and a code is requested before visiting the
        // terms, so the back step must keep all of them.
        p.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/createAccountBtn",
            "type Register/nicknameInput 韩梅梅", "type Register/phoneInput " + phone, "type Register/passwordInput pw1234",
            "type Register/confirmPasswordInput pw1234", "toggle Register/agreeToggle", "click Register/smsBtn");
        Assert.Contains("服务协议与版权声明", p.Do("click Register/serviceBtn", "show"));
        var kept = p.Do("back", "show");
        Assert.Contains("Register/nicknameInput: [韩梅梅]", kept);
        Assert.Contains("Register/agreeToggle: (on)", kept);
        // The code is typed only after the detour, so the request made before it must still count.
        var home = p.Do("type Register/smsInput " + Backend.Code(phone, "regist"), "click Register/confirmBtn", "show");
        Assert.Contains("FadePrompt/prompt: \"注册成功\"", home);
        Assert.Contains("Home/nickName: \"韩梅梅\"", home);
        Assert.Equal("1", p.Row(5));
    }

    [Fact]
    public void Job07_PasswordResetThenLoginWithTheNewPassword()
    {
        string phone = Backend.NewPhone();
        Backend.Register(phone, "林涛", "old111");
        using var p = new Player();
        p.Start();
        var sent = p.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/forgetPasswordBtn",
            "type Password/phoneInput " + phone, "click Password/smsBtn", "show");
        // The code button confirms that a code was sent.
        Assert.Contains("Password/curPrompt/promptText: \"验证码已发送，请注意查收\"", sent);
        var done = p.Do("type Password/smsInput " + Backend.Code(phone, "findpwd"), "type Password/passwordInput new222",
            "type Password/confirmPasswordInput new222", "click Password/confirmBtn", "show");
        Assert.Contains("FadePrompt/prompt: \"密码设置成功\"", done);
        // After the reset the login view stays open under the success prompt, so the next commands
        // type straight into it.
        Assert.Equal(new[] { "Home", "Login", "FadePrompt" }, Screens(done));
        Assert.Contains("Home/nickName: \"林涛\"", p.Do("type Login/account " + phone, "type Login/password new222", "click Login/loginBtn", "wait 0.1", "show"));
    }

    [Fact]
    public void Job08_WeChatLoginOfABoundAndOfAnUnboundIdentity()
    {
        string openId = "wx-" + Backend.NewPhone();
        // No server user is bound to this openId yet, so WeChat login leads to BindPhone.
        using (var unbound = new Player(openId: openId))
        {
            unbound.Start();
            var bind = unbound.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/wechatLoginBtn", "wait 0.1", "show");
            Assert.Equal(new[] { "Home", "BindPhone" }, Screens(bind));
        }
        // Binding the openId to a new phone user makes a second Player's WeChat login finish on
        // Home; wait 0.2 lets it complete.
        Backend.Bind(Backend.NewPhone(), openId, "张微");
        using var p = new Player(openId: openId);
        p.Start();
        var home = p.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/wechatLoginBtn", "wait 0.2", "show");
        Assert.Equal(new[] { "Home", "FadePrompt" }, Screens(home));
        Assert.Contains("FadePrompt/prompt: \"登录成功\"", home);
        Assert.Contains("Home/nickName: \"张微\"", home);
        // After a WeChat login row 1 holds the WeChat type and row 10 the openId.
        Assert.Equal(new[] { LoginTypeStr.WeChat, "1", openId }, new[] { p.Row(1), p.Row(5), p.Row(10) });
    }

    [Fact]
    public void Job09_BindPhoneLogsInWithTheStoredNicknameOverride()
    {
        string openId = "wx-" + Backend.NewPhone(), phone = Backend.NewPhone();
        var p = new Player(openId: openId);
        // The Player is never started: this wait only lets it create its working database before
        // it is disposed, so rows can be written into it.
        p.Do("wait 0.1");
        p.Dispose();
        // Rows 20 and 22 are written while no Player runs; with row 20 at 1, the nickname shown
        // after binding must be the one in row 22.
        p.SetRow(20, "1");
        p.SetRow(22, "小红帽");
        using var again = new Player(p.DataFolder, openId: openId);
        again.Start();
        again.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/wechatLoginBtn", "wait 0.1",
            "type BindPhone/phoneInput " + phone, "click BindPhone/smsBtn");
        var home = again.Do("type BindPhone/smsInput " + Backend.Code(phone, "BindMobile"), "click BindPhone/confirmBtn", "show");
        Assert.Contains("FadePrompt/prompt: \"登录成功\"", home);
        Assert.Contains("Home/nickName: \"小红帽\"", home);
        Assert.Equal(openId, again.Row(10));
    }

    [Fact]
    public void Job10_CourseListAndItsStoredScrollPosition()
    {
        using var p = LoggedIn(out _);
        var list = p.Do("click Home/courseBtn02", "show");
        Assert.Contains("Course/title: \"数字\"", list);
        Assert.Contains("courseName: \"一二三\"", list);
        Assert.Contains("wordBtn(Clone)#2: \"中\"", list);
        // Sliding to 0.3 and returning stores 0.3 in row 14.
        p.Do("slide Course/courseSlider 0.3", "click Course/returnBtn");
        Assert.Equal("0.3", p.Row(14));
        // The second course button opens the list at that stored position.
        Assert.Contains("Course/courseSlider: =0.3", p.Do("click Home/courseBtn02Copy", "show"));
        // courseBtn06 opens no list and only shows a coming-soon prompt.
        Assert.Contains("FadePrompt/prompt: \"敬请期待\"", p.Do("click Course/returnBtn", "click Home/courseBtn06", "show"));
    }

    [Fact]
    public void Job11_WordVideoPlaysPausesSeeksAndCloses()
    {
        using var p = LoggedIn(out _);
        // Word 1 of course item 1 plays video 6 of the jianti set; after wait 1 its time reads
        // under ten seconds of 60.
        var playing = p.Do("click Home/courseBtn01", "click Course/CourseItem(Clone)#1/wordParent/wordBtn(Clone)#1", "wait 1", "show");
        Assert.Matches(@"Vedio/mediaPlayer: video " + Backend.Url + @"/video/jianti/6\.mp4 \d\.\ds/60s playing", playing);
        Assert.Contains("Vedio/cover: <image cover_jianti_6.png", playing);
        // Background music stops while the video plays and comes back when it closes.
        Assert.Contains("[music] stopped", playing);
        // Pausing, then sliding to 0.5 of a 60 second video, seeks to 30.0 seconds and stays
        // paused with the play button shown.
        var paused = p.Do("click Vedio/pauseBtn", "slide Vedio/process 0.5", "show");
        Assert.Contains("30.0s/60s paused", paused);
        Assert.Contains("Vedio/playBtn: <button>", paused);
        // Rewind goes back near the start and plays again.
        Assert.Matches(@"0\.\ds/60s playing", p.Do("click Vedio/rewindBtn", "show"));
        var closed = p.Do("click Vedio/closeBtn", "show");
        Assert.Equal(new[] { "Home", "Course" }, Screens(closed));
        Assert.Contains("[music] playing", closed);
    }

    [Fact]
    public void Job12_WorldChallengeTabsListTheirCourses()
    {
        using var p = LoggedIn(out _);
        Assert.Contains("courseName: \"人与口\"", p.Do("click Home/worldChallengeBtn", "show"));
        // Switching tabs changes both the title and the course list.
        var tab = p.Do("toggle WorldChallenge/toggle03", "show");
        Assert.Contains("WorldChallenge/title: \"自然\"", tab);
        Assert.Contains("courseName: \"日月天\"", tab);
        Assert.DoesNotContain("人与口", tab);
        // The tabs share one group, so turning toggle03 on turns toggle01 off.
        Assert.Contains("WorldChallenge/toggle01: (off)", tab);
        // toggle06 has no courses and shows a bilingual empty prompt.
        Assert.Contains("WorldChallenge/prompt: \"暂无课程 / No courses yet\"", p.Do("toggle WorldChallenge/toggle06", "show"));
    }

    [Fact]
    public void Job13_MiniGameOpensAfterTheFourActStory()
    {
        using var p = LoggedIn(out _);
        string userId = "userid=";
        // The web page loads as soon as the story starts, placed at x=-1919, with courseid 2, the
        // user id and the CN language.
        var act1 = p.Do("click Home/worldChallengeBtn", "click WorldChallenge/ChallengeItem(Clone)#1/courseBtn", "show");
        Assert.Equal(new[] { "Home", "MiniGame", "Act1" }, Screens(act1));
        Assert.Matches(@"\[web\] https://game\.example/\?courseid=2&" + userId + @"\d+&yuyan=CN shown x=-1919", act1);
        Assert.Contains("[audio] act1Aside", act1);
        // The first act gives way to the second after 14 seconds.
        Assert.Contains("Act2", Screens(p.Do("wait 14", "show")));
        var act4 = p.Do("click Act2/skipBtn", "click Act3/skipBtn", "show");
        Assert.Equal(new[] { "Home", "MiniGame", "Act4" }, Screens(act4));
        // Skipping the last act starts the game by RunStart() and moves the page to x=0.
        var game = p.Do("click Act4/skipBtn", "show");
        Assert.Contains("EvaluateJavaScript RunStart();", game);
        Assert.Contains("shown x=0", game);
        // The page's close link returns to the challenge list and restarts the music.
        var back = p.Do("web uniwebview://close", "show");
        Assert.Equal(new[] { "Home", "WorldChallenge" }, Screens(back));
        Assert.Contains("[music] playing", back);
    }

    [Fact]
    public void Job14_CharacterLibraryPagesSearchesAndEnds()
    {
        using var p = new Player();
        p.Start();
        var first = p.Do("click Home/fontLibBtn", "show");
        // The first page holds 30 items, #0 to #29.
        Assert.Contains("CharacterItem(Clone)#29/hanzi", first);
        Assert.DoesNotContain("CharacterItem(Clone)#30", first);
        // Scrolling to the bottom, value 0, starts loading the next page with a loading prompt.
        Assert.Contains("FontLib/curPrompt/promptText: \"加载中...\"", p.Do("slide FontLib/scrollbar 0", "show"));
        // After 0.6 seconds items up to #35 are in the list and the item parent reports height
        // 1200.
        var more = p.Do("wait 0.6", "show");
        Assert.Contains("CharacterItem(Clone)#35/hanzi: \"白\"", more);
        Assert.Contains("FontLib/characterItemParent: height=1200", more);
        // Another 0.6 seconds finds nothing more and shows the reached-the-end prompt.
        Assert.Contains("FontLib/curPrompt/promptText: \"已经到底了\"", p.Do("wait 0.6", "show"));
        var found = p.Do("type FontLib/searchCondition 水", "click FontLib/searchBtn", "show");
        // A single match prints with no #index.
        Assert.Contains("CharacterItem(Clone)/hanzi: \"水\"", found);
        Assert.Contains("CharacterItem(Clone)#29/hanzi", p.Do("click FontLib/cancelBtn", "show"));
        // A character with no match shows the no-data image.
        Assert.Contains("FontLib/noDataImage", p.Do("type FontLib/searchCondition 龙", "click FontLib/searchBtn", "show"));
    }

    [Fact]
    public void Job15_CharacterDetailShowsTheCharacterAndRaisesItsPlayCount()
    {
        using var p = new Player();
        p.Start();
        // Item 14 is 马; wait 0.5 lets its detail load.
        var detail = p.Do("click Home/fontLibBtn", "click FontLib/CharacterItem(Clone)#14/itemBtn", "wait 0.5", "show");
        Assert.Contains("FontDetail/hanzi: \"马\"", detail);
        Assert.Contains("FontDetail/paraphrase: \"mǎ：一种家畜。\"", detail);
        Assert.Contains("FontDetail/words: \"马车 小马\"", detail);
        Assert.Contains("FontDetail/1201: \"播放0次\"", detail);
        Assert.Contains("vedioControl/mediaPlayer: video " + Backend.Url + "/video/jianti/15.mp4", detail);
        Assert.Contains("vedioControl/vedioRectMaxParent/avProVedioRect", p.Do("click FontDetail/maxBtn", "show"));
        // After its video was shown, enlarged and shrunk, reopening the same item reads a play
        // count of 1.
        Assert.Contains("FontDetail/1201: \"播放1次\"", p.Do("click FontDetail/minBtn", "click FontDetail/returnBtn", "click FontLib/CharacterItem(Clone)#14/itemBtn", "show"));
    }

    [Fact]
    public void Job16_WeChatShareFromTheDetailPage()
    {
        using var p = new Player();
        p.Start();
        // shareBtn opens the WXShare view over the detail page.
        p.Do("click Home/fontLibBtn", "click FontLib/CharacterItem(Clone)#0/itemBtn", "click FontDetail/shareBtn");
        var shared = p.Do("click WXShare/timelineBtn", "wait 0.1", "show");
        // The first argument is 1 for the timeline button; the trailing byte[ is matched by its
        // start only.
        Assert.Contains("[Android] ShareWebPage(1, http://app.example/app/index.html, 学懂汉字精品课程, 学懂汉字,爱上学中文, byte[", shared);
        Assert.Contains("FadePrompt/prompt: \"分享成功\"", shared);
        // The share view has closed after the success prompt.
        Assert.DoesNotContain("WXShare", Screens(shared));
    }

    [Fact]
    public void Job17_MallPageAndItsPaymentsAnsweredUnpaid()
    {
        using var p = LoggedIn(out _, args: "--lang en");
        var mall = p.Do("click Home/mallBtn", "show");
        // The mall page gets the language EN, the user id and a ten-digit random value.
        Assert.Matches(@"\[web\] " + Backend.Url + @"/HTML/index\.html\?yuyan=EN&userid=\d+&randomValue=\d{10} shown", mall);
        // A WXPay link starts a WeChat payment on Android for that order.
        var wx = p.Do("web uniwebview://WXPay?orderRecId=A7&paytype=1", "wait 0.1");
        Assert.Contains("[Android] WechatPay(1900000001, prepay-A7, Sign=WXPay", wx);
        var pay = p.Do("web uniwebview://webCallU3d?orderRecId=A8&paytype=2", "wait 0.1");
        Assert.Contains("[Android] Pay(order=A8&paytype=2", pay);
        // The payment for A8 reports a failed result.
        Assert.Contains("支付结果 : 支付失败", pay);
        // close removes the mall page, leaving Home alone.
        Assert.Equal(new[] { "Home" }, Screens(p.Do("web uniwebview://close", "show")));
    }

    [Fact]
    public void Job18_MessagesByLanguageAndReadOnTheServer()
    {
        // A fixed number, outside the 137 range NewPhone gives, so it cannot clash with generated
        // users.
        Backend.Register("13900000001", "订单用户", "pw1234");
        using var p = new Player(args: "--lang en");
        p.Start();
        p.LogIn("13900000001", "pw1234");
        var list = p.Do("wait 0.1", "click Home/messageBtn", "show");
        Assert.Contains("systemMessageParent/MessageItem(Clone)#0/title: \"Welcome! Learn one character a day.\"", list);
        Assert.Contains("orderMessageParent/MessageItem(Clone)/unread", list);
        var detail = p.Do("click Message/orderMessageParent/MessageItem(Clone)/itemBtn", "show");
        Assert.Contains("MessageDetail/title: \"Order paid\"", detail);
        Assert.Contains("MessageDetail/content: \"Your order A1001 is paid.\"", detail);
        // An order message's detail shows no system title.
        Assert.DoesNotContain("MessageDetail/systemTitle", detail);
        var again = p.Do("click MessageDetail/returnBtn", "wait 0.1", "show");
        // After the detail and wait 0.1, the order message is read, while the system message is
        // still unread.
        Assert.DoesNotContain("orderMessageParent/MessageItem(Clone)/unread", again);
        Assert.Contains("systemMessageParent/MessageItem(Clone)#0/unread", again);
    }

    [Fact]
    public void Job19_SettingsApplyAtOnceAndAreRestoredAtStart()
    {
        using var p = new Player();
        p.Start();
        // musicOpenBtn mutes the music and volumeOpenBtn switches to its closed state, which the
        // restored view shows as volumeCloseBtn.
        var set = p.Do("click Home/settingBtn", "click Setting/musicOpenBtn", "slide Setting/musicSlider 0.5",
            "click Setting/volumeOpenBtn", "slide Setting/volumnSlider 0.3", "show");
        Assert.Contains("[music] playing volume=0.5 mute=True", set);
        // Rows 6 and 8 read 0, row 7 holds the volumn slider's 0.3 and row 9 the music slider's
        // 0.5.
        Assert.Equal(new[] { "0", "0.3", "0", "0.5" }, new[] { p.Row(6), p.Row(7), p.Row(8), p.Row(9) });
        p.Dispose();
        using var again = new Player(p.DataFolder);
        // A new Player on the same folder applies them during Start, before any settings view
        // opens.
        Assert.Contains("[music] playing volume=0.5 mute=True", again.Start());
        var restored = again.Do("click Home/settingBtn", "show");
        Assert.Contains("Setting/volumeCloseBtn", restored);
        Assert.Contains("Setting/volumnSlider: =0.3", restored);
    }

    [Fact]
    public void Job20_PersonalCentreAndLogout()
    {
        using var p = LoggedIn(out string phone, "赵敏");
        var centre = p.Do("click Home/avatarBtn", "show");
        Assert.Contains("PersonalCenter/nickName: \"赵敏\"", centre);
        Assert.Contains("PersonalCenter/phone: \"" + phone + "\"", centre);
        // A user without a head image shows the default touxiang_04.
        Assert.Contains("PersonalCenter/avatarImg: <image touxiang_04.png", centre);
        var home = p.Do("click PersonalCenter/logoutBtn", "show");
        Assert.Equal(new[] { "Home" }, Screens(home));
        Assert.Contains("Home/nickName: \"游客\"", home);
        // Logout sets row 5 to 0 and row 1 to the visitor type.
        Assert.Equal(new[] { "0", LoginTypeStr.Visitor }, new[] { p.Row(5), p.Row(1) });
    }

    [Fact]
    public void Job21_NicknameEditIsStoredAndSentOnReturn()
    {
        using var p = LoggedIn(out _);
        // The nickname is stored when PersonalInfo is left by its return button.
        p.Do("click Home/avatarBtn", "click PersonalCenter/avatarBtn", "type PersonalInfo/nicknameInput 李雷雷", "click PersonalInfo/returnBtn");
        Assert.Equal("李雷雷", p.Row(11));
        p.Dispose();
        using var again = new Player(p.DataFolder);
        // A restart logs in again with the stored nickname.
        Assert.Contains("Home/nickName: \"李雷雷\"", again.Start());
    }

    [Fact]
    public void Job22_AvatarChoiceIsStoredSentAndFetched()
    {
        using var p = LoggedIn(out _);
        // Choosing avatar 2 and confirming returns to PersonalInfo; wait 0.1 lets the server
        // answer.
        var info = p.Do("click Home/avatarBtn", "click PersonalCenter/avatarBtn", "click PersonalInfo/avatarBtn",
            "toggle PersonalAvatar/avatarToggle02", "click PersonalAvatar/confirmBtn", "wait 0.1", "show");
        Assert.Equal(new[] { "Home", "PersonalInfo" }, Screens(info));
        Assert.Contains("PersonalInfo/avatarImg: <image touxiang_02.png", info);
        // Row 4 holds the full server URL of the chosen image.
        Assert.Equal(Backend.Url + "/img/touxiang_02.png", p.Row(4));
        p.Dispose();
        using var again = new Player(p.DataFolder);
        Assert.Contains("Home/avatarImg: <image touxiang_02.png", again.Start());
    }

    [Fact]
    public void Job23_ContactPhoneIsDialled()
    {
        using var p = LoggedIn(out _, args: "--lang en");
        // The contact view shows the hotline, and its confirm button dials it through the Android
        // bridge.
        Assert.Contains("Phone/1404: \"Hotline: 400-800-1234\"", p.Do("click Home/avatarBtn", "click PersonalCenter/callBtn", "show"));
        Assert.Contains("[Android] CallPhone(400-800-1234)", p.Do("click Phone/confirmBtn"));
    }

    [Fact]
    public void Job24_AboutUsAndPolicyTextsByLanguage()
    {
        using var p = LoggedIn(out _, args: "--lang en");
        Assert.Contains("AboutUs/content: \"About us: an app that teaches Chinese characters.\"", p.Do("click Home/avatarBtn", "click PersonalCenter/aboutUsBtn", "show"));
        // Returning from AboutUs reaches PersonalCenter again, whose policy button opens the
        // Service view.
        Assert.Contains("Service/content: \"Terms and copyright: the courses of this app are protected.\"", p.Do("click AboutUs/returnBtn", "click PersonalCenter/policyBtn", "show"));
    }

    [Fact]
    public void TraditionalAndEnglishReadTheirOwnFields()
    {
        using (var tw = new Player(args: "--lang tw"))
        {
            tw.Start();
            // With --lang tw, item 20 is 學, shown with traditional paraphrase, words and synonym.
            var detail = tw.Do("click Home/fontLibBtn", "click FontLib/CharacterItem(Clone)#20/itemBtn", "wait 0.5", "show");
            Assert.Contains("FontDetail/paraphrase: \"xué：學習。\"", detail);
            Assert.Contains("FontDetail/words: \"學生 上學\"", detail);
            Assert.Contains("FontDetail/Synonym: \"習\"", detail);
            // Leaving the detail and the library, then opening Register, reaches the terms and
            // privacy buttons.
            tw.Do("click FontDetail/returnBtn", "click FontLib/returnBtn", "click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/createAccountBtn");
            Assert.Contains("Service/content: \"服務協議與版權聲明：本應用的課程內容受版權保護。\"", tw.Do("click Register/serviceBtn", "show"));
            Assert.Contains("Policy/content: \"隱私政策：我們只保存登錄所需的信息。\"", tw.Do("back", "click Register/privacyBtn", "show"));
        }
        using var en = new Player(args: "--lang en");
        en.Start();
        // The same item in English gives the English paraphrase.
        Assert.Contains("FontDetail/paraphrase: \"xué: learn; study.\"", en.Do("click Home/fontLibBtn", "click FontLib/CharacterItem(Clone)#20/itemBtn", "wait 0.5", "show"));
    }

    [Fact]
    public void Job25_PromptsTimeOutAndTheBackKeyClosesTheTopView()
    {
        using var p = LoggedIn(out _);
        // Scrolling starts a load that shows the Wait view; it is gone 3 seconds later.
        Assert.Contains("Wait", Screens(p.Do("click Home/fontLibBtn", "slide FontLib/scrollbar 0", "show")));
        Assert.DoesNotContain("Wait", Screens(p.Do("wait 3", "show")));
        // back closes the library; wonderfulBtn then shows a prompt that is still up at 1.4
        // seconds and gone at 1.6.
        Assert.Contains("FadePrompt", Screens(p.Do("back", "click Home/wonderfulBtn", "wait 1.4", "show")));
        Assert.DoesNotContain("FadePrompt", Screens(p.Do("wait 0.2", "show")));
        // The third course of tab 5 opens a ChallengePrompt, still shown at 2.9 seconds and gone
        // at 3.1, leaving WorldChallenge on top.
        p.Do("click Home/worldChallengeBtn", "toggle WorldChallenge/toggle05", "click WorldChallenge/ChallengeItem(Clone)#2/courseBtn");
        Assert.Contains("ChallengePrompt", Screens(p.Do("wait 2.9", "show")));
        Assert.Equal(new[] { "Home", "WorldChallenge" }, Screens(p.Do("wait 0.2", "show")));
        // The back key closes the top view, here WorldChallenge.
        Assert.Equal(new[] { "Home" }, Screens(p.Do("back", "wait 0.1", "show")));
    }

    [Fact]
    public void Job26_DemoMenuButtonsLoadTheirLevels()
    {
        // --entry starts the demo menu; each tap at a screen point loads a level, and the last two
        // taps reach the same SocialDemo level.
        using var p = new Player(args: "--entry");
        Assert.Contains("[level] AnalyticsEntry", p.Do("tap 200 150", "show"));
        Assert.Contains("[level] PushDemo", p.Do("tap 640 399", "show"));
        Assert.Contains("[level] SocialDemo", p.Do("tap 150 500", "show"));
        Assert.Contains("[level] SocialDemo", p.Do("tap 200 250", "show"));
    }
}
