/*
 * Grid button whose click opens a new MemberView; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarGridAddComponent : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }


    public void OnClick()
    {
        MemberView.Create();
    }
}
