/*
 * Runs the play screen's camera and HUD. It follows the ninja horizontally and scrolls a
 * background texture. It counts score on a timer and raises the shared speed at score thresholds.
 * It stores the best point and score totals in PlayerPrefs. It also drives the pause, resume,
 * restart and home buttons, together with UniRate callbacks and AdMob calls. Start resets the
 * static values that the ninja and enemies add to; score() ticks on a timer and Update redraws
 * every counter each frame.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public GameObject bg;
	public tk2dUIItem regame;
	public tk2dUIItem back;
	public tk2dUIItem home;
	public tk2dUIItem stop;
	public tk2dUIItem Continue;
	public GameObject Ninja;
	public GameObject systemPause;
	public Vector3 offset;
	public tk2dTextMesh tk2dScore;
	public tk2dTextMesh tk2dScoregameOver;
	public tk2dTextMesh tk2dPoint;
	public tk2dTextMesh tk2dPointgameOver;
	public tk2dTextMesh tk2dPointgameOver1;
	public tk2dTextMesh tk2dScoregameOver1;
	private int iScore;
	private int PointgameOver1 ;
	private int bestPoint;
	private int bestScore;
	private int rate;
	public GoogleAnalyticsV3 googleAnalytics;

	void Awake ()
	{
		// These are subscribed in Awake and removed in OnDestroy, so the rating callbacks last for
		// the object's whole life, unlike the button handlers, which follow enable state.
		UniRate.Instance.OnUserAttemptToRate += new UniRate.OnUserAttemptToRateDelegate (OnUserAttemptToRate);
		
		UniRate.Instance.OnUserDeclinedToRate += new UniRate.OnUserDeclinedToRateDelegate (OnUserDeclinedToRate);

		UniRate.Instance.OnUserWantReminderToRate += new UniRate.OnUserWantReminderToRateDelegate (OnUserWantReminderToRate);
		googleAnalytics.LogScreen("GamePlay");

	}
	
	void OnDestroy ()
	{
		UniRate.Instance.OnUserAttemptToRate -= new UniRate.OnUserAttemptToRateDelegate (OnUserAttemptToRate);
		UniRate.Instance.OnUserDeclinedToRate -= new UniRate.OnUserDeclinedToRateDelegate (OnUserDeclinedToRate);
		UniRate.Instance.OnUserWantReminderToRate -= new UniRate.OnUserWantReminderToRateDelegate (OnUserWantReminderToRate);
	}
	void OnUserAttemptToRate ()
	{
	// Ninja.OnExplode reads this flag: with it set to 1, a death shows ads instead of the rating
	// prompt.
	PlayerPrefs.SetInt ("rate",1);
	}
	void OnUserDeclinedToRate ()
	{
		AdMobAndroid.displayInterstital();
		AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
		AdMobAndroid.createBanner(AdMobAndroidAd.phone_320x50,AdMobAdPlacement.TopCenter);
	}
	void OnUserWantReminderToRate ()
	{
		AdMobAndroid.displayInterstital();
		AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
		AdMobAndroid.createBanner(AdMobAndroidAd.phone_320x50,AdMobAdPlacement.TopCenter);
	}
		// Use this for initialization
	void Start () {
		AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_ID");
		// score() runs at once and then every 0.3 s. InvokeRepeating follows scaled time, so the
		// count halts while timeScale is 0.
		InvokeRepeating ("score", 0, 0.3f);
		// StaticController fields are static and keep their values across scene loads, so each run
		// must reset them here.
		StaticController.points = 0;
		StaticController.speed = 3f;
		if(PlayerPrefs.HasKey ("point")) {
			bestPoint = PlayerPrefs.GetInt ("point");
				} else {
					bestPoint = 0;
					PlayerPrefs.SetInt ("point",bestPoint);
				}
		if(PlayerPrefs.HasKey ("score")) {
				bestScore = PlayerPrefs.GetInt ("score");
				} else {
					bestScore = 0;
					PlayerPrefs.SetInt ("score",bestScore);
				}
	}
	float pos = 0.0f;
	float speed = 0.0005f;
	void parallax(){
		if(Time.timeScale == 1) {
			// Keeps the texture offset between -1 and 0. The step is per frame, not per second: at
			// 0.0005 a full cycle takes 2000 frames, and the scroll stops while paused.
			pos -= speed;
			if(pos < -1.0f)
				pos += 1.0f;
			bg.renderer.material.mainTextureOffset = new Vector2(pos,0);
				}
	}

	void Update () {
		if(this.Ninja != null){
			// Camera x trails the ninja by offset.x minus 0.35; y stays 0 and z stays -10.
			transform.position = new Vector3(Ninja.transform.position.x - offset.x + 0.35f, 0, -10);
		parallax();}
		tk2dPointgameOver.text = StaticController.points.ToString();
		tk2dPointgameOver.Commit();
		tk2dScoregameOver.text = iScore.ToString();
		tk2dScoregameOver.Commit();
		tk2dPoint.text = StaticController.points.ToString();
		tk2dPoint.Commit();
		// Each case fires only while iScore equals its threshold, and speed keeps the new value
		// afterwards. For example, speed stays 4 for scores 100 through 249. Speed never drops
		// during a run; Start resets it to 3.
		switch(iScore){
		case 50:
			StaticController.speed = 3.5f;
			break;
		case 100:
			StaticController.speed = 4f;
			break;
		case 250:
			StaticController.speed = 4.5f;
			break;
		case 500:
			StaticController.speed = 5f;
			break;
		case 1000:
			StaticController.speed = 6f;
			break;
		case 2000:
			StaticController.speed = 8f;
			break;
		}
		if(Input.GetKey(KeyCode.Escape)){
			Time.timeScale = 0;
			systemPause.SetActive(true);
		}
		// bestPoint was read once in Start, so while the run beats it the new best is saved every
		// frame.
		if(StaticController.points > bestPoint) {
			PlayerPrefs.SetInt("point",StaticController.points);
			tk2dPointgameOver1.text = StaticController.points.ToString();
			tk2dPointgameOver1.Commit();
		} else { tk2dPointgameOver1.text = PlayerPrefs.GetInt("point").ToString();
		tk2dPointgameOver1.Commit();
		}
		// This uses the same pattern as points: the display shows the run's score while it beats
		// the stored best, and otherwise shows the stored best.
		if(iScore > bestScore){
			PlayerPrefs.SetInt("score",iScore);
			tk2dScoregameOver1.text = iScore.ToString();
			tk2dScoregameOver1.Commit();
		} else {tk2dScoregameOver1.text = PlayerPrefs.GetInt("score").ToString();
			tk2dScoregameOver1.Commit();
		}
	}
	void score(){
		// The ninja destroys itself on death, so both counters stop growing once it is gone.
		if(this.Ninja != null){
			iScore += 1;
			StaticController.points += 5;
			tk2dScore.text = iScore.ToString();
			tk2dScore.Commit();
		}
	}

	void	OnEnable(){
		regame.OnClick += OnClickregame;
		home.OnClick += OnClickhome;
		back.OnClick += OnClickback;
		stop.OnClick += OnClickstop;
		Continue.OnClick += OnClickcontinue;

	}
	void OnDisable(){
		regame.OnClick -= OnClickregame;
		home.OnClick -= OnClickhome;
		back.OnClick -= OnClickback;
		stop.OnClick -= OnClickstop;
		Continue.OnClick -= OnClickcontinue;
	}
	void OnClickregame(){
		Application.LoadLevelAsync("GamePlay");
		// Time.timeScale is global and lasts beyond this scene, so it is set back to 1 here;
		// otherwise a pause would carry into the loaded scene.
		Time.timeScale = 1;
		AdMobAndroid.destroyBanner();
	}
	void OnClickback(){
		Application.LoadLevelAsync("Home");
		Time.timeScale = 1;
		AdMobAndroid.destroyBanner();
	}
	void OnClickhome(){
		Application.LoadLevelAsync("Home");
		Time.timeScale = 1;
		AdMobAndroid.destroyBanner();
	}
	void OnClickstop(){
		// Pauses, shows the pause panel and adds a bottom banner; OnClickcontinue reverses all
		// three.
		Time.timeScale = 0;
		systemPause.SetActive(true);
		AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
		AdMobAndroid.createBanner(AdMobAndroidAd.phone_320x50,AdMobAdPlacement.BottomCenter);
	}
	void OnClickcontinue(){
		Time.timeScale = 1;
		systemPause.SetActive(false);
		AdMobAndroid.destroyBanner();
	}
}
