using UnityEngine;
using DG.Tweening;

/// <summary>
/// 获取类型
/// </summary>
public enum GetEnum { 
    Normal,
    ShipyardLvUp,
    PortLvUp
}
