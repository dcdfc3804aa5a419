// Stands in for PlayMaker's PlayMakerFSM: a small state-graph interpreter; the graph is the text asset Resources "Fsm/<graphName>" (default: the GameObject's name).
// Format, one entry a line, '#' starts a comment; the first state is the start state:
//   state NAME [METHOD [ARG]]   entering NAME sends METHOD (with the string ARG if given) to this GameObject
//   delay SECONDS|MEMBER        then waits that long (or the float field/property MEMBER of a component here) and fires FINISHED
//   on EVENT NEXT               in the state above, EVENT leads to state NEXT;  "any EVENT NEXT" is a global transition
// A delay of 0 fires FINISHED in the same frame. Events sent while a state is entered queue up; a disabled FSM drops events and its timer waits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour
{
	class State { public string name, method, arg, delay; public Dictionary<string, string> on = new Dictionary<string, string>(); }

	public string graphName = "";
	Dictionary<string, State> states;
	readonly Dictionary<string, string> global = new Dictionary<string, string>();
	readonly Queue<KeyValuePair<string, State>> pending = new Queue<KeyValuePair<string, State>>();
	State current;
	float timer = -1f;
	bool busy;
	Fsm fsm;

	public Fsm Fsm { get { return fsm ?? (fsm = new Fsm(this)); } }
	public string ActiveStateName { get { return current != null ? current.name : ""; } }

	void Start() { Load(); }

	void Update()
	{
		if (timer < 0f) return;
		timer -= Time.deltaTime;
		if (timer > 0f) return;
		timer = -1f;
		pending.Enqueue(new KeyValuePair<string, State>("FINISHED", current));
		Run(null);
	}

	public void SendEvent(string eventName)
	{
		if (!enabled) return;
		Load();
		pending.Enqueue(new KeyValuePair<string, State>(eventName, null));
		Run(null);
	}

	void Load()
	{
		if (states != null) return;
		states = new Dictionary<string, State>();
		string n = string.IsNullOrEmpty(graphName) ? gameObject.name.Replace("(Clone)", "").Trim() : graphName;
		TextAsset asset = Resources.Load("Fsm/" + n, typeof(TextAsset)) as TextAsset;
		if (asset == null) { Debug.LogWarning("PlayMakerFSM: no graph Fsm/" + n); return; }
		State s = null, first = null;
		foreach (string line in asset.text.Split('\n'))
		{
			string[] w = line.Split('#')[0].Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			if (w[0] == "state")
			{
				s = new State { name = w[1], method = w.Length > 2 ? w[2] : null, arg = w.Length > 3 ? w[3] : null };
				states[s.name] = s;
				if (first == null) first = s;
			}
			else if (w[0] == "delay") s.delay = w[1];
			else if (w[0] == "on") s.on[w[1]] = w[2];
			else if (w[0] == "any") global[w[1]] = w[2];
		}
		if (first != null) Run(first);
	}

	void Run(State enter)
	{
		if (busy) return;
		busy = true;
		try
		{
			if (enter != null) Enter(enter);
			while (pending.Count > 0)
			{
				if (!enabled) { pending.Clear(); break; }
				KeyValuePair<string, State> e = pending.Dequeue();
				if (e.Value != null && e.Value != current) continue;
				string next;
				if ((current != null && current.on.TryGetValue(e.Key, out next)) || global.TryGetValue(e.Key, out next)) Enter(states[next]);
			}
		}
		finally { busy = false; }
	}

	void Enter(State s)
	{
		current = s;
		timer = -1f;
		if (s.method != null)
		{
			if (s.arg != null) gameObject.SendMessage(s.method, s.arg);
			else gameObject.SendMessage(s.method);
		}
		if (s.delay == null) return;
		float d = Delay(s.delay);
		if (d > 0f) timer = d;
		else pending.Enqueue(new KeyValuePair<string, State>("FINISHED", s));
	}

	float Delay(string delay)
	{
		float d;
		if (float.TryParse(delay, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (Component c in GetComponents<Component>())
		{
			FieldInfo f = c.GetType().GetField(delay, flags);
			if (f != null) return Convert.ToSingle(f.GetValue(c));
			PropertyInfo p = c.GetType().GetProperty(delay, flags);
			if (p != null) return Convert.ToSingle(p.GetValue(c, null));
		}
		Debug.LogWarning("PlayMakerFSM: no delay member " + delay);
		return 0f;
	}
}
