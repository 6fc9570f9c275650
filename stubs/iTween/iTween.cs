// Stand-in for iTween (the tweening library): ValueTo eases a float over time and reports it each frame; Stop; Hash.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutExpo }

	// The running tweens, to find those of an object for Stop.
	static readonly List<iTween> running = new List<iTween>();

	string type;
	float time;
	float from;
	float to;
	EaseType easeType = EaseType.easeInOutExpo;
	string onUpdate;
	float elapsed;
	bool stopped;

	// Builds the argument table from name, value, name, value...
	public static Hashtable Hash (params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	// Eases a float from `from` to `to` over `time` seconds, sending `onupdate` with the value
	// to the target each frame; the last value sent is exactly `to`.
	public static void ValueTo (GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.type = "value";
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.from = args.ContainsKey("from") ? Convert.ToSingle(args["from"]) : 0f;
		tween.to = args.ContainsKey("to") ? Convert.ToSingle(args["to"]) : 0f;
		if (args.ContainsKey("easetype")) tween.easeType = ToEaseType(args["easetype"]);
		tween.onUpdate = args["onupdate"] as string;
		running.Add(tween);
	}

	// Ends the target's running tweens of that type ("value").
	public static void Stop (GameObject target, string type)
	{
		foreach (iTween tween in running.ToArray())
		{
			if (tween == null) { running.Remove(tween); continue; }
			if (tween.gameObject == target && tween.type == type) tween.End();
		}
	}

	static EaseType ToEaseType (object value)
	{
		if (value is EaseType) return (EaseType)value;
		return (EaseType)Enum.Parse(typeof(EaseType), value.ToString());
	}

	void Update ()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		bool done = time <= 0f || elapsed >= time;
		float value = done ? to : Ease(from, to, elapsed / time);
		if (!string.IsNullOrEmpty(onUpdate))
			gameObject.SendMessage(onUpdate, value, SendMessageOptions.DontRequireReceiver);
		if (done) End();
	}

	void OnDestroy () { running.Remove(this); }

	void End ()
	{
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}

	float Ease (float start, float end, float t)
	{
		float change = end - start;
		switch (easeType)
		{
			case EaseType.easeInOutExpo:
				// Exponential: slow start, fast middle, slow end, symmetric about t = 0.5.
				if (t <= 0f) return start;
				if (t < 0.5f) return start + change * 0.5f * Mathf.Pow(2f, 20f * t - 10f);
				return start + change * (1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f));
			default:
				return start + change * t;
		}
	}
}
