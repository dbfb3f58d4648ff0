/// <summary>
/// 微信分享场景, sent to the plugin as its int value.
/// </summary>
public enum WXScene
{
    WXSceneSession = 0,
    WXSceneTimeline = 1
}
