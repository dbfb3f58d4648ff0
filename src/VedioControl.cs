/*
 * Drives an AVPro MediaPlayer through a set of UI controls. LoadVedio opens a URL without autoplay
 * and seeks to 0. The player's FirstFrameReady event then calls PlayVedio, which shows the pause
 * button in place of the play buttons and hides the cover and overlay. Update maps current time
 * over duration onto the slider each frame, and the slider's down, change and up handlers pause,
 * seek and resume around a drag. The isNoVedio flag, set by RefreshVedio or by an empty URL, makes
 * Update and most handlers return early, and ClickMaxBtn moves the video rect between this object
 * and a larger parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using UnityEngine.Events;

public class VedioControl : MonoBehaviour
{
    [SerializeField] private MediaPlayer mediaPlayer;
    [SerializeField] private Button playBtn;
    [SerializeField] private Button playBtnSm;
    [SerializeField] private Button pauseBtn;
    [SerializeField] private Button rewindBtn;
    [SerializeField] private Button closeBtn;
    [SerializeField] private Slider process;

    [SerializeField] private Button maxBtn;
    [SerializeField] private Button minBtn;
    [SerializeField] private Button minBtnBig;
    [SerializeField] private Button fullScreen;

    [SerializeField] private RectTransform avProVedioRect;
    [SerializeField] private RectTransform vedioRectMaxParent;
    [SerializeField] private GameObject noVedioPrompt;
    /// <summary>
    /// When true, Update and the play, stop, pause, rewind, seek and maximize handlers return
    /// early; only LoadVedio with a non-empty URL sets it back to false.
    /// </summary>
    private bool isNoVedio;

    [SerializeField] private GameObject fullScreenMask;
    [SerializeField] private GameObject elementParent;
    /// <summary>
    /// False while avProVedioRect sits under this transform, true while it sits under
    /// vedioRectMaxParent.
    /// </summary>
    private bool isMax = false;

    [SerializeField] private GameObject waiting;

    /// <summary>
    /// Whether the video was playing when the slider was pressed; OnVideoSliderUp resumes only in
    /// that case and then clears it.
    /// </summary>
    private bool isPlayingOnScrub;
    /// <summary>
    /// Last value Update wrote to the slider; OnVideoSeekSlider seeks only when the slider differs
    /// from it, so a value equal to Update's own write causes no seek.
    /// </summary>
    private float setVideoSeekSliderValue;
    /// <summary>
    /// Handle of the running ShowElement coroutine, kept so that a tap or a slider press can cancel
    /// the pending hide.
    /// </summary>
    private Coroutine showElementCoroutine;

    void Awake()
    {
        // playBtn, playBtnSm, pauseBtn and rewindBtn are used without null checks here; the
        // buttons below are optional.
        mediaPlayer.Events.AddListener(MediaEventHandler);
        playBtn.onClick.AddListener(PlayVedio);
        playBtnSm.onClick.AddListener(PlayVedio);
        pauseBtn.onClick.AddListener(PauseVedio);
        rewindBtn.onClick.AddListener(RewindVedio);
        
        if (closeBtn != null)
            closeBtn.onClick.AddListener(CloseVedio);
        if (maxBtn != null)
            maxBtn.onClick.AddListener(ClickMaxBtn);
        // Both minimize buttons start hidden so only maxBtn is offered. ClickMaxBtn uses maxBtn,
        // minBtn, minBtnBig and fullScreenMask without checks, so using it needs all four
        // assigned.
        if (minBtn != null)
        {
            minBtn.onClick.AddListener(ClickMaxBtn);
            minBtn.gameObject.SetActive(false);
        }
        if (minBtnBig != null)
        {
            minBtnBig.onClick.AddListener(ClickMaxBtn);
            minBtnBig.gameObject.SetActive(false);
        }
        if (fullScreen != null)
        {
            fullScreen.onClick.AddListener(ClickFullScreen);
        }
    }

    void Update()
    {
        if (isNoVedio) return;
        if (mediaPlayer && mediaPlayer.Info != null)
        {
            // The duration test avoids dividing by zero before the media reports a length.
            // Example: 30000 ms into a 120000 ms video gives 0.25, and the clamp holds a time past
            // the end at 1.
            if (mediaPlayer.Info.GetDurationMs() > 0.0f)
            {
                float timeMs = mediaPlayer.Control.GetCurrentTimeMs();
                float durationMs = mediaPlayer.Info.GetDurationMs();
                float newValue = Mathf.Clamp(timeMs / durationMs, 0.0f, 1.0f);
                setVideoSeekSliderValue = newValue;
                process.value = newValue;
                // While a drag has paused a playing video, the overlay is forced visible every
                // frame.
                if (isPlayingOnScrub)
                {
                    elementParent.SetActive(true);
                }
            }
        }
    }

    void MediaEventHandler(MediaPlayer player, MediaPlayerEvent.EventType type, ErrorCode code)
    {
        // Only FirstFrameReady acts, starting playback through PlayVedio; the other events are
        // only logged.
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

    void InitVedio()
    {
        if (mediaPlayer != null)
        {
            // Returns playback to the start; LoadVedio calls this after opening a URL and
            // ExternalClose after stopping.
            mediaPlayer.Control.Seek(0);
        }
    }

    public void PlayVedio()
    {
        if (isNoVedio) return;
        // A first-frame event that arrives while the panel is inactive does not start playback.
        if (!gameObject.activeInHierarchy) return;
        
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Play();
        }
        // Puts the UI in the playing state that PauseVedio reverses: pause button shown, play
        // buttons, overlay and cover hidden.
        playBtn.gameObject.SetActive(false);
        playBtnSm.gameObject.SetActive(false);
        pauseBtn.gameObject.SetActive(true);
        elementParent.SetActive(false);
        waiting.SetActive(false);
    }
    void StopVedio()
    {
        if (isNoVedio) return;
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Stop();
        }
    }
    void PauseVedio()
    {
        if (isNoVedio) return;
        if (mediaPlayer != null)
        {
            mediaPlayer.Control.Pause();
        }
        // The waiting cover is left as it is, so pausing does not bring the cover back.
        playBtn.gameObject.SetActive(true);
        playBtnSm.gameObject.SetActive(true);
        pauseBtn.gameObject.SetActive(false);
    }
    void RewindVedio()
    {
        if (isNoVedio) return;
        if (mediaPlayer != null)
        {
            // Rewind followed by Play, so this also resumes a paused video from the start.
            mediaPlayer.Control.Rewind();
            mediaPlayer.Control.Play();
        }
        playBtn.gameObject.SetActive(false);
        playBtnSm.gameObject.SetActive(false);
        pauseBtn.gameObject.SetActive(true);
    }

    void CloseVedio()
    {
        // StopVedio returns early when there is no video, but the panel is still deactivated.
        StopVedio();
        gameObject.SetActive(false);
    }
    void ClickMaxBtn()
    {
        if (isNoVedio) return;
        if (isMax == false)
        {
            isMax = true;
            // SetAsLastSibling draws the video above the new parent's other children. Zero offsets
            // make it fill the parent's anchor area, and scale is reset because SetParent keeps
            // world scale by default.
            avProVedioRect.SetParent(vedioRectMaxParent);
            avProVedioRect.SetAsLastSibling();
            avProVedioRect.offsetMin = Vector2.zero;
            avProVedioRect.offsetMax = Vector2.zero;
            avProVedioRect.localScale = Vector3.one;
            maxBtn.gameObject.SetActive(false);
            minBtn.gameObject.SetActive(true);
            fullScreenMask.SetActive(true);
            minBtnBig.gameObject.SetActive(true);
        }
        else
        {
            isMax = false;
            // Back under this transform as the first sibling, so the buttons that follow it draw
            // on top.
            avProVedioRect.SetParent(transform);
            avProVedioRect.SetAsFirstSibling();
            avProVedioRect.offsetMin = Vector2.zero;
            avProVedioRect.offsetMax = Vector2.zero;
            avProVedioRect.localScale = Vector3.one;
            maxBtn.gameObject.SetActive(true);
            minBtn.gameObject.SetActive(false);
            fullScreenMask.SetActive(false);
            minBtnBig.gameObject.SetActive(false);
        }
    }
    void ClickFullScreen()
    {
        // A tap toggles the overlay: it hides the overlay at once and cancels any pending hide, or
        // shows it for three seconds. This runs even when there is no video.
        if (elementParent.activeSelf)
        {
            if (showElementCoroutine != null)
                StopCoroutine(showElementCoroutine);
            elementParent.SetActive(false);
        }
        else
        {
            showElementCoroutine = StartCoroutine(ShowElement());
        }
    }
    public void OnVideoSeekSlider()
    {
        if (isNoVedio) return;
        if (mediaPlayer && process)
        {
            if (process.value != setVideoSeekSliderValue)
            {
                // Example: a slider value of 0.5 on a 120000 ms video seeks to 60000 ms.
                mediaPlayer.Control.Seek(process.value * mediaPlayer.Info.GetDurationMs());
            }
        }
    }

    public void OnVideoSliderDown()
    {
        if (isNoVedio) return;
        if (mediaPlayer)
        {
            // Pausing and seeking at once makes the frame follow the press, and stopping
            // ShowElement keeps the overlay from hiding mid-drag.
            isPlayingOnScrub = mediaPlayer.Control.IsPlaying();
            if (isPlayingOnScrub)
            {
                mediaPlayer.Control.Pause();
            }
            OnVideoSeekSlider();
            if (showElementCoroutine != null)
                StopCoroutine(showElementCoroutine);
        }
    }

    public void OnVideoSliderUp()
    {
        if (isNoVedio) return;
        // If the video was already paused before the drag, release leaves both playback and the
        // overlay untouched.
        if (mediaPlayer && isPlayingOnScrub)
        {
            mediaPlayer.Control.Play();
            isPlayingOnScrub = false;
            showElementCoroutine = StartCoroutine(ShowElement());
        }
    }
    /// <summary>
    /// Shows the overlay, then hides it after three seconds unless the coroutine is stopped first.
    /// </summary>
    IEnumerator ShowElement()
    {
        elementParent.SetActive(true);
        yield return new WaitForSeconds(3f);
        elementParent.SetActive(false);
    }

    public void RefreshVedio()
    {
        // Puts the panel in a waiting state with the play buttons and a blank cover. isNoVedio
        // stays true until LoadVedio gets a URL, and SetCover can fill the cover afterwards.
        isNoVedio = true;
        noVedioPrompt.SetActive(false);
        playBtn.gameObject.SetActive(true);
        playBtnSm.gameObject.SetActive(true);
        pauseBtn.gameObject.SetActive(false);
        fullScreenMask.SetActive(false);
        waiting.SetActive(true);
        waiting.GetComponent<Image>().sprite = null;
    }

    public void LoadVedio(string vedioUrl)
    {
        // Only the exact empty string takes the no-video branch; a null URL goes to
        // OpenVideoFromFile.
        if (vedioUrl != string.Empty)
        {
            isNoVedio = false;
            noVedioPrompt.SetActive(false);
            // autoPlay is false, so playback starts from the FirstFrameReady event instead.
            mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, vedioUrl, false);
            InitVedio();
        }
        else
        {
            // With no video, the prompt is shown, the cover is hidden and isNoVedio blocks the
            // controls.
            isNoVedio = true;
            noVedioPrompt.SetActive(true);
            waiting.SetActive(false);
        }
    }

    public void ExternalClose()
    {
        // Stops and seeks to 0 but leaves the panel active, unlike CloseVedio.
        StopVedio();
        InitVedio();
    }

    public void SetCover(Sprite sprite)
    {
        // Sets the cover image. The cover stays visible until PlayVedio or an empty LoadVedio
        // hides it, and RefreshVedio clears the sprite.
        waiting.GetComponent<Image>().sprite = sprite;
    }
}
