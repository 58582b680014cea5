// Stand-in for UnityEngine.UI.ScrollRect (engine not available here): the code only finds it and shows or hides its object; no scrolling.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
    }
}
