/*
 * Checks the error prompts of the login, register, password reset and phone binding views, plus a
 * few visitor and return cases, by driving the Player and reading the prompt text a view prints
 * after a command. Fields keep their values between Prompt calls, so each step changes one input,
 * and the steps follow the order in which a view tests its fields. Server replies are reached by
 * first setting up users through Backend and reading real codes from its console, with Expire used
 * to let a code lapse.
 */
using System.Text.RegularExpressions;
using Xunit;
using static Player;

/// <summary>The prompts and error answers the jobs rest on, from the Player.</summary>
public class ErrorPathTests
{
    /// <summary>Runs the commands and returns the prompt text the view then shows.</summary>
    static string Prompt(Player p, string view, params string[] commands)
    {
        // Appending show makes the views print their state; only text after the last > show is
        // searched, so a prompt printed by an earlier command cannot match.
        string output = p.Do(commands.Append("show").ToArray());
        var match = Regex.Match(output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal)), view + "/curPrompt/promptText: \"(.*)\"");
        // Null when the view prints no prompt line, so Assert.Equal fails on null instead of the
        // lookup throwing.
        return match.Success ? match.Groups[1].Value : null;
    }

    /// <summary>
    /// Sleeps 4 seconds, one past the server's code lifetime, so every code sent before this call
    /// is stale.
    /// </summary>
    static void Expire() { Thread.Sleep((Backend.CodeLifetimeSeconds + 1) * 1000); }

    [Fact]
    public void PhoneLoginPrompts()
    {
        string phone = Backend.NewPhone(), wechatPhone = Backend.NewPhone();
        // One phone user with a password, and one WeChat user bound to a phone who has no
        // password.
        Backend.Register(phone, "甲", "right1");
        Backend.Bind(wechatPhone, "wx-" + wechatPhone, "乙");
        using var p = new Player();
        p.Start();
        p.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn");
        // The password typed in a later step stays in its field while the steps after it change
        // only the account, so the unknown-user and WeChat-only replies come from the server and
        // not from an empty password.
        Assert.Equal("请输入账号", Prompt(p, "Login", "click Login/loginBtn"));
        Assert.Equal("手机号格式不正确", Prompt(p, "Login", "type Login/account 1234", "click Login/loginBtn"));
        Assert.Equal("请输入密码", Prompt(p, "Login", "type Login/account " + phone, "click Login/loginBtn"));
        Assert.Equal("账号或密码错误", Prompt(p, "Login", "type Login/password wrong1", "click Login/loginBtn"));
        Assert.Equal("用户不存在", Prompt(p, "Login", "type Login/account " + Backend.NewPhone(), "click Login/loginBtn"));
        Assert.Equal("该账号未设置密码，请使用微信登录", Prompt(p, "Login", "type Login/account " + wechatPhone, "click Login/loginBtn"));
        // Row 5 reads 1 after a login (Job05) and 0 after logout (Job20); 0 here shows that none
        // of the failed attempts logged in.
        Assert.Equal("0", p.Row(5));
    }

    [Fact]
    public void RegisterChecksInOrderAndServerReplies()
    {
        string taken = Backend.NewPhone(), phone = Backend.NewPhone();
        Backend.Register(taken, "丙", "pw1234");
        using var p = new Player();
        p.Start();
        p.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/createAccountBtn");
        // The code button checks the phone alone: empty, then format, then the server's
        // already-registered reply.
        Assert.Equal("请输入手机号", Prompt(p, "Register", "click Register/smsBtn"));
        Assert.Equal("手机号格式不正确", Prompt(p, "Register", "type Register/phoneInput 2391", "click Register/smsBtn"));
        Assert.Equal("该手机号已注册", Prompt(p, "Register", "type Register/phoneInput " + taken, "click Register/smsBtn"));

        // The confirm button checks nickname, phone format, password, matching passwords and
        // agreement in that order; each step fixes the previous failure and leaves the next one
        // open.
        Assert.Equal("请输入昵称", Prompt(p, "Register", "click Register/confirmBtn"));
        Assert.Equal("手机号格式不正确", Prompt(p, "Register", "type Register/nicknameInput 丁", "type Register/phoneInput 2391", "click Register/confirmBtn"));
        Assert.Equal("请输入密码", Prompt(p, "Register", "type Register/phoneInput " + phone, "click Register/confirmBtn"));
        Assert.Equal("两次输入的密码不一致", Prompt(p, "Register", "type Register/passwordInput pw1234", "type Register/confirmPasswordInput pw12", "click Register/confirmBtn"));
        Assert.Equal("请阅读并同意服务协议和隐私政策", Prompt(p, "Register", "type Register/confirmPasswordInput pw1234", "click Register/confirmBtn"));

        p.Do("toggle Register/agreeToggle", "click Register/smsBtn");
        Assert.Equal("请输入验证码", Prompt(p, "Register", "click Register/confirmBtn"));
        // A five-digit code gets the generic registration failure rather than the wrong-code reply
        // a six-digit code gets.
        Assert.Equal("注册失败", Prompt(p, "Register", "type Register/smsInput 12345", "click Register/confirmBtn"));
        // Picks a six-digit code sure to differ from the one sent: 111111 if the real one happens
        // to be 000000, otherwise 000000.
        string wrong = Backend.Code(phone, "regist") == "000000" ? "111111" : "000000";
        Assert.Equal("验证码错误", Prompt(p, "Register", "type Register/smsInput " + wrong, "click Register/confirmBtn"));
        Expire();
        // The code is the right one but older than the lifetime, so only its age can cause this
        // reply.
        Assert.Equal("验证码已过期", Prompt(p, "Register", "type Register/smsInput " + Backend.Code(phone, "regist"), "click Register/confirmBtn"));
        // The code field still holds the expired code; switching to the taken phone gives the
        // already-registered reply instead.
        Assert.Equal("该手机号已注册", Prompt(p, "Register", "type Register/phoneInput " + taken, "click Register/confirmBtn"));
        Assert.Equal("0", p.Row(5));
    }

    [Fact]
    public void PasswordResetPromptsAndReplies()
    {
        string phone = Backend.NewPhone();
        Backend.Register(phone, "戊", "pw1234");
        using var p = new Player();
        p.Start();
        p.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/forgetPasswordBtn");
        Assert.Equal("请输入手机号", Prompt(p, "Password", "click Password/smsBtn"));
        // Unlike registration, a reset needs a phone the server already knows.
        Assert.Equal("该手机号未注册", Prompt(p, "Password", "type Password/phoneInput " + Backend.NewPhone(), "click Password/smsBtn"));
        Assert.Equal("请输入密码", Prompt(p, "Password", "click Password/confirmBtn"));
        Assert.Equal("两次输入的密码不一致", Prompt(p, "Password", "type Password/passwordInput new111", "click Password/confirmBtn"));
        Assert.Equal("请输入验证码", Prompt(p, "Password", "type Password/confirmPasswordInput new111", "click Password/confirmBtn"));
        // The phone field still holds the unregistered number, for which no code was ever sent, so
        // a well-formed code gets the generic failure.
        Assert.Equal("密码设置失败", Prompt(p, "Password", "type Password/smsInput 123456", "click Password/confirmBtn"));
        p.Do("type Password/phoneInput " + phone, "click Password/smsBtn");
        string wrong = Backend.Code(phone, "findpwd") == "000000" ? "111111" : "000000";
        Assert.Equal("验证码错误", Prompt(p, "Password", "type Password/smsInput " + wrong, "click Password/confirmBtn"));
        Expire();
        Assert.Equal("验证码已过期", Prompt(p, "Password", "type Password/smsInput " + Backend.Code(phone, "findpwd"), "click Password/confirmBtn"));
    }

    [Fact]
    public void BindPhonePromptsAndReplies()
    {
        string openId = "wx-" + Backend.NewPhone(), bound = Backend.NewPhone(), phone = Backend.NewPhone();
        Backend.Bind(bound, "wx-" + bound, "己");
        using var p = new Player(openId: openId);
        p.Start();
        // No user is bound to this openId, so WeChat login leads to BindPhone; wait 0.1 lets that
        // login finish.
        p.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/wechatLoginBtn", "wait 0.1");
        Assert.Equal("请输入手机号", Prompt(p, "BindPhone", "click BindPhone/smsBtn"));
        Assert.Equal("手机号格式不正确", Prompt(p, "BindPhone", "type BindPhone/phoneInput 2391", "click BindPhone/smsBtn"));
        Assert.Equal("该手机号已注册", Prompt(p, "BindPhone", "type BindPhone/phoneInput " + bound, "click BindPhone/smsBtn"));
        // A type command with no text empties the field, so the confirm button starts again from
        // an empty phone.
        Assert.Equal("请输入手机号", Prompt(p, "BindPhone", "type BindPhone/phoneInput", "click BindPhone/confirmBtn"));
        Assert.Equal("手机号格式不正确", Prompt(p, "BindPhone", "type BindPhone/phoneInput 2391", "click BindPhone/confirmBtn"));
        Assert.Equal("请输入验证码", Prompt(p, "BindPhone", "type BindPhone/phoneInput " + phone, "click BindPhone/confirmBtn"));
        // Three digits fail the local format check before any server call.
        Assert.Equal("验证码格式不正确", Prompt(p, "BindPhone", "type BindPhone/smsInput 123", "click BindPhone/confirmBtn"));
        p.Do("click BindPhone/smsBtn");
        string wrong = Backend.Code(phone, "BindMobile") == "000000" ? "111111" : "000000";
        Assert.Equal("验证码错误", Prompt(p, "BindPhone", "type BindPhone/smsInput " + wrong, "click BindPhone/confirmBtn"));
        Expire();
        Assert.Equal("验证码已过期", Prompt(p, "BindPhone", "type BindPhone/smsInput " + Backend.Code(phone, "BindMobile"), "click BindPhone/confirmBtn"));
        // One code request before the expiry and four here make five for this phone; the next
        // request gets the daily limit reply.
        p.Do("click BindPhone/smsBtn", "click BindPhone/smsBtn", "click BindPhone/smsBtn", "click BindPhone/smsBtn");
        Assert.Equal("今日短信次数已达上限", Prompt(p, "BindPhone", "click BindPhone/smsBtn"));
        // Binding the same openId to another phone first makes the confirm fail on the server,
        // even with the newest code, sent moments ago.
        Backend.Bind(Backend.NewPhone(), openId, "庚");
        Assert.Equal("绑定失败", Prompt(p, "BindPhone", "type BindPhone/smsInput " + Backend.Code(phone, "BindMobile"), "click BindPhone/confirmBtn"));
        Assert.Equal("0", p.Row(5));
    }

    [Fact]
    public void VisitorCourseAsksToLogInAndEmptyListsShowTheirImages()
    {
        using (var visitor = new Player())
        {
            visitor.Start();
            // Course buttons also send a visitor to the login prompt.
            Assert.Equal(new[] { "Home", "LoginPrompt" }, Screens(visitor.Do("click Home/courseBtn03", "show")));
        }
        // A new user has system messages but no order messages, so only the order list shows its
        // empty image.
        using var p = JobTests.LoggedIn(out _);
        var messages = p.Do("click Home/messageBtn", "show");
        Assert.Contains("Message/noOrderDataImage", messages);
        Assert.DoesNotContain("Message/noSystemDataImage", messages);
    }

    [Fact]
    public void StoryReturnClosesTheGamePage()
    {
        using var p = JobTests.LoggedIn(out _);
        // wait 1 lets the first act open before its return button is clicked.
        p.Do("click Home/worldChallengeBtn", "click WorldChallenge/ChallengeItem(Clone)#0/courseBtn", "wait 1");
        var back = p.Do("click Act1/returnBtn", "show");
        Assert.Equal(new[] { "Home", "WorldChallenge" }, Screens(back));
        // Job13's story prints both [web] and [audio] lines; here returning prints neither, while
        // the music plays again.
        Assert.DoesNotContain("[web]", back);
        Assert.DoesNotContain("[audio]", back);
        Assert.Contains("[music] playing", back);
    }
}
