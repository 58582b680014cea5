// Stand-in for UnityEngine.UI.Image (engine not available here): sprite and fill kept, nothing drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_PreserveAspect;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        // Unity sizes the rect to the sprite's pixels; blank sprites have no real size, so the rect is left as it is.
        public virtual void SetNativeSize() { }
    }
}
