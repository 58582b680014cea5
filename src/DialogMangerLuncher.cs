/*
 * Creates the shared dialog manager once on Awake, using Root when it is assigned and this object
 * otherwise.
 */
using Framework.Data;
using Framework.UI;
using UnityEngine;

public class DialogMangerLuncher : MonoBehaviour
{
    public GameObject Root;
    public DialogTypeInfo Info;
    // Use this for initialization
    void Awake()
    {
        if (!DialogManger.HasInstance)
        {
            DialogManger.CreateInstance(Root ? Root : this.gameObject, this.Info);
        }
    }
}
