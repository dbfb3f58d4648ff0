/*
 * Paged result wrapper: Total plus a list of CourseData. WordStockJson stays a raw string, and
 * WordStock is a separate type with three string fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecKeChengList
{
    public int Total;
    public bool Flag;
    public string Message;
    public List<CourseData> Data;
    public string StateCode;
}
public class CourseData
{
    public string Id;
    public string MingCheng;
    public string FMingCheng;
    public string YMingCheng;
    public string FenLei;
    public string WordStockJson;
    public int Sort;
    public string CreateTime;
}
public class WordStock
{
    public string Id;
    public string JianTiZi;
    public string FanTiZi;
}
