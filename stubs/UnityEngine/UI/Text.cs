// Stand-in for UnityEngine.UI.Text (uGUI): the text is kept; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
