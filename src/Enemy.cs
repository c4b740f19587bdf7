/*
 * Kills the ninja on contact, with behaviour chosen by TypeOfEnemy. Type 1 only triggers the
 * ninja's death and sound. Type 2 also spawns an attack object 0.4 units to its left and plays its
 * attack clip. Any other value does nothing.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
	public int TypeOfEnemy;
	public tk2dSpriteAnimator Animator;
	public GameObject attack;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	
	}
	void OnTriggerEnter2D (Collider2D other){
		switch(TypeOfEnemy){
		case 1:
			if(other.gameObject.tag == "ninja") {
				other.gameObject.GetComponent<Ninja>().OnExplode();
				Audio.Instance.PlayNinjaDie ();}
			break;
		case 2:
			if(other.gameObject.tag == "ninja") {
				other.gameObject.GetComponent<Ninja>().OnExplode();
				Instantiate (attack, new Vector2(transform.position.x - 0.4f,transform.position.y), Quaternion.identity);
				Animator.Play("Enemy2Attack");
				Audio.Instance.PlayNinjaDie();
				}
			break;
		}
	}
}
