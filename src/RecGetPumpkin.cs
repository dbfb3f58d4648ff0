/*
 * Result wrapper holding a list of ThisData entries, each with a word, an audio URL and an errWord
 * string list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecGetPumpkin
{
    public bool Flag;
    public string Message;
    public List<ThisData> Data;
    public string StateCode;
}

public class ThisData
{
    public string StepId;
    public string Word;
    public string AudioUrl;
    public string GameId;
    public List<string> errWord;
}
