// Stand-in for the HTMLEngine renderer (an HTML view on NGUI): NGUIHTML keeps the HTML text it is
// given; nothing is rendered.
using UnityEngine;

namespace HTMLEngine
{
	public abstract class HtDevice {}

	public struct HtColor
	{
		public string value;
		public static HtColor Parse(string text) { return new HtColor { value = text }; }
	}

	public static class HtEngine
	{
		public static HtDevice device { get; private set; }
		public static HtColor LinkHoverColor;
		public static void RegisterDevice(HtDevice value) { device = value; }
	}
}

namespace HTMLEngine.NGUI
{
	public class NGUIDevice : HtDevice {}
}

public class NGUIHTML : MonoBehaviour
{
	public string html;
}
