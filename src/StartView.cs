/*
 * Shows the start screen for 8.5 seconds after each Open, then hides it, opens the home view
 * outside the stack, loads the audio settings and starts the background music.
 */
using System.Collections;
using UnityEngine;

public class StartView : View
{
    protected override void Awake()
    {
        base.Awake();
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

    protected override void Refresh()
    {
        StartCoroutine(ShowStart());
    }

    private IEnumerator ShowStart()
    {
        yield return new WaitForSeconds(8.5f);
        Close();
        OpenViewNoStack(ViewIndex.Home);
        AudioManager.Instance.InitAudioSetting();
        AudioManager.Instance.PlayBg();
    }
} // class StartView
