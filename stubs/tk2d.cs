// Stand-in for 2D Toolkit (tk2d): sprite animation clips that end after their length, sprite colour, clickable UI items and text meshes.
using System;
using UnityEngine;

/// <summary>
/// Clips here last a length in seconds and carry a loop flag; tk2d times its clips by frames and
/// frame rate instead.
/// </summary>
public class tk2dSpriteAnimationClip {
	public string name;
	public float length;
	public bool loop;
}

public class tk2dSpriteAnimator : MonoBehaviour {
	public tk2dSpriteAnimationClip[] clips;
	public bool playAutomatically;
	public tk2dSpriteAnimationClip CurrentClip;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	float left;

	void Start () {
		if(playAutomatically) {
			Play(clips[0].name);
		}
	}
	void Update () {
		if(CurrentClip != null && !CurrentClip.loop && (left -= Time.deltaTime) <= 0) {
			var clip = CurrentClip;
			CurrentClip = null;
			AnimationCompleted?.Invoke(this, clip);
		}
	}
	public void Play (string name) {
		CurrentClip = Array.Find(clips, c => c.name == name);
		left = CurrentClip.length;
	}
}

public class tk2dSprite : MonoBehaviour {
	public Color color = Color.white;
}

public class tk2dUIItem : MonoBehaviour {
	public event Action OnClick;

	public void SimulateClick () {
		OnClick?.Invoke();
	}
}

public class tk2dTextMesh : MonoBehaviour {
	public string text;
	public string shown;

	public void Commit () {
		shown = text;
	}
}
