/*
 * Controls the running player. Update moves it right at the shared speed, handles tap jumps and
 * the double jump, and kills it below y -3. While a magnet is active, Update also pulls nearby
 * gold toward it. Trigger contacts reset jump state on ground, start a volley of thrown attacks,
 * start the magnet, or collect gold for 30 points. OnExplode logs the death, spawns debris and
 * shows the game-over objects. It then shows ads or a rating prompt depending on the stored flag,
 * and destroys the ninja.
 */
using UnityEngine;
using System.Collections;

public class Ninja : MonoBehaviour {
	public Explode dead;
	public GameObject tree;
	private bool isjump;
	private bool isdoublejump;
	public GameObject attackPrefab;
	public float jump = 100;
	private int totalsPart = 4;
	public float speedAttack = 700f;
	private int count;
	public GameObject bg;
	public GameObject EffectOfRun;
	public GameObject shadow;
	private GameObject target;
	public GameObject magnet;
	private float distance;
	private GameObject[] golds;
	private float magnetSpeed = 8.0f;
	private bool ismagnet;
	private int magnetCount;
	private int countClick ;
	public GameObject systeGameOver;
	public GameObject effectOfGold;
	private int rate;
	public GoogleAnalyticsV3 googleAnalytics;

	// Use this for initialization
	void Start () {
		count = 0;
		// Creates the rate flag with 0 so OnExplode can read it; CameraFollow sets it to 1 when
		// the user tries to rate.
		if(!PlayerPrefs.HasKey ("rate")) {
			PlayerPrefs.SetInt ("rate",0);
				}
	}
	
	// Update is called once per frame
	void Update () {

		transform.Translate(Vector2.right * StaticController.speed * Time.deltaTime);
		// A tap on the ground calls Jump. A second tap in the air gives the double jump, and
		// isdoublejump blocks further taps until a Ground trigger clears it.
		if(Input.GetMouseButtonDown(0)&& !isdoublejump && countClick < 2){
			if(!isjump){
				Jump();} else {
				// Velocity is zeroed first, so the result is always (0.5, 8) whatever the fall
				// speed was.
				rigidbody2D.velocity = Vector2.zero;
				rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x + 0.5f,rigidbody2D.velocity.y + 8);
				this.gameObject.GetComponent<tk2dSpriteAnimator>().Play("NinjaJump");
				EffectOfRun.SetActive(false);
				isjump = true;
				isdoublejump = true;
				Audio.Instance.PlayDoubleJump ();
			}
		}
		if(transform.position.y < -3f){
			OnExplode();
		}

		if(ismagnet){
			// Searches all gold objects every frame and moves those within 5 units toward the
			// ninja at 8 units per second.
			golds = GameObject.FindGameObjectsWithTag("gold");
			if(golds != null){
				foreach(var i in golds)
				{
					distance = Vector3.Distance(transform.position,i.transform.position);
					if(distance < 5)
						i.transform.position = Vector3.MoveTowards(i.transform.position,this.transform.position,magnetSpeed*Time.deltaTime);
				}
			}
		}
	
	}
		public void Jump(){
			isjump = true;
			rigidbody2D.velocity = Vector2.zero;
			// Jump also resets velocity, here to exactly (0.5, 10). LegNinja calls this method
			// after a stomp, and because Jump clears isdoublejump, a stomp gives the air jump
			// back.
			rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x +0.5f,rigidbody2D.velocity.y + 10);
			this.gameObject.GetComponent<tk2dSpriteAnimator>().Play("NinjaJump");
			EffectOfRun.SetActive(false);
			shadow.SetActive(false);
			isdoublejump = false;
			Audio.Instance.PlayJump ();
		}
	void Instance_pyo(){
		// Fires one attack, then schedules itself again 0.06 s later until count reaches 30. One
		// pickup therefore gives 30 shots over about 1.8 s.
		if(count < 30){
		GameObject attack = (GameObject)Instantiate(attackPrefab,transform.Find("attack").transform.position, Quaternion.identity);
		attack.rigidbody2D.AddForce(Vector2.right * speedAttack);
		Invoke ("Instance_pyo",0.06f);
		count ++;}
	}
	void OnTriggerEnter2D(Collider2D other) {
		if( other.gameObject.tag == "Ground") {
			isjump = false;
			isdoublejump = false;
			countClick = 0;
			this.gameObject.GetComponent<tk2dSpriteAnimator>().Play("NinjaRun");
			EffectOfRun.SetActive(true);
			shadow.SetActive(true);
		} 
		else if(other.gameObject.tag == "item1"){
			Destroy (other.gameObject);
			Invoke ("Instance_pyo",0.06f);
			// The first shot only runs 0.06 s later, so resetting count after queuing it still
			// gives a full volley.
			count = 0;
			Audio.Instance.PlayItem ();
			googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Game").SetEventAction("Phi tieu"));
		}
		else  if(other.gameObject.tag == "item2"){
			googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Game").SetEventAction("An Nam Cham"));
			Destroy (other.gameObject);
			StartCoroutine(Magnet_coin());
			Audio.Instance.PlayItem ();
		}
		else if (other.gameObject.tag == "gold") {
			StaticController.points += 30;
			Instantiate (effectOfGold , new Vector2(transform.position.x - 0.5f,transform.position.y - 0.2f), Quaternion.identity);
			Destroy (other.gameObject);
		}
	}
	/// <summary>
	/// The magnet and the gold pull stay on until 3 s of scaled time after the last magnet pickup.
	/// </summary>
	IEnumerator Magnet_coin(){
		ismagnet = true;
		magnet.SetActive(true);
		magnetCount ++;
		yield return new WaitForSeconds (3f);
		// Example: with pickups at 0 s and 2 s, the first coroutine ends at 3 s with the count at
		// 1. The second reaches 0 at 5 s and switches the magnet off.
		if(-- magnetCount == 0){
		ismagnet = false;
		magnet.SetActive(false);
		}
	}
	public void OnExplode() {
		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Game").SetEventAction("Chet"));
		Audio.Instance.PlayNinjaDie ();
		for(var i = 0; i < totalsPart; i ++) {
			Explode part = Instantiate(dead,  transform.position, Quaternion.identity) as Explode;
			part.rigidbody2D.AddForce(Vector3.right * (Random.Range(-50,50)));
			part.rigidbody2D.AddForce(Vector3.up * (Random.Range(30,100)));
		}
		GameObject tree1 = Instantiate(tree,transform.position,Quaternion.identity) as GameObject;
		Destroy(tree1,1);
		systeGameOver.SetActive(true);
		bg.SetActive(true);
		Audio.Instance.PlayLoseSound ();

			// A flag of 1 means the user already went to rate, so ads are shown; any other value
			// offers the rating prompt.
			if(PlayerPrefs.GetInt("rate") == 1){
			AdMobAndroid.displayInterstital();
				AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
				AdMobAndroid.createBanner(AdMobAndroidAd.phone_320x50,AdMobAdPlacement.TopCenter);
		}
			else{
				UniRate.Instance.PromptIfNetworkAvailable();
			}

		// CameraFollow tests the ninja for null, so destroying it stops the camera following and
		// the scoring.
		Destroy (gameObject);
		
	}
}
