/*
 * Dialog table of ID and content pairs. Both lookups scan the list in order and return the first
 * entry whose ID matches, or null when none does.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class Dialog : Framework.JScriptableObject
{
    public List<DialogData> Infos;

    /// <summary>
    /// Returns only the content lines of the first matching entry.
    /// </summary>
    public string[] GetInfoByID(int ID)
    {
        for (int i = 0; i < Infos.Count; i++)
        {
            if (Infos[i].ID == ID)
            {
                return Infos[i].content;
            }
        }

        return null;
    }

    public DialogData GetItemByID(int ID)
    {
        for (int i = 0; i < Infos.Count; i++)
        {
            if (Infos[i].ID == ID)
            {
                return Infos[i];
            }
        }

        return null;
    }
}

[Serializable]
public class DialogData
{
    public int ID;
    public string[] content;
}
