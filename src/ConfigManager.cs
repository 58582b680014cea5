/*
 * Keeps the loaded config assets keyed by their runtime type, so each config class has at most one
 * instance.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class ConfigManager
{
    Dictionary<Type, JScriptableObject> _ConfigDic;

    public void init(object[] datas)
    {
       _ConfigDic = new Dictionary<Type, JScriptableObject>();
        for (int i = 0; i < datas.Length; i++)
        {
            // Dictionary.Add throws on a second object of the same type, and the cast throws for
            // an object that is not a JScriptableObject.
            _ConfigDic.Add(datas[i].GetType(), (JScriptableObject)datas[i]);
        }
    }

    /// <summary>
    /// This matches the exact type only, and init must have run first.
    /// </summary>
    public bool isExistConfig<T>() where T : ScriptableObject
    {
        if (_ConfigDic.ContainsKey(typeof(T)))
        {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// The config of exactly type T, or null when none was loaded.
    /// </summary>
    public T GetConfig<T>() where T : JScriptableObject
    {
        JScriptableObject config;
        if (_ConfigDic.TryGetValue(typeof(T), out config))
        {
            return (T)config;
        }
        return null;
    }
}
