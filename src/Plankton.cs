/*
 * Component class that declares no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class Plankton : MonoBehaviour
{
  
}
