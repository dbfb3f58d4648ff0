/*
 * Shows one character, simplified or traditional by the current language. A click passes its ID to
 * PostDataHelper.GenerateZiKuInfo, then opens FontDetail.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 字库条目: one character; clicking it opens its detail.
/// </summary>
public class CharacterItem : MonoBehaviour
{
    [SerializeField] private Text hanzi;        // 汉字
    [SerializeField] private Button itemBtn;    // 条目按钮

    private string id;

    public void Set(ZiKuData data)
    {
        id = data.Id;
        // English also gets the traditional form, because only JianTi picks the simplified one.
        hanzi.text = LanguageSettings.CurrentLanguage == (int)EnumLanguage.JianTi ? data.JianTiZi : data.FanTiZi;
        itemBtn.onClick.AddListener(ClickItemBtn);
    }

    private void ClickItemBtn()
    {
        PostDataHelper.GenerateZiKuInfo(id);
        View.OpenViewInStack(ViewIndex.FontDetail);
    }
}
