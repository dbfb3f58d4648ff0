/*
 * Sets up two SimpleSQL databases once for the whole process, then checks the app's own classes
 * through what they visibly produce. The areas covered are view stack navigation, database
 * helpers, language lookup, login persistence, text helpers, regex patterns, request builders and
 * a timeline clip. View keeps static state (ViewDic, refreshAction, the open stack), so its test
 * holds a lock on typeof(View) while it runs. Tests that change static values, such as
 * CurrentLanguage, UserHelper IDs and refreshAction, put them back afterwards so the other tests
 * see the defaults.
 */
using System.Reflection;
using SimpleSQL;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

/// <summary>The rules the jobs rest on, run in this process through the app's own classes.</summary>
public class RuleTests
{
    static RuleTests()
    {
        // The working folder is deleted before the managers are created, so rows written by an
        // earlier run do not carry over.
        string folder = Path.Combine(AppContext.BaseDirectory, "rule-tests-db");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        foreach (var name in new[] { "StaticDb", "DynamicDb" })
        {
            // The tag equals the name, so the two objects are tagged "StaticDb" and "DynamicDb".
            var go = new GameObject(name) { tag = name };
            var db = go.AddComponent<SimpleSQLManager>();
            db.databaseFile = Path.Combine(AppContext.BaseDirectory, name + ".sql");
            db.workingFolder = folder;
        }
    }

    /// <summary>A view that records how it was opened.</summary>
    class Probe : View
    {
        /// <summary>
        /// Each call to Open appends its isRefresh argument, so the tests can read back the order
        /// in which the view was opened and how.
        /// </summary>
        public List<bool> Opens = new List<bool>();
        protected override void Open(bool isRefresh = true) { gameObject.SetActive(true); Opens.Add(isRefresh); }
        protected override void Close() { gameObject.SetActive(false); }
    }

    static Probe NewView(ViewIndex index)
    {
        var go = new GameObject(index.ToString());
        // Unity delays Awake until the object is active, so the view's index is set through
        // reflection before the object is switched on.
        go.SetActive(false);
        var view = go.AddComponent<Probe>();
        // viewIndex is a non-public instance field of View; renaming it makes GetField return null
        // and this call throw.
        typeof(View).GetField("viewIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, index);
        go.SetActive(true);
        return view;
    }

    [Fact]
    public void ViewStack_SameTopRefreshes_CloseReopensBelowWithoutRefresh_EmptyStackRunsRefreshAction()
    {
        lock (typeof(View))
        {
            View.CloseAllView();
            View.ViewDic.Clear();
            var below = NewView(ViewIndex.Course);
            var top = NewView(ViewIndex.Vedio);
            int refreshed = 0;
            View.refreshAction = () => refreshed++;

            // Opening the index already on top calls Open again with isRefresh true, so top.Opens
            // becomes [true, true]. Opening Vedio over Course hides Course.
            View.OpenViewInStack(ViewIndex.Course);
            View.OpenViewInStack(ViewIndex.Vedio);
            View.OpenViewInStack(ViewIndex.Vedio);
            Assert.Equal(new[] { true, true }, top.Opens);
            Assert.False(below.gameObject.activeSelf);

            // Closing the top view reopens the one below with isRefresh false, so below.Opens
            // becomes [true, false]. refreshAction is not run while a view is still open.
            View.CloseView();
            Assert.Equal(new[] { true, false }, below.Opens);
            Assert.False(top.gameObject.activeSelf);
            Assert.Equal(0, refreshed);
            // Closing the last view empties the stack, and that runs refreshAction once.
            View.CloseView();
            Assert.Equal(1, refreshed);

            View.OpenViewInStack(ViewIndex.Course);
            View.OpenViewInStack(ViewIndex.Vedio);
            // CloseAllViewInStack hides both views and also runs refreshAction, which brings the
            // count to 2.
            View.CloseAllViewInStack();
            Assert.False(below.gameObject.activeSelf || top.gameObject.activeSelf);
            Assert.Equal(2, refreshed);
            View.refreshAction = null;
        }
    }

    [Fact]
    public void DBHelper_UpsertsCleansAndReturnsNullOnBadQueries()
    {
        // ModifyUserTable inserts when the id is missing and updates when it is present, so after
        // two calls there is a single row holding "b".
        DBHelper.ModifyUserTable(30, "a");
        Assert.Equal("a", DBHelper.DynamicQuery<User>(30).Status);
        DBHelper.ModifyUserTable(30, "b");
        Assert.Single(DBHelper.DynamicQueryAll<User>("select * from user where id = 30"));
        Assert.Equal("b", DBHelper.DynamicQuery<User>(30).Status);
        DBHelper.CleanUserTable(30);
        Assert.Null(DBHelper.DynamicQuery<User>(30));
        // Deleting id 30 after it is already gone is expected not to throw.
        DBHelper.Delete<User>(30);
        // A query on a missing table returns null, not an empty result and not an exception.
        Assert.Null(DBHelper.StaticQuery<User>("select * from nosuchtable"));
        Assert.Null(DBHelper.StaticQueryAll<User>("select * from nosuchtable"));
        Assert.Null(DBHelper.DynamicQueryAll<User>("select * from nosuchtable"));
    }

    [Fact]
    public void LanguageSettings_GetTextByLanguageAndTheServerCode()
    {
        int before = LanguageSettings.CurrentLanguage;
        var texts = new List<string>();
        // Languages 0, 1 and 2 map to CN, EN and TW, and key "1105" gives a different text in
        // each.
        for (int language = 0; language < 3; language++)
        {
            LanguageSettings.CurrentLanguage = language;
            texts.Add(LanguageSettings.GetText("1105") + "/" + LanguageSettings.GetLanguage());
        }
        LanguageSettings.CurrentLanguage = before;
        Assert.Equal(new[] { "游客/CN", "Visitor/EN", "遊客/TW" }, texts);
        // An unknown key comes back unchanged.
        Assert.Equal("9999", LanguageSettings.GetText("9999"));
    }

    [Fact]
    public void LoginStatus_StoresTheRowsAndRebuildsTheAutomaticLogin()
    {
        // A phone login writes rows 1 to 5 and row 11: "2" in row 1, then the phone number,
        // password, head image, "1" in row 5, and the name in row 11.
        LoginStatus.LoginSuccess(LoginTypeStr.Phone, "5", "韩梅梅", "head.png", "13800000000", "pw1");
        Assert.Equal(new[] { "2", "13800000000", "pw1", "head.png", "1", "韩梅梅" },
            new[] { 1, 2, 3, 4, 5, 11 }.Select(id => DBHelper.DynamicQuery<User>(id).Status));
        // Login is cleared first, so the assert shows that RestoreLogin rebuilds it from the
        // stored rows plus SystemInfo.deviceUniqueIdentifier.
        PostDataHelper.Login = null;
        LoginStatus.RestoreLogin();
        Assert.Equal("13800000000/pw1/" + SystemInfo.deviceUniqueIdentifier, PostDataHelper.Login.userName + "/" + PostDataHelper.Login.pwd + "/" + PostDataHelper.Login.deviceToken);

        // A third-party login sets row 1 to "3", puts the identity in row 10 and the nickname in
        // row 12, and fills LoginFastNew.
        LoginStatus.ThirdPartyLoginSuccess(LoginTypeStr.WeChat, "6", "微信名", "wx.png", "13800000001", "openid-1");
        Assert.Equal(new[] { "3", "1", "openid-1", "微信名" }, new[] { 1, 5, 10, 12 }.Select(id => DBHelper.DynamicQuery<User>(id).Status));
        Assert.Equal("openid-1/微信名", PostDataHelper.LoginFastNew.identity + "/" + PostDataHelper.LoginFastNew.nickName);
        // After row 20 is set to "1", RestoreLogin takes the nickname from row 22.
        DBHelper.ModifyUserTable(20, "1");
        DBHelper.ModifyUserTable(22, "改过的名字");
        LoginStatus.RestoreLogin();
        Assert.Equal("改过的名字", PostDataHelper.LoginFastNew.nickName);
        DBHelper.CleanUserTable(20);
    }

    [Fact]
    public void JsonHelper_DecodesUnicodeAndEntitiesAndCountsRows()
    {
        // Entities are decoded and tags are stripped, including the <b> that appears once
        // &lt;b&gt; is decoded. This leaves "人&x é".
        Assert.Equal("人&x é", JsonHelper.Unicode2String("\\u4eba&amp;&lt;b&gt;<p>x</p><br /> &eacute;"));
        // The two characters backslash and n count as a line break, and an empty string still
        // counts as one row.
        Assert.Equal(2, JsonHelper.CalculateRow("a\\nb"));
        Assert.Equal(1, JsonHelper.CalculateRow(""));
        // With width 10, 25 characters take 3 rows, and "abc" after the break is one more row
        // because the tags are not counted, giving 4.
        Assert.Equal(4, JsonHelper.CalculateRow(new string('字', 25) + "\\n<b>abc</b>", 10));
    }

    [Fact]
    public void RegexHelper_MobileAndSmsPatterns()
    {
        // Only 11 digits starting with 13 are accepted here. A second digit of 2, or a 10-digit
        // number, is rejected.
        Assert.Matches(RegexHelper.MobileNumber, "13912345678");
        Assert.DoesNotMatch(RegexHelper.MobileNumber, "12912345678");
        Assert.DoesNotMatch(RegexHelper.MobileNumber, "1391234567");
        // An SMS code is six digits, and it may have a leading zero.
        Assert.Matches(RegexHelper.SmsNumber, "012345");
        Assert.DoesNotMatch(RegexHelper.SmsNumber, "12345a");
    }

    [Fact]
    public void PostDataHelper_CopiesTheUserOnEveryReadAndOrdersUrlArguments()
    {
        // KeChengList is read after UserID changes and still shows the new values, so it is
        // rebuilt from UserHelper on each read. The page size is 50.
        PostDataHelper.GenerateKeChengList("3");
        UserHelper.UserID = "9";
        UserHelper.LastLoginID = "session-9";
        Assert.Equal("3/9/session-9/50", PostDataHelper.KeChengList.fenlei + "/" + PostDataHelper.KeChengList.userId + "/"
            + PostDataHelper.KeChengList.lastLoginId + "/" + PostDataHelper.KeChengList.page.PageSize);
        UserHelper.UserID = string.Empty;
        UserHelper.LastLoginID = string.Empty;

        PostDataHelper.GenerateMall("7", "EN");
        // The Mall query orders its arguments as yuyan, userid, then a numeric randomValue, while
        // MiniGame orders them as courseid, userid, yuyan.
        Assert.Matches(@"/HTML/index\.html\?yuyan=EN&userid=7&randomValue=\d+$", PostDataHelper.Mall);
        PostDataHelper.GenerateMiniGame("12", "7", "TW");
        Assert.EndsWith("?courseid=12&userid=7&yuyan=TW", PostDataHelper.MiniGame);
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // GetTimeStamp gives seconds by default and milliseconds when passed false. The range of
        // one second either side allows for crossing a second boundary.
        Assert.InRange(PostDataHelper.GetTimeStamp(), now - 1, now + 1);
        Assert.InRange(PostDataHelper.GetTimeStamp(false) / 1000, now - 1, now + 1);
    }

    [Fact]
    public void Job27_FlipClipGivesEachPlayableItsOwnValuesAndNoCaps()
    {
        var clip = new SpineSkeletonFlipClip();
        clip.template.flipX = true;
        var graph = new PlayableGraph();
        // Each CreatePlayable call yields its own behaviour copied from the template. Setting
        // first.flipY changes neither the second behaviour nor the template.
        var first = ((ScriptPlayable<SpineSkeletonFlipBehaviour>)clip.CreatePlayable(graph, null)).GetBehaviour();
        var second = ((ScriptPlayable<SpineSkeletonFlipBehaviour>)clip.CreatePlayable(graph, null)).GetBehaviour();
        first.flipY = true;
        Assert.True(second.flipX);
        Assert.False(second.flipY || clip.template.flipY);
        Assert.Equal(ClipCaps.None, clip.clipCaps);
    }
}
