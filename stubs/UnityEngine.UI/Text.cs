// Stand-in for UnityEngine.UI.Text (engine not available here): the string is kept, nothing drawn.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        // null reads back as "", as in Unity.
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
