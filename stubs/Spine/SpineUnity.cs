// Stand-in for the Spine-Unity runtime: makes the namespace Spine.Unity exist (its components are in the global namespace here).
namespace Spine.Unity
{
	public static class SpineUnity
	{
	}
}
