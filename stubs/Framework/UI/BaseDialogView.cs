// Stand-in for the maker's Framework.UI.BaseDialogView (framework not available here): a short message that hides itself.
using UnityEngine;
using UnityEngine.UI;

namespace Framework.UI
{
    public class BaseDialogView : MonoBehaviour
    {
        public Text Label;

        // Seconds the message stays up each time the object is turned on.
        [SerializeField]
        float showTime = 2f;

        float m_Left;

        void OnEnable()
        {
            m_Left = showTime;
        }

        // Hidden, not destroyed: the dialog manager reuses the object.
        void Update()
        {
            m_Left -= Time.deltaTime;
            if (m_Left <= 0f)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
