/*
 * Runs power-up use in a scene and records each use. ExecutePowerup handles taps: it calls the
 * power-up's Execute, and only if that succeeds does it stamp the time that CanUsePowerup checks
 * and raise usedPowerup. AutoExecute does the same without stamping the time and raises
 * autoPowerup instead. Both events append a PowerupTrace holding the power-up's name, the previous
 * word, whole seconds since the round started, whether the use was automatic, and the index of the
 * latest correct word. The traces can be exported either as Parse dictionaries or as a JSONArray.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class PowerupTrace {
	public string name = string.Empty;
	public string previousWord = string.Empty;
	public int time = 0;
	public bool auto = false;
    public int currentWordIndex = 0;
	public PowerupTrace (string n, string p, int t, bool a, int c) {
		name = n;
		previousWord = p;
		time = t;
		auto = a;
        currentWordIndex = c;
	}
}

public class PowerupManager : SceneSingleton<PowerupManager> {
	public delegate void UsePowerupEvent(Powerup powerup);
	public event UsePowerupEvent usedPowerup;
	public event UsePowerupEvent autoPowerup;
	public const float POWERUP_INTERVAL_WAIT_TIME = 3f;

	public Camera uiCamera;
	public Powerup[] powerups;
	float lastPowerupTime;
	public bool CanUsePowerup {
		// Taps are refused until more than 3 seconds have passed since the last tapped use. For
		// example, after a use at 10 s the next tap is allowed after 13 s. Automatic uses don't
		// reset this timer.
		get {	return Time.time - lastPowerupTime > POWERUP_INTERVAL_WAIT_TIME; }
	}

	public List<PowerupTrace> PowerupTraces {get; private set;}

	protected override void Awake ()
	{
		base.Awake ();
		Instance = this;
	}
	
	void Start () {
		PowerupTraces = new List<PowerupTrace>();
		usedPowerup += PowerupManager_usedPowerup;
		autoPowerup += PowerupManager_autoPowerup;
	}

	void TracePowerup(Powerup powerup, bool automatic) {
		// The word index is CorrectWords.Count - 1, so a use before any correct word is recorded
		// as -1.
		PowerupTraces.Add(new PowerupTrace(powerup.Name, WordProcessor.Instance.PreviousWord,(int) (Time.time - Game.Instance.StartTime), automatic, WordProcessor.Instance.CorrectWords.Count - 1));
	}

	void PowerupManager_autoPowerup (Powerup powerup)
	{
		TracePowerup(powerup, true);
	}

	void PowerupManager_usedPowerup (Powerup powerup)
	{
		TracePowerup(powerup, false);
	}

	void AutoExecute(Powerup powerup) {
		if (!powerup.Execute()) {
			return;
		}
		if (autoPowerup != null)
			autoPowerup(powerup);
	}

	/// <summary>
	/// Called when a powerup is tapped on.
	/// </summary>
	/// <param name="powerup">Powerup.</param>
	public void ExecutePowerup(Powerup powerup) {
		if (!powerup.Execute()) {
			return;
		}
		lastPowerupTime = Time.time;
		if (usedPowerup != null)
			usedPowerup(powerup);
	}

	/// <summary>
	/// Both exporters write the same four keys, name, time, auto and word; the previous word is not
	/// exported.
	/// </summary>
	public List<Dictionary<string, object>> PowerupsToParse() {
        List<Dictionary<string, object>> jsonPowerups = new List<Dictionary<string, object>>();
		foreach (PowerupTrace powerup in PowerupTraces) {
            jsonPowerups.Add(new ParseJSONObject().Add("name", powerup.name).Add("time", powerup.time).Add("auto", powerup.auto).Add("word", powerup.currentWordIndex).Get());
		}
		return jsonPowerups;
	}

	public JSONArray PowerupsToJSON() {
		JSONArray jsonPowerups = new JSONArray();
		foreach (PowerupTrace powerup in PowerupTraces) {
			JSONObject o = new JSONObject();
			o.Add("name", powerup.name);
			o.Add("time", powerup.time);
			o.Add("auto", powerup.auto);
			o.Add("word", powerup.currentWordIndex);
			jsonPowerups.Add(o);
	     }
		return jsonPowerups;
	}
}
