using UnityEngine;

/// <summary>
/// 音频管理: the background music source and the narration clips of the world challenge's story.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;
    public static AudioManager Instance { get { return instance; } }

    public AudioSource bgAudioSource;   // 背景音乐

    public AudioClip act1Aside;         // 第一幕旁白
    public AudioClip act2Aside;         // 第二幕旁白
    public AudioClip act3Aside;         // 第三幕旁白
    public AudioClip act4Aside;         // 第四幕旁白
    public AudioClip paopao;
    public AudioClip guoguo;
    public AudioClip xiaobai;
    public AudioClip tangtang;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 应用音乐设置: UserHelper's music on/off and level go to the background source.
    /// </summary>
    public void InitAudioSetting()
    {
        bgAudioSource.mute = !UserHelper.MusicStatus;
        bgAudioSource.volume = UserHelper.MusicValue;
    }

    /// <summary>
    /// 播放背景音乐, resuming it where it was paused.
    /// </summary>
    public void PlayBg()
    {
        bgAudioSource.UnPause();
        if (!bgAudioSource.isPlaying)
        {
            bgAudioSource.Play();
        }
    }

    /// <summary>
    /// 暂停背景音乐
    /// </summary>
    public void PauseBg()
    {
        bgAudioSource.Pause();
    }
}
