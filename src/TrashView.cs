/*
 * The bin on the trash button: it marks the drop target for deleting a ship, forwards a drag's
 * pointer enter to DragTackingManager and plays the bin animation when a drag starts and when a
 * ship is thrown away.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TrashView : MonoBehaviour, IPointerEnterHandler
{
    // Animator state of the bin animation.
    private const string AnimStateName = "TrashOpen";

    private Animator _animator;

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        DragTackingManager.Instance.OnPointerEnter(eventData);
    }

    public void PlayAnimator()
    {
        if (_animator)
        {
            _animator.Play(AnimStateName, -1, 0f);
        }
    }
}
