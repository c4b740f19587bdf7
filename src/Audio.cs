/*
 * Keeps one reachable instance through the static Instance property and plays sound effects by
 * name. Each Play method starts a coroutine that creates a temporary game object with its own
 * AudioSource, plays the clip once, and destroys the object after the clip's length.
 */
using UnityEngine;
using System.Collections;

public class Audio : MonoBehaviour {

	private AudioSource fxSound;
		public static Audio Instance{
			get; private set;
		}
	private void Awake(){
		// A second copy destroys its whole game object, so the copy whose Awake runs first stays
		// as the instance.
		if(Instance != null && Instance != this){
			Destroy (this.gameObject);
			return;
				}else{
					Instance = this;
					}
			}
		public AudioClip enemyDie;
		public AudioClip jump;
		public AudioClip lose;
		public AudioClip doubleJump;
		public AudioClip ninjadie;
		public AudioClip item;
		public void PlayEnemyDie (){
			StartCoroutine(PlaySound(enemyDie));
		}
		public void PlayJump (){
			StartCoroutine(PlaySound(jump));
		}
		public void PlayDoubleJump (){
			StartCoroutine(PlaySound(doubleJump));
		}
		public void PlayLoseSound (){
			StartCoroutine(PlaySound(lose));
		}
		public void PlayItem (){
			StartCoroutine(PlaySound(item));
		}
		public void PlayNinjaDie (){
			StartCoroutine(PlaySound(ninjadie));
		}
		IEnumerator PlaySound (AudioClip clip){
			GameObject go = new GameObject("Audio: " + clip.name);
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			go.GetComponent<AudioSource>().PlayOneShot(clip);
			// WaitForSeconds counts scaled time, so while Time.timeScale is 0 the temporary
			// objects stay until play resumes.
			yield return new WaitForSeconds(clip.length);
			Destroy(go);
		}
}
