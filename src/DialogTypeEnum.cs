/*
 * Declares a serializable enum whose single member, Baisc, is zero.
 */
using UnityEngine;

[System.Serializable]
public enum DialogTypeEnum
{
    Baisc = 0
}
