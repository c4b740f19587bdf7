/*
 * Scrolls three background tiles and three ground tiles left at a fixed speed. Each tile that
 * leaves the screen's left edge is moved to the right of its neighbour, so the strip never runs
 * out. Start lays the tiles edge to edge from the bottom-left corner of the view. OnEnable and
 * OnDisable pair up the play, rate and UniRate handlers.
 */
using UnityEngine;

public class BGfollow : MonoBehaviour {

	public GameObject BG1;
	public GameObject BG2;
	public GameObject BG3;
	public GameObject Land1;
	public GameObject Land2;
	public GameObject Land3;
	public tk2dUIItem play;
	public tk2dUIItem Menurate;
	private Vector2 Bottom_Left_Screen;
	private float BG_Width;
	private float Land_Width;
	private float Speed;
	void Start () {
		Speed = 3f;
		// Only x is used afterwards: it is the left edge of the view in world units and serves as
		// the reference for placing and wrapping the tiles.
		Bottom_Left_Screen = Camera.main.ScreenToWorldPoint(new Vector3(0,0,0));
		BG_Width = BG1.renderer.bounds.size.x;
		Land_Width = Land1.renderer.bounds.size.x;
		// Tile centres sit half a width in from the left edge, then one full width apart. For
		// example, with width 10 and edge -5 the centres are 0, 10 and 20.
		BG1.transform.position = new Vector3(Bottom_Left_Screen.x + BG_Width/2,0,0);
		BG2.transform.position = new Vector3(BG1.transform.position.x + BG_Width,0,0);
		BG3.transform.position = new Vector3(BG2.transform.position.x + BG_Width,0,0);
		Land1.transform.position = new Vector3(Bottom_Left_Screen.x + Land_Width/2,-2,0);
		Land2.transform.position = new Vector3(Land1.transform.position.x + Land_Width,-2,0);
		Land3.transform.position = new Vector3(Land2.transform.position.x + Land_Width,-2,0);
		AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_ID");
	}
	

	void Update () {
		BG1.transform.position = new Vector3(BG1.transform.position.x - Speed * Time.deltaTime, 0,0);
		BG2.transform.position = new Vector3(BG2.transform.position.x - Speed * Time.deltaTime, 0,0);
		BG3.transform.position = new Vector3(BG3.transform.position.x - Speed * Time.deltaTime, 0,0);
		Land1.transform.position = new Vector3(Land1.transform.position.x - Speed * Time.deltaTime,-2,0);
		Land2.transform.position = new Vector3(Land2.transform.position.x - Speed * Time.deltaTime,-2,0);
		Land3.transform.position = new Vector3(Land3.transform.position.x - Speed * Time.deltaTime,-2,0);
		// A tile wraps once its centre is more than half a width past the left edge, which means
		// it is fully off screen. It is placed one width right of the tile before it in the cycle:
		// BG1 after BG3, BG2 after BG1, BG3 after BG2. The ground tiles use the same cycle.
		if(BG1.transform.position.x < Bottom_Left_Screen.x - BG_Width/2) {
			BG1.transform.position = new Vector3(BG3.transform.position.x + BG_Width,0,0);
				}
		if(BG2.transform.position.x < Bottom_Left_Screen.x - BG_Width/2) {
			BG2.transform.position = new Vector3(BG1.transform.position.x + BG_Width,0,0);
		}
		if(BG3.transform.position.x < Bottom_Left_Screen.x - BG_Width/2) {
			BG3.transform.position = new Vector3(BG2.transform.position.x + BG_Width,0,0);
		}
		if(Land1.transform.position.x < Bottom_Left_Screen.x - Land_Width/2 ) {
			Land1.transform.position = new Vector3(Land3.transform.position.x + Land_Width,-2,0);
		}
		
		if(Land2.transform.position.x < Bottom_Left_Screen.x - Land_Width/2) {
			Land2.transform.position = new Vector3(Land1.transform.position.x + Land_Width,-2,0);
		}
		
		if(Land3.transform.position.x < Bottom_Left_Screen.x - Land_Width/2) {
			Land3.transform.position = new Vector3(Land2.transform.position.x + Land_Width,-2,0);
		}
		if(Input.GetKey(KeyCode.Escape)){
			Application.Quit();}
	}
	void	OnEnable(){
		play.OnClick += OnClickplaygame;
		Menurate.OnClick += OnClickRate;
		// The handler below always answers true to this UniRate query.
		UniRate.Instance.ShouldUniRateOpenRatePage += new UniRate.ShouldUniRateOpenRatePageDelegate (ShouldUniRateOpenRatePage);
	}
	void OnDisable(){
		play.OnClick -= OnClickplaygame;
		Menurate.OnClick -= OnClickRate;
		UniRate.Instance.ShouldUniRateOpenRatePage -= new UniRate.ShouldUniRateOpenRatePageDelegate (ShouldUniRateOpenRatePage);
	}
	void OnClickplaygame(){
		// The load is asynchronous, so this scene keeps scrolling until the GamePlay scene is
		// ready.
		Application.LoadLevelAsync("GamePlay");
	}

	bool ShouldUniRateOpenRatePage()
	{
		return true;
	}
	void OnClickRate(){
		UniRate.Instance.RateIfNetworkAvailable();
	}
}
