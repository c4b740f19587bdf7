/*
 * When this object touches a spawnTrigger, it instantiates a random entry of instances at the
 * spawnLocation child of the trigger's parent. Touching a spawnLocation destroys that object's
 * parent.
 */
using UnityEngine;

public class Spawn : MonoBehaviour {
	public GameObject[] instances;
	// Use this for initialization
	void Start () {
	
	}
	void update () {
	
	}
	void OnTriggerEnter2D (Collider2D other){
		if(other.gameObject.tag == "spawnTrigger") {
			Transform t = other.gameObject.transform.parent.Find("spawnLocation");
			Instantiate(instances[Random.Range(0,instances.Length)],t.position,Quaternion.identity);
				}
		if(other.gameObject.tag == "spawnLocation") {
			Destroy(other.gameObject.transform.parent.gameObject);
			}
	}
}
