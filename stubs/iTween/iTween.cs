// Stand-in for iTween (MoveTo/ScaleTo/RotateTo): an iTween component eases the transform over Time.deltaTime steps, then sends oncomplete and removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// The real iTween offers many more ease types; this stub has only these four.
	/// </summary>
	public enum EaseType { linear, easeOutSine, easeOutExpo, easeOutBack }

	static readonly List<iTween> running = new List<iTween>();

	public string type;
	public float time = 1f, delay;
	public EaseType easeType = EaseType.easeOutExpo;
	public bool isLocal;
	public Hashtable args;
	Vector3 from, to;
	float elapsed;
	bool started;

	/// <summary>
	/// The real iTween logs an error and returns null when given an odd number of arguments; this
	/// stub silently drops the unpaired last argument.
	/// </summary>
	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { Launch(target, "rotate", Hash("rotation", rotation, "time", time)); }

	// A new tween of the same kind on the same object replaces the running one (its oncomplete is not sent).
	static void Launch(GameObject target, string type, Hashtable raw) {
		var args = new Hashtable();
		foreach (DictionaryEntry e in raw) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		running.RemoveAll(t => t == null);
		foreach (var old in running.ToArray())
			if (old.type == type && old.gameObject == target) { running.Remove(old); Destroy(old); }
		var tw = target.AddComponent<iTween>();
		tw.type = type;
		tw.args = args;
		if (args.ContainsKey("time")) tw.time = Convert.ToSingle(args["time"]);
		if (args.ContainsKey("delay")) tw.delay = Convert.ToSingle(args["delay"]);
		if (args.ContainsKey("islocal")) tw.isLocal = (bool)args["islocal"];
		object ease = args["easetype"];
		if (ease is EaseType et) tw.easeType = et;
		else if (ease is string s && Enum.TryParse(s, true, out EaseType parsed)) tw.easeType = parsed;
		running.Add(tw);
	}

	Vector3 Current {
		get {
			if (type == "move") return isLocal ? transform.localPosition : transform.position;
			if (type == "scale") return transform.localScale;
			return isLocal ? transform.localEulerAngles : transform.eulerAngles;
		}
		set {
			if (type == "move") { if (isLocal) transform.localPosition = value; else transform.position = value; }
			else if (type == "scale") transform.localScale = value;
			else if (isLocal) transform.localEulerAngles = value;
			else transform.eulerAngles = value;
		}
	}

	void Begin() {
		started = true;
		from = to = Current;
		string key = type == "move" ? "position" : type == "scale" ? "scale" : "rotation";
		object v = args[key];
		if (v is Transform tr) to = type == "move" ? (isLocal ? tr.localPosition : tr.position) : type == "scale" ? tr.localScale : (isLocal ? tr.localEulerAngles : tr.eulerAngles);
		else if (v is Vector3 vec) to = vec;
		if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
		if (type == "rotate") to = new Vector3(from.x + DeltaAngle(from.x, to.x), from.y + DeltaAngle(from.y, to.y), from.z + DeltaAngle(from.z, to.z));
	}

	static float DeltaAngle(float a, float b) {
		return ((b - a) % 360f + 540f) % 360f - 180f;
	}

	float Ease(float t) {
		switch (easeType) {
			case EaseType.linear: return t;
			case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeOutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
			default: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		}
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!started) Begin();
		float t = time <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / time);
		float e = t >= 1f ? 1f : Ease(t);
		Current = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
		if (t < 1f) return;
		running.Remove(this);
		Destroy(this);
		if (args["oncomplete"] is string method) {
			var target = args["oncompletetarget"] as GameObject;
			if (target == null) target = gameObject;
			target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
