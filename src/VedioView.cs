/*
 * Plays one video chosen from server data, with play, pause, rewind, close and seek controls. Each
 * Open resets the buttons, shows a waiting hint, pauses the background music and requests the
 * video data. ResponseCallback picks the current language's cover and video URL and loads the
 * video without autoplay; the FirstFrameReady event then starts playback through PlayVedio. Update
 * moves the slider along with playback, while the slider events pause, seek and resume. The
 * controls under elementParent are shown for 3 seconds at a time by ShowElement.
 */
using RenderHeads.Media.AVProVideo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VedioView : View
{
    [SerializeField] private MediaPlayer mediaPlayer;   // 播放器
    [SerializeField] private Button playBtn;           // 播放
    [SerializeField] private Button playBtnSm;         // 播放 小
    [SerializeField] private Button pauseBtn;          // 暂停
    [SerializeField] private Button rewindBtn;         // 重播
    [SerializeField] private Button closeBtn;          // 关闭
    [SerializeField] private Slider process;           // 进度条
    [SerializeField] private GameObject elementParent; // 元素 父节点
    [SerializeField] private Button fullScreen;         // 全屏 按钮
    [SerializeField] private GameObject waiting;       // 等待提示
    [SerializeField] private Image cover;              // 封面 图
    /// <summary>
    /// Whether the video was playing when the slider was pressed, so that release resumes only a
    /// video that was playing.
    /// </summary>
    private bool isPlayingOnScrub;                      // 搜寻时 是否正在播放
    /// <summary>
    /// The value Update last wrote to the slider, used to tell its own updates apart from a user
    /// drag.
    /// </summary>
    private float setVideoSeekSliderValue;              // 设置进度条 值 的缓存
    /// <summary>
    /// The running ShowElement coroutine, kept so a new drag or toggle can stop it before it hides
    /// the controls.
    /// </summary>
    private Coroutine showElementRoutine;               // 显示元素 协程

    protected override void Awake()
    {
        base.Awake();
        mediaPlayer.Events.AddListener(MediaEventHandler);
        playBtn.onClick.AddListener(PlayVedio);
        playBtnSm.onClick.AddListener(PlayVedio);
        pauseBtn.onClick.AddListener(PauseVedio);
        rewindBtn.onClick.AddListener(RewindVedio);
        closeBtn.onClick.AddListener(CloseVedio);
        // fullScreen is optional; without it the controls toggle is simply not wired.
        if (fullScreen != null)
        {
            fullScreen.onClick.AddListener(ClickFullScreen);
        }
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

    protected override void GoBack()
    {
        StopVedio();
        CloseView();
        // Background music was paused in Refresh and is resumed here when the view closes.
        AudioManager.Instance.PlayBg();
    }

    protected override void Refresh()
    {
        playBtn.gameObject.SetActive(false);
        playBtnSm.gameObject.SetActive(true);
        pauseBtn.gameObject.SetActive(false);
        waiting.SetActive(true);
        // Clearing the cover keeps the previous video's image from showing until SetCover receives
        // the new one.
        cover.sprite = null;
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuInfo, UrlHelper.ZiKuInfo, ResponseCallback));
        AudioManager.Instance.PauseBg();
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Seek(0);
        }
    }

    // 事件监听
    private void MediaEventHandler(MediaPlayer player, MediaPlayerEvent.EventType type, ErrorCode code)
    {
        switch (type)
        {
            case MediaPlayerEvent.EventType.Closing:
                Debug.Log("关闭播放器触发");
                break;
            case MediaPlayerEvent.EventType.Error:
                Debug.Log("报错误时触发");
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                Debug.Log("播放完成触发");
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                Debug.Log("准备完触发");
                // Loading uses autoPlay false, so this event is what starts playback once the
                // first frame can show.
                PlayVedio();
                break;
            case MediaPlayerEvent.EventType.MetaDataReady:
                Debug.Log("媒体数据准备中触发");
                break;
            case MediaPlayerEvent.EventType.ReadyToPlay:
                Debug.Log("准备去播放触发");
                break;
            case MediaPlayerEvent.EventType.Started:
                Debug.Log("开始播放触发");
                break;
        }
    }

    private void InitVedio()
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Seek(0);
        }
    }

    public void PlayVedio()
    {
        // When the view is hidden, for example after GoBack, a late FirstFrameReady does nothing.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Play();
        }
        playBtn.gameObject.SetActive(false);
        playBtnSm.gameObject.SetActive(false);
        pauseBtn.gameObject.SetActive(true);
        // Playing hides the controls and the waiting hint; ShowElement brings the controls back
        // for a while.
        elementParent.SetActive(false);
        waiting.SetActive(false);
    }

    private void StopVedio()
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Stop();
        }
    }

    private void PauseVedio()
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Pause();
        }
        playBtn.gameObject.SetActive(true);
        playBtnSm.gameObject.SetActive(true);
        pauseBtn.gameObject.SetActive(false);
        elementParent.SetActive(false);
    }

    private void RewindVedio()
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Rewind();
            mediaPlayer.Control.Play();
        }
        playBtn.gameObject.SetActive(false);
        playBtnSm.gameObject.SetActive(false);
        pauseBtn.gameObject.SetActive(true);
    }

    private void CloseVedio()
    {
        StopVedio();
        GoBack();
    }

    // 当进度条拖动事件
    public void OnVideoSeekSlider()
    {
        // Skips the seek when the value equals the one Update just wrote, so only user changes
        // seek. The fraction is scaled by the duration: 0.25 of a 120000 ms video seeks to 30000
        // ms.
        if (mediaPlayer && process && process.value != setVideoSeekSliderValue)
        {
            mediaPlayer.Control.Seek(process.value * mediaPlayer.Info.GetDurationMs());
        }
    }

    // 当按下进度条事件
    public void OnVideoSliderDown()
    {
        if (mediaPlayer)
        {
            // Playback pauses during the drag so the time stops advancing under it; the flag tells
            // OnVideoSliderUp whether to resume.
            isPlayingOnScrub = mediaPlayer.Control.IsPlaying();
            if (isPlayingOnScrub)
            {
                mediaPlayer.Control.Pause();
            }
            OnVideoSeekSlider();
            // A pending ShowElement would otherwise hide the controls in the middle of the drag.
            if (showElementRoutine != null) StopCoroutine(showElementRoutine);
        }
    }

    // 当抬起滑动条事件
    public void OnVideoSliderUp()
    {
        // A video that was paused before the drag stays paused at the new position, and the
        // controls are not shown again.
        if (mediaPlayer && isPlayingOnScrub)
        {
            mediaPlayer.Control.Play();
            isPlayingOnScrub = false;
            showElementRoutine = StartCoroutine(ShowElement());
        }
    }

    private void Update()
    {
        if (mediaPlayer && mediaPlayer.Info != null)
        {
            // The slider is left alone until the duration is positive, which avoids dividing by
            // zero before the metadata is known. Example: 45000 ms of a 90000 ms video gives 0.5.
            if (mediaPlayer.Info.GetDurationMs() > 0)
            {
                float timeMs = mediaPlayer.Control.GetCurrentTimeMs();
                float durationMs = mediaPlayer.Info.GetDurationMs();
                float value = Mathf.Clamp(timeMs / durationMs, 0, 1);
                setVideoSeekSliderValue = value;
                process.value = value;

                // Keeps the controls visible during a drag that paused a playing video.
                if(isPlayingOnScrub)
                {
                    elementParent.SetActive(true);
                }
            }
        }
    }

    // 响应回调
    private void ResponseCallback(string msg)
    {
        RecZiKuInfo recSuccess = JsonHelper.ParseMsg<RecZiKuInfo>(msg);
        if (recSuccess.Message == MsgHelper.Success)
        {
            string url = string.Empty;
            // Only a language whose video path is set gets a URL. Otherwise url stays empty,
            // LoadVedio loads nothing, and the waiting hint stays up.
            switch (LanguageSettings.CurrentLanguage)
            {
                case (int)EnumLanguage.JianTi:
                    if(!string.IsNullOrEmpty(recSuccess.Data.JianTiShiPin))
                    {
                        StartCoroutine(HttpHelper.GetSprite(UrlHelper.Server + recSuccess.Data.JianTiImgUrl, SetCover));
                        url = UrlHelper.Server + recSuccess.Data.JianTiShiPin;
                        PostDataHelper.GenerateZiKuBoFangLiang(recSuccess.Data.Id);
                        // Reports a play for this item; no callback is passed, so the reply is not
                        // read here.
                        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang));
                    }
                    break;
                case (int)EnumLanguage.English:
                    if (!string.IsNullOrEmpty(recSuccess.Data.FanTiShiPin))
                    {
                        StartCoroutine(HttpHelper.GetSprite(UrlHelper.Server + recSuccess.Data.FanTiImgUrl, SetCover));
                        url = UrlHelper.Server + recSuccess.Data.FanTiShiPin;
                        PostDataHelper.GenerateZiKuBoFangLiang(recSuccess.Data.Id);
                        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang));
                    }
                    break;
                case (int)EnumLanguage.FanTi:
                    if (!string.IsNullOrEmpty(recSuccess.Data.FanTiShiPin))
                    {
                        StartCoroutine(HttpHelper.GetSprite(UrlHelper.Server + recSuccess.Data.FanTiImgUrl, SetCover));
                        url = UrlHelper.Server + recSuccess.Data.FanTiShiPin;
                        PostDataHelper.GenerateZiKuBoFangLiang(recSuccess.Data.Id);
                        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang));
                    }
                    break;
            }
            LoadVedio(url);
        }
    }

    // 点击全屏按钮
    private void ClickFullScreen()
    {
        if (elementParent.activeSelf)
        {
            if (showElementRoutine != null) StopCoroutine(showElementRoutine);
            elementParent.SetActive(false);
        }
        else
        {
            showElementRoutine = StartCoroutine(ShowElement());
        }
    }

    // 显示元素
    private IEnumerator ShowElement()
    {
        elementParent.SetActive(true);
        yield return new WaitForSeconds(3f);
        elementParent.SetActive(false);
    }

    // 加载视频
    private void LoadVedio(string vedioUrl)
    {
        // An empty URL is ignored, leaving the player on whatever it had loaded.
        if (!string.IsNullOrEmpty(vedioUrl))
        {
            mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, vedioUrl, false);
            InitVedio();
        }
    }

    // 设置封面图
    public void SetCover(Sprite sprite)
    {
        cover.sprite = sprite;
    }
}
