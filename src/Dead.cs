/*
 * Turns a defeated enemy into effects. OnExplode adds 100 to the shared points and throws four
 * copies of the dead prefab with random sideways and upward forces. It also spawns a tree and an
 * explosion, removed after 1 s and 0.2 s.
 */
using UnityEngine;

public class Dead : MonoBehaviour {
	public GameObject exploder;
	public GameObject dead;
	public GameObject tree;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void OnExplode() {
		StaticController.points += 100;
		int totalsPart = 4;
		for(var i = 0; i < totalsPart; i ++) {
			GameObject part = Instantiate(dead, transform.position, Quaternion.identity) as GameObject;
			part.rigidbody2D.AddForce(Vector3.right * (Random.Range(-50,50)));
			part.rigidbody2D.AddForce(Vector3.up * (Random.Range(30,100)));
		}
		
		GameObject tree1 = Instantiate(tree,transform.position,Quaternion.identity) as GameObject;
		Destroy(tree1,1);
		GameObject explosion = Instantiate (exploder, transform.position, Quaternion.identity) as GameObject;
		Destroy(explosion,0.2f);
	}
}
