// Stand-in for the maker's AudioManager (the audio device): keeps mute flags and what plays; nothing is heard.
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    static AudioManager s_Instance;

    public bool MuteBGM;
    public bool MuteAC;

    // The looping music track, kept while muted (mute only silences it).
    string m_BGM;
    // The last sound effect started and not stopped since.
    string m_LastAC;

    public static AudioManager Instance
    {
        get { return s_Instance; }
    }

    public static bool HasInstance
    {
        get { return s_Instance != null; }
    }

    public string LastAC
    {
        get { return m_LastAC; }
    }

    // host null: the manager gets its own object.
    public static AudioManager CreateInstance(GameObject host)
    {
        if (HasInstance)
        {
            return s_Instance;
        }
        if (host == null)
        {
            host = new GameObject("AudioManager");
        }
        s_Instance = host.AddComponent<AudioManager>();
        return s_Instance;
    }

    void Awake()
    {
        s_Instance = this;
    }

    public bool IsBGMPlaying(string path)
    {
        return m_BGM != null && m_BGM == path;
    }

    public void PlayBGM(string path)
    {
        m_BGM = path;
    }

    public void StopAllBGM()
    {
        m_BGM = null;
    }

    // A one-shot sound effect; volume and pitch have nothing to act on here.
    public void PlayAC(string path, float volume, float pitch)
    {
        if (!MuteAC)
        {
            m_LastAC = path;
        }
    }

    public void StopAllAC()
    {
        m_LastAC = null;
    }

    public void Stop(string path)
    {
        if (m_LastAC == path)
        {
            m_LastAC = null;
        }
        if (m_BGM == path)
        {
            m_BGM = null;
        }
    }
}
