/*
 * Shows and saves the sound settings: an on/off pair and a slider each for general volume and for
 * background music. The values live in user table rows 6 to 9 through DBHelper and are mirrored in
 * UserHelper. InitAudioSetting seeds any missing rows and loads them in Awake. Refresh copies
 * UserHelper into the controls, and each click or slider change writes its row and updates
 * UserHelper. Only the music handlers touch AudioManager's background source.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingView : View
{
    [SerializeField] private Button returnBtn;              // 返回按钮
    [SerializeField] private GameObject volumeOpenBtn;     // 音量开启 按钮
    [SerializeField] private GameObject volumeOpenBg;      // 音量开启 背景
    [SerializeField] private GameObject volumeCloseBtn;    // 音量关闭 按钮
    [SerializeField] private GameObject volumeCloseBg;     // 音量关闭 背景
    [SerializeField] private GameObject musicOpenBtn;      // 背景音乐开启 按钮
    [SerializeField] private GameObject musicOpenBg;       // 背景音乐开启 背景
    [SerializeField] private GameObject musicCloseBtn;     // 背景音乐关闭 按钮
    [SerializeField] private GameObject musicCloseBg;      // 背景音乐关闭 背景
    [SerializeField] private Slider volumnSlider;           // 音量调节 滑动条
    [SerializeField] private Slider musicSlider;            // 背景音乐调节 滑动条
    [SerializeField] private TextExtra[] texts;             // 多语言文本

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
        volumeOpenBtn.GetComponent<Button>().onClick.AddListener(ClickVolumeOpenBtn);
        volumeCloseBtn.GetComponent<Button>().onClick.AddListener(ClickVolumeCloseBtn);
        musicOpenBtn.GetComponent<Button>().onClick.AddListener(ClickMusicOpenBtn);
        musicCloseBtn.GetComponent<Button>().onClick.AddListener(ClickMusicCloseBtn);
        volumnSlider.onValueChanged.AddListener(VolumnValueChanged);
        musicSlider.onValueChanged.AddListener(MusicValueChanged);
        // Runs once when the view wakes, so UserHelper holds the stored values before any Refresh
        // reads them.
        InitAudioSetting();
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
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        // Each setting shows exactly one of its pairs: the open button and background when on, the
        // close ones when off.
        if (UserHelper.VolumnStatus)
        {
            volumeOpenBtn.SetActive(true);
            volumeOpenBg.SetActive(true);
            volumeCloseBtn.SetActive(false);
            volumeCloseBg.SetActive(false);
        }
        else
        {
            volumeOpenBtn.SetActive(false);
            volumeOpenBg.SetActive(false);
            volumeCloseBtn.SetActive(true);
            volumeCloseBg.SetActive(true);
        }
        if (UserHelper.MusicStatus)
        {
            musicOpenBtn.SetActive(true);
            musicOpenBg.SetActive(true);
            musicCloseBtn.SetActive(false);
            musicCloseBg.SetActive(false);
        }
        else
        {
            musicOpenBtn.SetActive(false);
            musicOpenBg.SetActive(false);
            musicCloseBtn.SetActive(true);
            musicCloseBg.SetActive(true);
        }
        // Setting Slider.value fires onValueChanged when the value differs, which writes the row
        // again through the change handlers.
        volumnSlider.value = UserHelper.VolumnValue;
        musicSlider.value = UserHelper.MusicValue;
    }

    protected override void GoBack()
    {
        CloseView();
    }

    // 点击返回按钮
    private void ClickReturnBtn()
    {
        GoBack();
    }

    /// <summary>
    /// The open button is visible only while volume is on, so clicking it switches volume off: the
    /// close pair appears and row 6 is set to "0".
    /// </summary>
    private void ClickVolumeOpenBtn()
    {
        volumeOpenBtn.SetActive(false);
        volumeOpenBg.SetActive(false);
        volumeCloseBtn.SetActive(true);
        volumeCloseBg.SetActive(true);

        DBHelper.ModifyUserTable(6, "0");
        UserHelper.VolumnStatus = false;
    }

    private void ClickVolumeCloseBtn()
    {
        volumeOpenBtn.SetActive(true);
        volumeOpenBg.SetActive(true);
        volumeCloseBtn.SetActive(false);
        volumeCloseBg.SetActive(false);

        DBHelper.ModifyUserTable(6, "1");
        UserHelper.VolumnStatus = true;
    }

    private void ClickMusicOpenBtn()
    {

        musicOpenBtn.SetActive(false);
        musicOpenBg.SetActive(false);
        musicCloseBtn.SetActive(true);
        musicCloseBg.SetActive(true);
        DBHelper.ModifyUserTable(8, "0");
        UserHelper.MusicStatus = false;
        // Muting leaves the background source playing silently, so turning music back on unmutes
        // it at its current position.
        AudioManager.Instance.bgAudioSource.mute = true;
    }

    private void ClickMusicCloseBtn()
    {
        musicOpenBtn.SetActive(true);
        musicOpenBg.SetActive(true);
        musicCloseBtn.SetActive(false);
        musicCloseBg.SetActive(false);
        DBHelper.ModifyUserTable(8, "1");
        UserHelper.MusicStatus = true;
        AudioManager.Instance.bgAudioSource.mute = false;
    }

    private void VolumnValueChanged(float value)
    {
        // Stored with at most one decimal: 0.36 becomes "0.4" and 1 becomes "1", so the next start
        // loads the rounded value.
        DBHelper.ModifyUserTable(7, value.ToString("0.#"));
        UserHelper.VolumnValue = value;
    }

    private void MusicValueChanged(float value)
    {
        DBHelper.ModifyUserTable(9, value.ToString("0.#"));
        UserHelper.MusicValue = value;
        // Only music volume is applied to an audio source here; general volume is only stored.
        AudioManager.Instance.bgAudioSource.volume = value;
    }

    private void InitAudioSetting()
    {
        // A missing status row means the setting was never stored, so both the status row and its
        // value row are seeded with "1": on, at full volume.
        if (DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 6)) == null)
        {
            DBHelper.ModifyUserTable(6, "1");
            DBHelper.ModifyUserTable(7, "1");
        }
        if (DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 8)) == null)
        {
            DBHelper.ModifyUserTable(8, "1");
            DBHelper.ModifyUserTable(9, "1");
        }

        // Only a status of exactly "1" counts as on; any other text reads as off.
        if (DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 6)).Status == "1")
        {
            UserHelper.VolumnStatus = true;
        }
        else
        {
            UserHelper.VolumnStatus = false;
        }
        // The stored text is parsed back to a float, so "0.4" gives 0.4f for the slider.
        UserHelper.VolumnValue = Convert.ToSingle(DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 7)).Status);

        if (DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 8)).Status == "1")
        {
            UserHelper.MusicStatus = true;
        }
        else
        {
            UserHelper.MusicStatus = false;
        }
        UserHelper.MusicValue = Convert.ToSingle(DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 9)).Status);

    }
} // class SettingView
