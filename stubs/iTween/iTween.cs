// Stands in for the iTween tweening plug-in: each tween is an iTween component on its target, run over frames, with callbacks by SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc,
		easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic,
		easeInOutElastic, punch }
	public enum LoopType { none, loop, pingPong }
	public static class Defaults
	{
		public static float time = 1f, delay = 0f;
		public static EaseType easeType = EaseType.easeOutExpo;
		public static LoopType loopType = LoopType.none;
		public static Color color = Color.white;
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args, false); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, "move", args, true); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "moveby", args, false); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args, false); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, "scale", args, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args, false); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, "color", args, false); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args, false); }

	public static void Stop() { foreach (iTween t in UnityEngine.Object.FindObjectsOfType(typeof(iTween))) t.Kill(); }
	public static void Stop(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) t.Kill(); }
	public static void Stop(GameObject target, bool includeChildren)
	{
		if (!includeChildren) { Stop(target); return; }
		foreach (iTween t in target.GetComponentsInChildren<iTween>(true)) t.Kill();
	}
	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween>()) if (t.tweenName == name) t.Kill();
	}

	static void Launch(GameObject target, string kind, Hashtable args, bool from)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind; t.reverse = from;
		foreach (DictionaryEntry e in args) t.args[e.Key.ToString().ToLower()] = e.Value;
		t.tweenName = t.Arg<string>("name", null);
		t.time = t.Float("time", Defaults.time);
		t.delay = t.Float("delay", Defaults.delay);
		t.isLocal = t.Arg<bool>("islocal", false);
		t.ignoreTimeScale = t.Arg<bool>("ignoretimescale", false);
		object ease = t.Arg<object>("easetype", Defaults.easeType);
		t.easeType = ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
	}

	public string tweenName;
	string kind;
	bool reverse, isLocal, ignoreTimeScale, started, killed;
	float time, delay, elapsed, lastReal = -1f, fromValue, toValue;
	EaseType easeType;
	Vector3 fromVec, toVec, applied;
	Vector3[] path;
	Color fromColor, toColor;
	readonly Dictionary<string, object> args = new Dictionary<string, object>();

	T Arg<T>(string key, T def) { object v; return args.TryGetValue(key, out v) && v is T ? (T)v : def; }
	float Float(string key, float def) { object v; return args.TryGetValue(key, out v) && v != null ? Convert.ToSingle(v) : def; }

	void Kill() { killed = true; enabled = false; Destroy(this); }

	void Update()
	{
		if (killed) return;
		float dt = Time.deltaTime;
		if (ignoreTimeScale) { float now = Time.realtimeSinceStartup; dt = lastReal < 0f ? dt : now - lastReal; lastReal = now; }
		if (!started)
		{
			delay -= dt;
			if (delay > 0f) return;
			Begin();
			if (killed) return;
		}
		else elapsed += dt;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(Ease(easeType, p));
		Callback("onupdate", kind == "value" ? (object)(fromValue + (toValue - fromValue) * Ease(easeType, p)) : Arg<object>("onupdateparams", null));
		if (p >= 1f && !killed)
		{
			killed = true;
			Callback("oncomplete", Arg<object>("oncompleteparams", null));
			Destroy(this);
		}
	}

	void Begin()
	{
		started = true;
		if (kind != "moveby" && kind != "value")
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.started && !other.killed && other.kind == kind) other.Kill();
		Transform tr = transform;
		switch (kind)
		{
			case "move": fromVec = isLocal ? tr.localPosition : tr.position; break;
			case "scale": fromVec = tr.localScale; break;
			case "rotate": fromVec = isLocal ? tr.localEulerAngles : tr.eulerAngles; break;
		}
		toVec = Target(fromVec);
		path = Arg<Vector3[]>("path", null);
		if (kind == "moveby") { fromVec = Vector3.zero; applied = Vector3.zero; }
		if (kind == "value") { fromValue = Float("from", 0f); toValue = Float("to", 0f); }
		if (kind == "color")
		{
			Renderer r = GetComponentInChildren<Renderer>();
			fromColor = r != null && r.material != null ? r.material.color : Color.white;
			toColor = Arg<Color>("color", fromColor);
			toColor = new Color(Float("r", toColor.r), Float("g", toColor.g), Float("b", toColor.b), Float("a", toColor.a));
		}
		if (reverse) { Vector3 v = fromVec; fromVec = toVec; toVec = v; path = null; }
		Callback("onstart", Arg<object>("onstartparams", null));
	}

	Vector3 Target(Vector3 current)
	{
		string key = kind == "move" ? "position" : kind == "scale" ? "scale" : kind == "rotate" ? "rotation" : "amount";
		object v;
		Vector3 t = kind == "moveby" ? Vector3.zero : current;
		if (args.TryGetValue(key, out v))
		{
			if (v is Vector3) t = (Vector3)v;
			else if (v is Transform) { Transform o = (Transform)v; t = kind == "move" ? (isLocal ? o.localPosition : o.position) : kind == "scale" ? o.localScale : (isLocal ? o.localEulerAngles : o.eulerAngles); }
		}
		return new Vector3(Float("x", t.x), Float("y", t.y), Float("z", t.z));
	}

	void Apply(float e)
	{
		Transform tr = transform;
		switch (kind)
		{
			case "move":
				Vector3 pos = path != null && path.Length > 0 ? OnPath(e) : fromVec + (toVec - fromVec) * e;
				if (isLocal) tr.localPosition = pos; else tr.position = pos;
				break;
			case "moveby":
				Vector3 step = toVec * e - applied; applied = toVec * e;
				tr.localPosition = tr.localPosition + step;
				break;
			case "scale": tr.localScale = fromVec + (toVec - fromVec) * e; break;
			case "rotate":
				Vector3 rot = new Vector3(LerpAngle(fromVec.x, toVec.x, e), LerpAngle(fromVec.y, toVec.y, e), LerpAngle(fromVec.z, toVec.z, e));
				if (isLocal) tr.localEulerAngles = rot; else tr.eulerAngles = rot;
				break;
			case "color":
				Color c = new Color(fromColor.r + (toColor.r - fromColor.r) * e, fromColor.g + (toColor.g - fromColor.g) * e,
					fromColor.b + (toColor.b - fromColor.b) * e, fromColor.a + (toColor.a - fromColor.a) * e);
				foreach (Renderer r in GetComponentsInChildren<Renderer>()) if (r.material != null) r.material.color = c;
				break;
		}
	}

	Vector3 OnPath(float e)
	{
		float total = 0f;
		for (int i = 1; i < path.Length; i++) total += (path[i] - path[i - 1]).magnitude;
		float d = total * e;
		for (int i = 1; i < path.Length; i++)
		{
			float seg = (path[i] - path[i - 1]).magnitude;
			if (d <= seg && seg > 0f) return path[i - 1] + (path[i] - path[i - 1]) * (d / seg);
			d -= seg;
		}
		return path[path.Length - 1];
	}

	void Callback(string key, object param)
	{
		string method = Arg<string>(key, null);
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = Arg<GameObject>(key + "target", gameObject);
		if (target == null) return;
		if (param == null) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
	}

	static float LerpAngle(float a, float b, float t) { float d = ((b - a) % 360f + 540f) % 360f - 180f; return a + d * t; }

	static float Ease(EaseType type, float t)
	{
		string n = type.ToString();
		if (n.StartsWith("easeInOut")) { n = n.Substring(9); return t < 0.5f ? In(n, 2f * t) / 2f : 1f - In(n, 2f - 2f * t) / 2f; }
		if (n.StartsWith("easeIn")) return In(n.Substring(6), t);
		if (n.StartsWith("easeOut")) return 1f - In(n.Substring(7), 1f - t);
		if (type == EaseType.spring) return 1f - In("Elastic", 1f - t);
		return t;
	}

	static float In(string family, float t)
	{
		switch (family)
		{
			case "Quad": return t * t;
			case "Cubic": return t * t * t;
			case "Quart": return t * t * t * t;
			case "Quint": return t * t * t * t * t;
			case "Sine": return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case "Expo": return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case "Circ": return 1f - Mathf.Sqrt(1f - t * t);
			case "Back": return t * t * (2.70158f * t - 1.70158f);
			case "Elastic": return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
			case "Bounce":
				float u = 1f - t;
				float b = u < 1f / 2.75f ? 7.5625f * u * u : u < 2f / 2.75f ? 7.5625f * (u -= 1.5f / 2.75f) * u + 0.75f
					: u < 2.5f / 2.75f ? 7.5625f * (u -= 2.25f / 2.75f) * u + 0.9375f : 7.5625f * (u -= 2.625f / 2.75f) * u + 0.984375f;
				return 1f - b;
		}
		return t;
	}
}
