/// <summary>
/// 面板类型: every view in the scene has its own member.
/// </summary>
public enum ViewIndex
{
    Start,
    Home,
    Wait,
    LoginPrompt,
    FadePrompt,
    Prompt,
    ChallengePrompt,
    Login,
    Register,
    Password,
    BindPhone,
    Service,
    Policy,
    Course,
    Vedio,
    WorldChallenge,
    MiniGame,
    Act1,
    Act2,
    Act3,
    Act4,
    FontLib,
    FontDetail,
    WXShare,
    Mall,
    Message,
    MessageDetail,
    Setting,
    PersonalCenter,
    PersonalInfo,
    PersonalAvatar,
    Phone,
    AboutUs
}
