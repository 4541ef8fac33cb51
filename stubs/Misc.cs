// Stand-in for plug-ins only named in `using` lines (Rewired, I2 Localization, Tweens, Master Audio)
// and for Unity Test Tools' IntegrationTest.DynamicTest attribute.
namespace Rewired { internal class Placeholder {} }

namespace I2.Loc { internal class Placeholder {} }

namespace Tweens { internal class Placeholder {} }

namespace DarkTonic.MasterAudio { internal class Placeholder {} }

public static class IntegrationTest
{
	// Marks a component as an integration test that runs in the named scene.
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class DynamicTestAttribute : System.Attribute
	{
		internal readonly string sceneName;

		public DynamicTestAttribute(string sceneName)
		{
			this.sceneName = sceneName;
		}
	}
}
