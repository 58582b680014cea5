/*
 * Downloads a remote version text file and compares it with the copy saved on the device. If the
 * two differ or the saved config asset bundle is missing, it downloads the bundle, saves the
 * bundle and then the version file, and loads the bundle's assets into ConfigMgr. If the versions
 * match, or the network request fails, it loads the saved bundle instead. After any load, Reset
 * rebuilds the car shop and tasks from the new config. UpdateConfig is an IEnumerator, so it must
 * run as a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class HotUpdate {

    private static HotUpdate _instance;
    public HotUpdate() {}
    /// <summary>
    /// Creates the shared instance on first access. The constructor is public, so other instances
    /// can still be made with new.
    /// </summary>
    public static HotUpdate Instance {
        get {
            if (_instance == null) {
                _instance = new HotUpdate();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Set only after a bundle has been downloaded and loaded. Any later UpdateConfig call then
    /// skips straight to the language parsing.
    /// </summary>
    private bool getDataFromNetSuccess = false;

    public IEnumerator UpdateConfig() {
        // Gives the server connection a short head start before the download is attempted.
        yield return new WaitForSeconds(0.2f); // 等待服务器连接
        if (!getDataFromNetSuccess) {
            string projectName = "/MergeShip"; // 项目名称
            string platformStr = string.Empty; // 当前平台的约定名
            string directoryPath = string.Empty; // 下载到本地的路径
            string downABPath = string.Empty; // 下载到本地的 ab文件 的完整路径
            string downVerPath = string.Empty; // 下载到本地的 version文件 的完整路径

            if (Application.platform == RuntimePlatform.Android) {
                platformStr = "/Android";
                directoryPath = Application.persistentDataPath + "/hotUpdate";
                downABPath = directoryPath + "/config";
                downVerPath = directoryPath + "/version.txt";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                platformStr = "/iOS";
                directoryPath = Application.persistentDataPath + "/hotUpdate";
                downABPath = directoryPath + "/config";
                downVerPath = directoryPath + "/version.txt";
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor) {
                platformStr = "/Android";
                directoryPath = Application.dataPath + "/hotUpdate";
                downABPath = directoryPath + "/config";
                downVerPath = directoryPath + "/version.txt";
            }

            string abNetURL = Main.Instance.ConfigMgr.GetConfig<GameInfo>().HotUpdateURL + projectName + platformStr + "/config"; // ab外网路径
            string verNetURL = Main.Instance.ConfigMgr.GetConfig<GameInfo>().HotUpdateURL + projectName + platformStr + "/version.txt"; // ver外网路径

            // -------------- 热更逻辑：-------------------
            // 1.下载网上 version 文件
            // 2.判断本地 version 是否存在
            // --2.1 不存在，则连接网上资源，并创建文件夹和数据文件
            // --2.1.1 下载网上 assetBundle
            // --2.1.2 保存网上 assetBundle 到本地
            // --2.1.3 保存网上 version 到本地
            // --2.2.1 存在，则判断网上version 与 本地 version
            // --2.2.2 修改，则保存到本地
            // --2.2.3 不修改，则直接从本地文件读取

            // 下载网上 version 文件
            WWW wNetVer = new WWW(verNetURL);
            yield return wNetVer;

            if (string.IsNullOrEmpty(wNetVer.error) && wNetVer.isDone) {
                // 获取本地的 version
                WWW wLocalVer = new WWW("file://" + downVerPath);
                yield return wLocalVer;

                // A new download happens when the two version texts differ or when the bundle file
                // is gone, so a saved version file on its own never suppresses it.
                if (wLocalVer.text != wNetVer.text || !File.Exists(downABPath)) {
                    // 不相同表示：修改了，则保存到本地
                    if (!File.Exists(downVerPath)) {
                        // Runs when the version file is missing, which covers a first run.
                        // CreateDirectory does nothing if the folder already exists.
                        Directory.CreateDirectory(directoryPath);
                    }

                    // 连接网上资源
                    WWW netABW = new WWW(abNetURL);
                    yield return netABW;
                    if (string.IsNullOrEmpty(netABW.error) && netABW.isDone) {
                        // The bundle is written before the version file, so the saved version only
                        // changes once the bundle it describes has been stored.
                        File.WriteAllBytes(downABPath, netABW.bytes);
                        File.WriteAllBytes(downVerPath, wNetVer.bytes);
                        object[] objs = netABW.assetBundle.LoadAllAssets();
                        getDataFromNetSuccess = true;
                        Main.Instance.ConfigMgr.init(objs);
                        // Must follow init, because the car shop and tasks read the newly loaded
                        // config.
                        Reset();
                        netABW.assetBundle.Unload(true);
                    }
                    netABW.Dispose();
                }
                else {
                    // 读取本地配置文件
                    AssetBundle ab = AssetBundle.LoadFromFile(downABPath);
                    Main.Instance.ConfigMgr.init(ab.LoadAllAssets());
                    Reset();
                    ab.Unload(true);
                }
                wLocalVer.Dispose();
            }
            else {
                // 没连接到网上资源
                if (File.Exists(downABPath)) {
                    // 存在本地资源
                    AssetBundle ab = AssetBundle.LoadFromFile(downABPath);
                    Main.Instance.ConfigMgr.init(ab.LoadAllAssets());
                    Reset();
                    ab.Unload(true);
                }
            }
            wNetVer.Dispose();
        }

        // Runs on every call, including when an earlier successful download caused the update
        // block to be skipped.
        MultiLanguageHandler.ParseMultiLanguage();
    }	

    private void Reset() {
        Main.Instance.GameCarShop.init();
        TaskManager.Instance.Init();
    }
}
