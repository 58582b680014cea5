/*
 * Caches sprites by sprite sheet path and answers sprite loads through
 * ResourcesLoadBridge.LoadSpriteHook, which the constructor registers. A "sheet@name" path is
 * split into sheet and sprite name. The first request for a sheet loads all of its sprites with
 * LoadAll and stores them by name; later requests are answered straight from the dictionary.
 * CreateInstance makes the single instance, and Instance stays null until it is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpritesCacheManager
{
    private static SpritesCacheManager _instance;

    private Dictionary<string, Dictionary<string, Sprite>> _dataDic;

    private SpritesCacheManager()
    {
        _dataDic = new Dictionary<string, Dictionary<string, Sprite>>();
	    Framework.ResourcesLoadBridge.LoadSpriteHook += LoadSpriteHook;
    }


	/// <summary>
	/// 加载图片使用的hook函数
	/// </summary>
	/// <param name="path"></param>
	/// <param name="finishCallback"></param>
	/// <param name="param"></param>
	private void LoadSpriteHook(string path, Action<Sprite, object[]> finishCallback,object[] param)
	{
		string absPath = path;
		string spName = string.Empty;
		bool isBigSprite = path.Contains("@");

		if (isBigSprite)
		{
			// With more than one '@', only the first two pieces are used.
			string[] temp = path.Split('@');
			absPath = temp[0];
			spName = temp[1];
		}

		//已经加载过Sprites 则直接访问字典
		if (_dataDic.ContainsKey(absPath))
		{
			// The sheet is already cached but has no sprite of that name, so the error is logged
			// and the callback gets null.
			if (_dataDic[absPath].ContainsKey(spName))
			{
				finishCallback(_dataDic[absPath][spName],param);
			}
			else
			{
				Debug.LogError("*** SpritesCacheManager.LoadSpriteHook Error : 没有找到Sprite :" + path);
				finishCallback(null, param);
			}
		}
		else //需要重新加载文件
		{
			Framework.ResourcesLoadBridge.LoadAll<Sprite>(absPath, (sprites, objs) =>
			{
				Sprite output = null;
				if (sprites != null && sprites.Length > 0)
				{
					// Sprite names within one sheet must be unique, because Dictionary.Add throws
					// on a repeated key. If the load returns nothing, no entry is stored, so the
					// next request tries the load again. In either case the callback gets null
					// when the name is not found.
					_dataDic.Add(absPath, new Dictionary<string, Sprite>());
					foreach (var unit in sprites)
					{
						_dataDic[absPath].Add(unit.name, unit);
						if (unit.name == spName)
						{
							output = unit;
						}
					}
				}
				finishCallback(output, param);
			});
		}

	}

    public static SpritesCacheManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public static void CreateInstance()
    {
        // Repeat calls do nothing, so the hook is registered only once.
        if (_instance == null)
        {
            _instance = new SpritesCacheManager();
        }
    }
}
