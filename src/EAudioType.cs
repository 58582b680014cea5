/*
 * Sound indices in GameInfo.AudioAssetLoadPaths, named where the code casts them.
 */
public enum EAudioType
{
    Buy = 2
}
