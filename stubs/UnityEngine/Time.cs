// Stand-in for Unity's Time: simulated game time, advanced by EngineLoop a fixed step per frame times timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeDouble;
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)timeDouble; } }
		public static float timeScale { get; set; } = 1f;
	}
}
