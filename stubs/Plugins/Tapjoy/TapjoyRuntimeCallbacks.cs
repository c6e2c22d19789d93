// Stand-in for the Tapjoy ad SDK's runtime callbacks: the app's subclass answers the SDK's questions.
namespace TapjoyUnity
{
	public abstract class TapjoyRuntimeCallbacks
	{
		public abstract string GetFyberUserId();
	}
}
