// Stand-in for iTween: Move/Rotate/Look/Color/Value tweens run by a component's Update (Time.deltaTime), eased, with onupdate/oncomplete sent by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutQuart, easeInOutSine, easeOutExpo, easeInOutExpo, easeInOutBack }

	Hashtable args;
	string type, method, loopType;
	float time, delayLeft, runningTime;
	EaseType easeType;
	bool captured, running, reverse, done;
	Vector3 fromV, toV;
	Color fromC, toC;
	Material material;

	/// <summary>Pairs of key and value; keys are matched without regard to case, as iTween does.</summary>
	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) table.Add(args[i], args[i + 1]);
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
	public static void LookTo(GameObject target, Vector3 looktarget, float time) { Launch(target, Hash("looktarget", looktarget, "time", time), "look", "to"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

	/// <summary>Fades the renderer's material colour of the target and (unless includechildren is false) of every child; linear unless an easetype is given.</summary>
	public static void ColorTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		if (!args.Contains("includechildren") || (bool)args["includechildren"])
		{
			for (int i = 0; i < target.transform.childCount; i++)
			{
				var childArgs = (Hashtable)args.Clone();
				childArgs["ischild"] = true;
				ColorTo(target.transform.GetChild(i).gameObject, childArgs);
			}
		}
		if (!args.Contains("easetype")) args["easetype"] = EaseType.linear;
		Launch(target, args, "color", "to");
	}

	/// <summary>Stops the target's tweens whose kind starts with type ("move" stops MoveTo and MoveBy), leaving the object where it is.</summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween item in target.GetComponents<iTween>())
		{
			string kind = item.type + item.method;
			if (kind.Length >= type.Length && string.Compare(kind, 0, type, 0, type.Length, StringComparison.OrdinalIgnoreCase) == 0) item.Dispose();
		}
	}

	static Hashtable Clean(Hashtable args)
	{
		var table = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args) table[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return table;
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		var tween = target.AddComponent<iTween>();
		tween.args = Clean(args);
		tween.type = type;
		tween.method = method;
		// The speed, islocal and ignoretimescale keys are not read in this stub. iTween derives
		// the duration from speed when it is given; here time, or its one-second default, always
		// decides. Moves are always in world space, and every tween follows Time.deltaTime.
		tween.time = tween.Number("time", 1f);
		tween.delayLeft = tween.Number("delay", 0f);
		tween.loopType = tween.args.Contains("looptype") ? tween.args["looptype"].ToString().ToLowerInvariant() : "none";
		tween.easeType = EaseType.easeOutExpo;
		// Ease names that iTween has but this enum lacks, such as spring or easeInOutCubic, fall
		// back here to easeOutExpo with a warning, where iTween would use them.
		object ease = tween.args["easetype"];
		if (ease is EaseType) tween.easeType = (EaseType)ease;
		else if (ease is string)
		{
			try { tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true); }
			catch (ArgumentException) { Debug.LogWarning("iTween: Unsupported easeType " + ease + "; using easeOutExpo."); }
		}
	}

	float Number(string key, float fallback) { return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback; }

	Vector3 WithAxes(Vector3 v)
	{
		v.x = Number("x", v.x); v.y = Number("y", v.y); v.z = Number("z", v.z);
		return v;
	}

	static float Clerp(float start, float end)
	{
		float d = (end - start) % 360f;
		if (d > 180f) d -= 360f; else if (d < -180f) d += 360f;
		return start + d;
	}

	static Vector3 Clerp(Vector3 start, Vector3 end) { return new Vector3(Clerp(start.x, end.x), Clerp(start.y, end.y), Clerp(start.z, end.z)); }

	// Start values are read when the delay has passed, as iTween does.
	void Capture()
	{
		Transform t = transform;
		switch (type)
		{
			case "move":
				fromV = t.position;
				if (method == "to") toV = args["position"] is Vector3 ? (Vector3)args["position"] : WithAxes(fromV);
				else toV = fromV + t.rotation * (args["amount"] is Vector3 ? (Vector3)args["amount"] : WithAxes(Vector3.zero));
				break;
			case "rotate":
				fromV = t.eulerAngles;
				if (method == "to") toV = Clerp(fromV, args["rotation"] is Vector3 ? (Vector3)args["rotation"] : WithAxes(fromV));
				else toV = fromV + (args["amount"] is Vector3 ? (Vector3)args["amount"] : WithAxes(Vector3.zero)) * 360f;
				break;
			case "look":
				fromV = t.eulerAngles;
				Quaternion keep = t.rotation;
				t.LookAt((Vector3)args["looktarget"]);
				toV = Clerp(fromV, t.eulerAngles);
				t.rotation = keep;
				break;
			case "color":
				Renderer r = GetComponent<Renderer>();
				material = r != null ? r.material : null;
				if (material == null) break;
				fromC = toC = material.color;
				toC.r = Number("r", toC.r); toC.g = Number("g", toC.g); toC.b = Number("b", toC.b); toC.a = Number("a", toC.a);
				break;
			case "value":
				// from and to are read only as numbers in this stub. iTween also tweens Vector2,
				// Vector3, Color and Rect values, which Convert.ToSingle cannot convert.
				fromV = new Vector3(Number("from", 0f), 0f, 0f);
				toV = new Vector3(Number("to", 0f), 0f, 0f);
				break;
		}
		captured = true;
	}

	void Update()
	{
		if (done) return;
		if (!running)
		{
			delayLeft -= Time.deltaTime;
			if (delayLeft > 0f) return;
			if (!captured)
			{
				foreach (iTween other in GetComponents<iTween>())
					if (other != this && other.running && !other.done && type != "value" && other.type == type && other.method == method) other.Dispose();
				Capture();
			}
			running = true;
			runningTime = 0f;
		}
		runningTime += Time.deltaTime;
		if (runningTime < time)
		{
			float p = runningTime / time;
			Apply(Ease(easeType, reverse ? 1f - p : p));
			CallBack("onupdate");
			return;
		}
		Apply(reverse ? 0f : 1f);
		if (type == "value") CallBack("onupdate");
		if (loopType == "loop" || loopType == "pingpong")
		{
			if (loopType == "pingpong") reverse = !reverse;
			else Apply(0f);
			running = false;
			delayLeft = Number("delay", 0f);
		}
		else Dispose();
		CallBack("oncomplete");
	}

	void Apply(float e)
	{
		Transform t = transform;
		Vector3 v = e == 1f ? toV : e == 0f ? fromV : fromV + (toV - fromV) * e;
		switch (type)
		{
			case "move": t.position = v; break;
			case "rotate":
			case "look": t.eulerAngles = v; break;
			case "color":
				if (material != null)
					material.color = e == 1f ? toC : new Color(fromC.r + (toC.r - fromC.r) * e, fromC.g + (toC.g - fromC.g) * e, fromC.b + (toC.b - fromC.b) * e, fromC.a + (toC.a - fromC.a) * e);
				break;
			case "value": args["onupdateparams"] = v.x; break;
		}
	}

	static float Ease(EaseType ease, float t)
	{
		const float s = 1.70158f * 1.525f;
		switch (ease)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return -t * (t - 2f);
			case EaseType.easeInOutQuad: t *= 2f; return t < 1f ? 0.5f * t * t : -0.5f * ((t - 1f) * (t - 3f) - 1f);
			case EaseType.easeOutQuart: t -= 1f; return -(t * t * t * t - 1f);
			case EaseType.easeInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInOutExpo: t *= 2f; return t < 1f ? 0.5f * (float)Math.Pow(2, 10 * (t - 1f)) : 0.5f * (2f - (float)Math.Pow(2, -10 * (t - 1f)));
			case EaseType.easeInOutBack: t *= 2f; if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s)); t -= 2f; return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
			default: return t;
		}
	}

	// Child tweens of a ColorTo send no messages, as in iTween.
	void CallBack(string kind)
	{
		if (args.Contains("ischild") || !(args[kind] is string message)) return;
		GameObject receiver = args[kind + "target"] as GameObject;
		if (receiver == null) receiver = gameObject;
		receiver.SendMessage(message, args[kind + "params"], SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		done = true;
		running = false;
		Destroy(this);
	}
}
