/*
 * The bin on the trash button: it marks the drop target for deleting a ship and plays the bin
 * animation when a drag starts and when a ship is thrown away.
 */
using UnityEngine;

public class TrashView : MonoBehaviour
{
    // Animator state of the bin animation.
    private const string AnimStateName = "TrashOpen";

    private Animator _animator;

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void PlayAnimator()
    {
        if (_animator)
        {
            _animator.Play(AnimStateName, -1, 0f);
        }
    }
}
