/*
 * Paged result wrapper: Total plus a list of ZiKuData. Every ZiKuData field is a string except the
 * int BoFangShuLiang. Many fields come in JianTi/FanTi pairs, and the paraphrase has J, F and Y
 * variants.
 */
using System.Collections.Generic;

public class RecZiKuList
{
    public int Total;
    public bool Flag;
    public string Message;
    public List<ZiKuData> Data;
    public string StateCode;
}
public class ZiKuData
{
    public string Id;
    public string JianTiZi;
    public string FanTiZi;
    public string PinYin;
    public string JParaphrase;
    public string FParaphrase;
    public string YParaphrase;
    public string JianTiCiYu;
    public string FanTiCiYu;
    public string JianTiJinYiCi;
    public string FanTiJinCi;
    public string JianTiShiPin;
    public string FanTiShiPin;
    public int BoFangShuLiang;
    public string Remark;
    public string CreateTime;
    public string JianTiImgUrl;
    public string FanTiImgUrl;
}
