// Stand-in for the maker's Framework.ResourcesLoadBridge (framework not available here): synchronous loads from Resources.
using System;
using UnityEngine;

namespace Framework
{
    public static class ResourcesLoadBridge
    {
        // When set, sprite loads go through it (path, callback, extra params).
        public static event Action<string, Action<Sprite, object[]>, object[]> LoadSpriteHook;

        // The engine's loader already gives a fresh, active, unparented instance named after the asset.
        public static void LoadPrefab(string path, Action<GameObject, object[]> callback, params object[] args)
        {
            GameObject instance = Resources.Load<GameObject>(path);
            callback(instance, args);
        }

        public static void LoadSprite(string path, Action<Sprite, object[]> callback, params object[] args)
        {
            if (LoadSpriteHook != null)
            {
                LoadSpriteHook(path, callback, args);
                return;
            }
            callback(Resources.Load<Sprite>(path), args);
        }

        public static void LoadAll<T>(string path, Action<T[], object[]> callback, params object[] args) where T : UnityEngine.Object
        {
            callback(Resources.LoadAll<T>(path), args);
        }

        public static void UnLoadPrefab(GameObject instance)
        {
            UnityEngine.Object.Destroy(instance);
        }
    }
}
