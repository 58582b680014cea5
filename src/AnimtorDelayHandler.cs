/*
 * Holds back its object's Animator for DelaySeconds after Start, so reward items animate one
 * after another.
 */
using UnityEngine;

public class AnimtorDelayHandler : MonoBehaviour
{
    public float DelaySeconds { get; set; }

    private Animator _animator;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        if (_animator)
        {
            _animator.enabled = false;
        }
    }

    void Start()
    {
        Invoke("StartAnimator", DelaySeconds);
    }

    private void StartAnimator()
    {
        if (_animator)
        {
            _animator.enabled = true;
        }
    }
}
