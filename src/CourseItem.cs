using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 课程条目: a course's name and its words. In a course list a word opens its video; in the world
/// challenge the item starts the course's mini game.
/// </summary>
public class CourseItem : MonoBehaviour
{
    [SerializeField] private Text courseName;       // 课程名称
    [SerializeField] private Button courseBtn;      // 课程按钮
    [SerializeField] private Button wordBtn;        // 字 按钮模板
    [SerializeField] private Transform wordParent;  // 字 父节点
    [SerializeField] private bool isChallenge;      // 世界挑战条目

    private CourseData course;
    private List<WordStock> words;

    public void Set(CourseData data, List<WordStock> wordStocks)
    {
        course = data;
        words = wordStocks;
        switch (LanguageSettings.CurrentLanguage)
        {
            case (int)EnumLanguage.JianTi:
                courseName.text = data.MingCheng;
                break;
            case (int)EnumLanguage.English:
                courseName.text = data.YMingCheng;
                break;
            case (int)EnumLanguage.FanTi:
                courseName.text = data.FMingCheng;
                break;
        }

        if (isChallenge)
        {
            courseBtn.onClick.AddListener(ClickCourseBtn);
            return;
        }
        foreach (WordStock word in words)
        {
            Button btn = Instantiate(wordBtn, wordParent);
            btn.gameObject.SetActive(true);
            btn.GetComponent<Text>().text = LanguageSettings.CurrentLanguage == (int)EnumLanguage.JianTi ? word.JianTiZi : word.FanTiZi;
            string id = word.Id;
            btn.onClick.AddListener(() => ClickWordBtn(id));
        }
    }

    private void ClickWordBtn(string id)
    {
        PostDataHelper.GenerateZiKuInfo(id);
        View.OpenViewInStack(ViewIndex.Vedio);
    }

    private void ClickCourseBtn()
    {
        // A course without words has no game yet.
        if (words.Count == 0)
        {
            View.OpenViewNoStack(ViewIndex.ChallengePrompt);
            return;
        }
        PostDataHelper.GenerateMiniGame(course.Id, UserHelper.UserID, LanguageSettings.GetLanguage());
        View.OpenViewInStack(ViewIndex.MiniGame);
        View.OpenViewNoStack(ViewIndex.Act1);
    }
}
