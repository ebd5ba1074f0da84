/*
 * Replays a text script against the scenes: Main loads scene 0 and passes each non-blank line to
 * Do. Do applies the line to the scene's main script and runs the frames the line asks for. It
 * then compares a Snap of prefs and components with the previous one kept in last. Only changed
 * values print, and objects switched on or off are gathered into two summary lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Does the engine's part: loads scene 0, then plays one command a line from standard input (see
// README) and prints what each changed.
public static class Program
{
	static readonly string[] Prefs = { "Coins", "Level", "CLevel", "Bike", "Ads", "0", "1", "2" };
	// What a new object or key shows when it is left as made: not printed.
	static readonly string[] Defaults = { "off", "\"\"", "(0.00, 0.00, 0.00)", "0", "0.00" };
	static Dictionary<string, string> last = new Dictionary<string, string>();

	static void Main()
	{
		Scenes.Register();
		Application.quitting += () => { Console.WriteLine("quit"); Environment.Exit(0); };
		Application.LoadLevel(0);
		// Even "wait 0" runs one frame, so Start runs and the opening state prints before any
		// input.
		Console.Write(Do("wait 0"));
		for (string line; (line = Console.ReadLine()) != null; )
		{
			if (line.Trim().Length > 0) Console.Write(Do(line));
		}
	}

	/// <summary>
	/// Numbers parse with the invariant culture, so "0.4" works in any locale; a GameObject is
	/// found by its name, among active objects only.
	/// </summary>
	static object Arg(Type type, string text) => type == typeof(GameObject) ? GameObject.Find(text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

	// Runs one command and its frames, and returns what changed.
	public static string Do(string line)
	{
		var before = last;
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Commands address the first script found, skipping the minimap.
		var script = Resources.FindObjectsOfTypeAll<MonoBehaviour>().First(m => !(m is bl_MiniMap));
		var field = script.GetType().GetField(words[0]);
		var method = script.GetType().GetMethods().FirstOrDefault(m => m.Name == words[0] && m.GetParameters().Length == words.Length - 1);
		int frames = 1;
		var keys = new KeyCode[0];
		try
		{
			// The order settles clashes: a key name beats a field, and a field beats a method.
			// Example: "wait 0.2" gives 0.2 / 0.02 = 10 frames, and a Slider field gets its value
			// set rather than being replaced.
			if (words[0] == "wait") frames = Math.Max(1, (int)Math.Round((float)Arg(typeof(float), words[1]) / Time.unscaledDeltaTime));
			else if (Enum.TryParse(words[0], out KeyCode key)) keys = new[] { key };
			else if (field?.GetValue(script) is Slider slider) slider.value = (float)Arg(typeof(float), words[1]);
			else if (field != null) field.SetValue(script, Arg(field.FieldType, words[1]));
			else if (method != null) method.Invoke(script, method.GetParameters().Select(p => Arg(p.ParameterType, words[1])).ToArray());
			else return "unknown command: " + line + "\n";
		}
		catch (Exception e)
		{
			// An invoked method's exception arrives wrapped, so the inner message is shown; no
			// frames run after a failed command.
			return (e.InnerException ?? e).Message + "\n";
		}
		Application.Frame(keys);
		for (int i = 1; i < frames; i++)
		{
			Application.Frame();
		}
		var after = last = Snap();
		if (after["scene"] != before.GetValueOrDefault("scene"))
		{
			// After a scene load only prefs and timeScale carry over, so the new scene's objects
			// are judged against Defaults even where an old object had the same name.
			before = before.Where(p => p.Key.StartsWith("PlayerPrefs") || p.Key == "timeScale").ToDictionary(p => p.Key, p => p.Value);
		}
		var on = new List<string>();
		var off = new List<string>();
		var text = "";
		foreach (var (key, value) in after)
		{
			// A new key that shows a default is skipped, except scene.
			if (before.TryGetValue(key, out var old) ? old == value : Defaults.Contains(value) && key != "scene") continue;
			if (value == "on") on.Add(key);
			else if (value == "off") off.Add(key);
			else text += key + " " + value + "\n";
		}
		if (on.Count > 0) text += "on: " + string.Join(" ", on) + "\n";
		if (off.Count > 0) text += "off: " + string.Join(" ", off) + "\n";
		return text;
	}

	static Dictionary<string, string> Snap()
	{
		var s = new Dictionary<string, string> { ["scene"] = Application.loadedLevel.ToString(), ["timeScale"] = Time.timeScale.ToString() };
		foreach (var key in Prefs)
		{
			s["PlayerPrefs " + key] = PlayerPrefs.GetInt(key).ToString();
		}
		s["PlayerPrefs Sound"] = PlayerPrefs.GetFloat("Sound").ToString("0.00");
		s["PlayerPrefs Music"] = PlayerPrefs.GetFloat("Music").ToString("0.00");
		foreach (var c in Resources.FindObjectsOfTypeAll<Component>())
		{
			if (c is Transform t)
			{
				s[c.name] = c.gameObject.activeSelf ? "on" : "off";
				s[c.name + " at"] = t.position.ToString();
			}
			if (c is Text x) s[c.name + " text"] = "\"" + x.text + "\"";
			if (c is Image i) s[c.name + " fill"] = i.fillAmount.ToString("0.00");
			if (c is AudioSource a) s[c.name + " volume"] = a.volume.ToString("0.00") + (a.isPlaying ? " playing" : "");
			if (c is AudioListener l) s[c.name + " listener"] = l.enabled ? "enabled" : "disabled";
			if (c is Rigidbody r) s[c.name + " kinematic"] = r.isKinematic.ToString();
			if (c is bl_MiniMap b) s[c.name + " target"] = b.m_Target.name;
		}
		return s;
	}
}
