// Stand-in for Unity's Camera (orthographic, looking down +z), Screen and SleepTimeout.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		// The enabled camera tagged MainCamera, else the first enabled one.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var c in Component.all)
					if (c is Camera cam && cam.live)
					{
						if (cam.tag == "MainCamera") return cam;
						// If no camera is tagged MainCamera, this falls back to the first enabled
						// one, while Unity returns null.
						if (first == null) first = cam;
					}
				return first;
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x - rect.x * Screen.width) / (rect.width * Screen.width), (position.y - rect.y * Screen.height) / (rect.height * Screen.height), position.z);
		}

		// z of the result is the camera's depth plus the given distance.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var v = ScreenToViewportPoint(position);
			var p = transform.position;
			// Camera rotation is ignored here, unlike Unity.
			return new Vector3(p.x + (v.x * 2 - 1) * orthographicSize * aspect, p.y + (v.y * 2 - 1) * orthographicSize, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var p = transform.position;
			float vx = ((position.x - p.x) / (orthographicSize * aspect) + 1) / 2, vy = ((position.y - p.y) / orthographicSize + 1) / 2;
			return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, position.z - p.z);
		}

		public Ray ScreenPointToRay(Vector3 pos) { return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0)), Vector3.forward); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
