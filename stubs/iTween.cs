// A small working replacement for the iTween tween library, written from its callers: each tween is a
// component that runs over the frames, ends on its target and stops an older one of its kind.
using System.Collections;
using System.Linq;
using UnityEngine;
using static System.Math;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInOutBack, easeInBounce }
	public enum LoopType { none, pingPong }

	string kind;
	Hashtable args;
	float elapsed;
	bool running;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "punch", args); }

	static void Launch(GameObject target, string kind, Hashtable args) {
		var t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
	}

	float Get(string key, float otherwise) => args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : otherwise;

	void Update() {
		elapsed += Time.deltaTime;
		float delay = Get("delay", 0), p = Min((elapsed - delay) / Get("time", 1), 1);
		if (p < 0) return;
		if (!running) Begin();
		Apply(Ease(p));
		if (p < 1) return;
		if (args["looptype"] is LoopType.pingPong) {
			var v = from; from = to; to = v;
			elapsed = delay;
			return;
		}
		Send("oncomplete", null);
		Destroy(this);
	}

	void Begin() {
		running = true;
		foreach (var older in gameObject.components.OfType<iTween>().TakeWhile(t => t != this).Where(t => t.kind == kind).ToList()) Destroy(older);
		switch (kind) {
		case "move": from = args["islocal"] is true ? transform.localPosition : transform.position; to = (Vector3)args["position"]; break;
		case "fade": from.x = renderer.material.color.a; to.x = Get("alpha", 0); break;
		case "scale": case "punch": from = transform.localScale; to = (Vector3)args[kind == "scale" ? "scale" : "amount"]; break;
		case "value": from.x = Get("from", 0); to.x = Get("to", 0); break;
		}
		Send("onstart", null);
	}

	void Apply(float e) {
		var v = from * (1 - e) + to * e;
		switch (kind) {
		case "move": if (args["islocal"] is true) transform.localPosition = v; else transform.position = v; break;
		case "fade": foreach (var r in gameObject.Tree().Select(g => g.GetComponent<Renderer>()).Where(r => r != null)) r.material.color.a = v.x; break;
		case "scale": transform.localScale = v; break;
		case "punch": transform.localScale = from + to * (float)(Sin(e * 6 * PI) * (1 - e)); break;
		case "value": Send("onupdate", v.x); break;
		}
	}

	// The callbacks go by name to the tweened object, with the value in the callee's parameter type.
	void Send(string key, object value) {
		if (args[key] is string method) MonoBehaviour.Send(gameObject, method, value);
	}

	float Ease(float p) {
		if (p >= 1) return 1;
		const float s = 1.70158f * 1.525f;
		switch (args["easetype"]) {
		case EaseType.easeInOutBack: p *= 2; return p < 1 ? p * p * ((s + 1) * p - s) / 2 : ((p -= 2) * p * ((s + 1) * p + s) + 2) / 2;
		case EaseType.easeInBounce: return (float)(p * p * Abs(Cos(p * 3 * PI)));
		// An absent or unlisted ease type gives linear motion here, whereas iTween's default ease
		// is easeOutExpo.
		default: return p;
		}
	}
}
