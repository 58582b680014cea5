/*
 * Keeps a reward arrow in step with the member daily award each frame: for members it shows the
 * arrow until the award is taken and hides it afterwards, and for non-members it leaves the arrow
 * untouched.
 */
using DG.Tweening;
using UnityEngine;

public class MemberComponent : MonoBehaviour
{

    public GameObject arrow;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
            if (Main.Instance.IsMember)
            {
                if (Main.Instance.isObtainMemberDailyAward && arrow.activeSelf)
                {
                    arrow.SetActive(false);
                }
                else if (!Main.Instance.isObtainMemberDailyAward && !arrow.activeSelf)
                {
                    arrow.SetActive(true);
                }
            }

    }
}
