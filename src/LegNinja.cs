using UnityEngine;

public class LegNinja : MonoBehaviour {
	private GameObject ninja;

	// Use this for initialization
	void Start () {
		
		ninja = GameObject.FindGameObjectWithTag("ninja");
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	/// <summary>
	/// Destroy waits until the end of the frame, so OnExplode below can still use the enemy's
	/// position. The stomp also bounces the ninja.
	/// </summary>
	void OnTriggerEnter2D(Collider2D target){
		if(target.gameObject.tag == "Enemy") {
			Destroy(target.gameObject);
			ninja.gameObject.GetComponent<Ninja>().Jump();
			Audio.Instance.PlayEnemyDie ();
			target.gameObject.GetComponent<Dead>().OnExplode();
				}
			
	}
}
