/*
 * Maps each dialog type to the prefab path loaded for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogTypeInfo : Framework.JScriptableObject
{
    public List<DialogInfo> Infos;
}

[Serializable]
public class DialogInfo
{
    public DialogTypeEnum type;
    public string prefabLoadPath;
}
