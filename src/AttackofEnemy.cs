/*
 * Plays an attack effect and destroys its own game object when any sprite animation clip on it
 * finishes.
 */
using UnityEngine;

public class AttackofEnemy : MonoBehaviour {



	
	private tk2dSpriteAnimator animator;
	void Start () {

		animator = GetComponent<tk2dSpriteAnimator>();
		animator.AnimationCompleted += AnimationCompleteDelegate; 
		
	}
	private void AnimationCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		Destroy(gameObject);
		
	}
}
