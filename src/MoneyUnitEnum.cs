/*
 * Lists money suffixes starting at none = 1, so they run consecutively up to aj = 15.
 */
using UnityEngine;

public  enum MoneyUnitEnum
{
    none=1,//1
    K,//2
    M,//3
    B,//4
    T,//5
    aa,//6
    ab,//7
    ac,//8
    ad,//9
    ae,//10
    af,//11
    ag,
    ah,
    ai,
    aj,
}
