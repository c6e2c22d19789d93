// Stand-in for the iTween animation library: MoveTo and ShakePosition run as a component over the engine clock.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	bool shake, local;
	Vector3 from, to;
	float time, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	// Moves linearly to "position" ("islocal" for the local position) in "time" seconds.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, false, (Vector3)args["position"]);
	}

	// Shakes by up to "x" on the local x axis, less and less over "time" seconds, then returns to the start.
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, true, new Vector3(Convert.ToSingle(args["x"]), 0f));
	}

	static void Launch(GameObject target, Hashtable args, bool shake, Vector3 to)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.shake = shake;
		tween.local = shake || true.Equals(args["islocal"]);
		tween.time = Convert.ToSingle(args["time"]);
		tween.from = tween.Position;
		tween.to = to;
	}

	Vector3 Position
	{
		get { return local ? transform.localPosition : transform.position; }
		set { if (local) transform.localPosition = value; else transform.position = value; }
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		if (!shake)
			Position = Vector3.Lerp(from, to, t);
		else
			Position = t < 1f ? from + to * (UnityEngine.Random.Range(-1f, 1f) * (1f - t)) : from;
		if (t >= 1f)
			Destroy(this);
	}
}
