/*
 * Serializable pairing of a UI Text with an array of font sizes.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TextExtra
{
    //用于字体大小自适应
    public Text text;
    //中文,繁体,英文,日文,
    public int[] fontSize;

}
