// Stand-ins for the plugins the scripts use: Spine's SkeletonGraphic, DOTween's DOMove, AVPro's
// MediaPlayer, UniWebView and the Umeng analytics SDK. Not the plugins: each only keeps the state its
// callers read (a video's clock runs on the game clock, a web view records its page, analytics log).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Spine
{
    public class TrackEntry
    {
        public string Animation { get; internal set; }
    }

    public class AnimationState
    {
        /// <summary>The animation last set on track 0.</summary>
        public TrackEntry Current { get; private set; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Any name is accepted and nothing is animated. Spine's SetAnimation throws when the
            // skeleton has no animation of that name.
            var entry = new TrackEntry { Animation = animationName };
            if (trackIndex == 0) Current = entry;
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
    }
}

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Moves the transform to the end position over the duration, by the game clock.</summary>
        public static void DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.position;
            float begin = EngineHost.Time;
            EngineHost.AddTicker(() =>
            {
                if (!target) return false;
                float t = duration <= 0 ? 1 : (EngineHost.Time - begin) / duration;
                // The motion is linear and DOMove returns nothing here. DOTween eases by default
                // with OutQuad and returns the tween.
                target.position = Vector3.Lerp(start, endValue, t);
                return t < 1;
            });
        }
    }
}

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None = 0 }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error }
    }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Stop();
        void Rewind();
        void Seek(float timeMs);
        bool IsPlaying();
        float GetCurrentTimeMs();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
    {
        public enum FileLocation { AbsolutePathOrURL }

        /// <summary>No video is decoded here: an opened video counts as this long.</summary>
        public const float PlaceholderDurationMs = 60000;

        private float timeMs, durationMs;
        private bool playing;

        public MediaPlayerEvent Events { get; } = new MediaPlayerEvent();
        public IMediaControl Control { get { return this; } }
        public IMediaInfo Info { get { return this; } }
        public string VideoPath { get; private set; }

        /// <summary>Raises FirstFrameReady a frame later.</summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            VideoPath = path;
            timeMs = 0;
            durationMs = PlaceholderDurationMs;
            playing = false;
            int frame = EngineHost.Frame;
            EngineHost.AddTicker(() =>
            {
                if (EngineHost.Frame == frame) return true;
                if (VideoPath == path)
                {
                    // Only FirstFrameReady, and later FinishedPlaying, are raised in this stub.
                    // AVPro also raises events such as MetaDataReady, ReadyToPlay and Started.
                    Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
                    if (autoPlay) Play();
                }
                return false;
            });
            return true;
        }

        public void Play() { if (VideoPath != null) playing = true; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
        public void Rewind() { timeMs = 0; }
        public void Seek(float ms) { timeMs = Mathf.Clamp(ms, 0, durationMs); }
        public bool IsPlaying() { return playing; }
        public float GetCurrentTimeMs() { return timeMs; }
        public float GetDurationMs() { return durationMs; }

        private void Update()
        {
            if (!playing) return;
            timeMs = Mathf.Clamp(timeMs + EngineHost.DeltaTime * 1000, 0, durationMs);
            if (timeMs >= durationMs)
            {
                playing = false;
                Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
            }
        }
    }
}

/// <summary>A message a page sends as uniwebview://path?key=value.</summary>
public class UniWebViewMessage
{
    public string Path { get; }
    public Dictionary<string, string> Args { get; } = new Dictionary<string, string>();

    public UniWebViewMessage(string rawMessage)
    {
        int colon = rawMessage.IndexOf("://", StringComparison.Ordinal);
        string rest = colon < 0 ? rawMessage : rawMessage.Substring(colon + 3);
        int query = rest.IndexOf('?');
        Path = Uri.UnescapeDataString(query < 0 ? rest : rest.Substring(0, query));
        if (query < 0) return;
        foreach (var pair in rest.Substring(query + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            Args[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
        }
    }
}

/// <summary>A web view: it records the page it shows; the host delivers the page's messages and the back key.</summary>
public class UniWebView : MonoBehaviour
{
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public delegate void OrientationChangedDelegate(UniWebView webView, ScreenOrientation orientation);

    public event MessageReceivedDelegate OnMessageReceived;
#pragma warning disable CS0067 // raised by a real page only
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event ShouldCloseDelegate OnShouldClose;
    public event OrientationChangedDelegate OnOrientationChanged;
#pragma warning restore CS0067

    public Rect Frame { get; set; }
    public float Alpha { get; set; } = 1;
    public string Url { get; private set; }
    public bool Shown { get; private set; }

    public void SetShowSpinnerWhileLoading(bool show) { }
    public void Load(string url) { Url = url; }
    public void Show() { Shown = true; }
    public void Hide() { Shown = false; }
    public void CleanCache() { }

    public void EvaluateJavaScript(string jsString, Action<string> completionHandler = null)
    {
        // The completion handler is never called here, while UniWebView calls it with the script's
        // result.
        Debug.Log("[UniWebView] EvaluateJavaScript " + jsString);
    }

    /// <summary>The host: the page sent a uniwebview:// message.</summary>
    public void ReceiveMessage(string raw) { OnMessageReceived?.Invoke(this, new UniWebViewMessage(raw)); }

    /// <summary>The host: the back key while the view is shown.</summary>
    public void PressBack()
    {
        if (OnShouldClose == null || OnShouldClose(this))
        {
            Hide();
            Destroy(this);
        }
    }
}

/// <summary>The analytics SDK: events are only logged.</summary>
public static class UmengManager
{
    public static void Event(string eventId) { Debug.Log("[Umeng] Event " + eventId); }
    public static void ProfileSignIn(string userId, string provider) { Debug.Log("[Umeng] ProfileSignIn " + userId + " " + provider); }
    public static void ProfileSignOff() { Debug.Log("[Umeng] ProfileSignOff"); }
}
