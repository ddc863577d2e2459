// Stand-in for the iTween tweening library: moves or scales a GameObject linearly over time, one component per tween.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	bool scale;
	Vector3 from, to;
	float time, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		// Only position, x, y, z and time are read; iTween's easetype, delay and oncomplete keys
		// are ignored here.
		Vector3 to = args.Contains("position") ? (Vector3)args["position"] : target.transform.position;
		if (args.Contains("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) to.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) to.z = Convert.ToSingle(args["z"]);
		Launch(target, false, target.transform.position, to, args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Launch(target, false, target.transform.position, position, time);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, true, target.transform.localScale, scale, time);
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		Vector3 to = target.transform.localScale;
		target.transform.localScale = scale;
		Launch(target, true, scale, to, time);
	}

	static void Launch(GameObject target, bool scale, Vector3 from, Vector3 to, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.scale = scale;
		tween.from = from;
		tween.to = to;
		tween.time = time;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
		// The motion is always linear, while iTween eases by default.
		Vector3 value = from + (to - from) * t;
		if (scale) transform.localScale = value;
		else transform.position = value;
		if (t >= 1f) Destroy(this);
	}
}
