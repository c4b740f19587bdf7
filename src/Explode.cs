using UnityEngine;

public class Explode : MonoBehaviour {

	private tk2dSprite sprite;
	private Color start;
	private Color end;
	private float t;
	// Use this for initialization
	void Start () {
		sprite = GetComponent<tk2dSprite>();
		start = sprite.color;
		end = new Color(start.r,start.g,start.b,0);
	}
	
	// Update is called once per frame
	void Update () {
		t += Time.deltaTime;
		sprite.color = Color.Lerp(start,end,t);
		if (sprite.color.a <= 0) {
						Destroy (gameObject);
				}
	}
}
