/*
 * Maps a sound index to its load path in GameInfo.AudioAssetLoadPaths.
 */
public static class AudioAssetInfo
{
    public static string GetLoadPathFromIndex(int i)
    {
        return Main.Instance.ConfigMgr.GetConfig<GameInfo>().AudioAssetLoadPaths[i];
    }
}
