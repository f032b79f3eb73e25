using UnityEngine;
using Parse;

public class TimeWarpPower : Powerup {
	public int secondsToAdd = 10;
	/// <summary>
	/// Static, so the use count is shared by every TimeWarpPower instance; each round's power
	/// resets it when it wakes.
	/// </summary>
	static int currentCount = 0;

	void Awake () {
		Name = "Time_Warp";
		currentCount = 0;
	}

	public override bool Execute ()
	{
		// Post-increment: with maxTimeWarp 2, uses 1 and 2 go through, the second disables the
		// button, and later attempts return false.
		if (currentCount++ >= ParseConfig.CurrentConfig.Get<int>("maxTimeWarp")) {
			return false;
		}
		Game.Instance.AddTime(secondsToAdd);
		if (currentCount >= ParseConfig.CurrentConfig.Get<int>("maxTimeWarp")) {
			Disable();
		}
		return base.Execute();
	}
}
