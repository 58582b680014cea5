// Stand-in for the maker's Framework.AudioBridge (framework not available here): one-shot sounds through AudioManager.
namespace Framework
{
    public static class AudioBridge
    {
        // args: optional volume and pitch, as floats.
        public static void Play(string path, params object[] args)
        {
            if (!AudioManager.HasInstance)
            {
                return;
            }
            float volume = args.Length > 0 && args[0] is float v ? v : 1f;
            float pitch = args.Length > 1 && args[1] is float p ? p : 1f;
            AudioManager.Instance.PlayAC(path, volume, pitch);
        }
    }
}
