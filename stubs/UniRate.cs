// Stand-in for the UniRate plug-in: the rating prompt, whose answers the host gives, and the store's rating page; the network counts as available.
using UnityEngine;

public class UniRate {
	public delegate void OnUserAttemptToRateDelegate ();
	public delegate void OnUserDeclinedToRateDelegate ();
	public delegate void OnUserWantReminderToRateDelegate ();
	public delegate bool ShouldUniRateOpenRatePageDelegate ();

	public event OnUserAttemptToRateDelegate OnUserAttemptToRate;
	public event OnUserDeclinedToRateDelegate OnUserDeclinedToRate;
	public event OnUserWantReminderToRateDelegate OnUserWantReminderToRate;
	public event ShouldUniRateOpenRatePageDelegate ShouldUniRateOpenRatePage;
	public static UniRate Instance { get; } = new UniRate();
	bool prompting;

	public void PromptIfNetworkAvailable () {
		prompting = true;
		Debug.Log("UniRate: rating prompt open");
	}
	public void RateIfNetworkAvailable () {
		if(ShouldUniRateOpenRatePage != null) {
			foreach(ShouldUniRateOpenRatePageDelegate ask in ShouldUniRateOpenRatePage.GetInvocationList()) {
				if(!ask()) {
					return;
				}
			}
		}
		Debug.Log("UniRate: rating page opened");
	}
	/// <summary>
	/// The user's answer to the open prompt: "yes" (rate), "no" (no thanks) or "later" (remind me later).
	/// </summary>
	public void Answer (string answer) {
		if(!prompting) {
			return;
		}
		prompting = false;
		switch(answer) {
		case "yes":
			OnUserAttemptToRate?.Invoke();
			break;
		case "no":
			OnUserDeclinedToRate?.Invoke();
			break;
		case "later":
			OnUserWantReminderToRate?.Invoke();
			break;
		}
	}
}
