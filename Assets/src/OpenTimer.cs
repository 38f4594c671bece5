/*
 * Calls OnUpdate at once on Reset, then from Update about every delay milliseconds, until Stop
 * clears the timer.
 */
using UnityEngine;

public class OpenTimer : MonoBehaviour {

	public long delay = 1000;
	public System.Action OnUpdate;

	long? timer;
	public void Stop() {
		timer = null;
	}

	public void Reset() {
		timer = Util.GetUTCUnixTimeMSecs();
		if(OnUpdate != null) OnUpdate();
	}
	
	void Update() {
		if(timer != null && timer != null && (Util.GetUTCUnixTimeMSecs() - timer) > delay)
		{
			timer = Util.GetUTCUnixTimeMSecs();
			if(OnUpdate != null) OnUpdate();
		}
	}
}
