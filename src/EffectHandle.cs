/*
 * Destroys its effect object after LifeTime seconds and passes animation events on to callbacks
 * and audio. Animation events call the public methods, which invoke the matching callback or play
 * and stop sounds by index.
 */
using UnityEngine;

public class EffectHandle : MonoBehaviour
{

    public float LifeTime = 2;

    public System.Action OnDestroy;
    public System.Action OnAnimDispatchCEvt;
    public System.Action<string> OnAnimDispatchStrEvt;

    private float lifeTime;
    private bool isDestory = false;

    void Start()
    {
        // The countdown copies LifeTime in Start, so a later change to LifeTime does not affect a
        // running effect.
        lifeTime = LifeTime;
    }
    public void DispatchCEvt()
    {
        if (OnAnimDispatchCEvt != null)
        {
            OnAnimDispatchCEvt();
        }
    }
    public void DispatchStrEvt(string ins)
    {
        if (OnAnimDispatchStrEvt != null)
        {
            OnAnimDispatchStrEvt(ins);
        }
    }
    public void PlaySoundByIndex(int index)
    {
        Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(index));
    }

    public void StopSoundByIndex(string ins)
    {
        if (AudioManager.HasInstance)
        {
            // An empty string, or "all" in any case, stops every sound. Otherwise indices are
            // split on '|', so "3|7" stops both, and a part that is not a number makes int.Parse
            // throw.
            if (string.IsNullOrEmpty(ins) || ins.ToLower() == "all")
            {
                AudioManager.Instance.StopAllAC();
                return;
            }

            if (ins.Contains("|"))
            {
                string[] strs = ins.Split('|');
                for (int i = 0; i < strs.Length; i++)
                {
                    AudioManager.Instance.Stop(
                        AudioAssetInfo.GetLoadPathFromIndex(int.Parse(strs[i])));
                }
            }
            else
                AudioManager.Instance.Stop(
                     AudioAssetInfo.GetLoadPathFromIndex(int.Parse(ins)));
        }
    }

    void Update()
    {
        if (isDestory)
        {
            return;
        }
        lifeTime -= Time.deltaTime;
        // OnDestroy is invoked before Destroy, while the object still exists, and the flag stops
        // the countdown after it fires.
        if (lifeTime <= 0)
        {
            if (OnDestroy != null)
            {
                OnDestroy();
            }
            Destroy(gameObject);
            isDestory = true;
        }
    }

}
