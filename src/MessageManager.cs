using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the texts of the message table in the language picked from the system language.
/// </summary>
public class MessageManager : SingletonMonoBehaviour<MessageManager>
{
    public LANGUAGE _language { get; private set; }

    private Dictionary<int, string> _message = new Dictionary<int, string>();

    public void SetLanguage()
    {
        // Korean devices get Korean, every other language falls back to English.
        if (Application.systemLanguage == SystemLanguage.Korean)
            _language = LANGUAGE.KOR;
        else
            _language = LANGUAGE.ENG;
    }

    public void LoadMessage()
    {
        _message.Clear();
        string column = _language == LANGUAGE.KOR ? "kor" : "eng";
        List<Hashtable> rows = SingletonMonoBehaviour<GameData>.Instance.GetGameData("select * from message");
        for (int i = 0; i < rows.Count; i++)
        {
            _message[Convert.ToInt32(rows[i]["id"].ToString())] = rows[i][column].ToString().Replace("\\n", "\n");
        }
    }

    public string GetMessage(int index)
    {
        string message;
        if (_message.TryGetValue(index, out message))
            return message;
        Debug.LogError("message is null = " + index);
        return string.Empty;
    }
}
