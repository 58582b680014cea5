/*
 * Exposes one public Text field for the Inspector or other code.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerMoneyBarComponent : MonoBehaviour
{
  public Text PerSecText;

}
