/*
 * Puts this object's particles on sorting layer layer2 at order 10.
 */
using UnityEngine;



public class Particle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		particleSystem.renderer.sortingLayerName = "layer2";
		particleSystem.renderer.sortingOrder = 10;
		
		
	}
}
