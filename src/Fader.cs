using UnityEngine;
using System.Collections;

/// <summary>
/// Screen fade. alpha 1 is black, 0 is clear.
/// </summary>
public class Fader : MonoBehaviour {

	private static Fader instance;
	public float alpha;

	// Made on first use when the scene has none.
	public static Fader Instance {
		get {
			if (!instance) {
				instance = FindObjectOfType(typeof(Fader)) as Fader;
				if (!instance)
					instance = new GameObject("Fader").AddComponent<Fader>();
			}
			return instance;
		}
	}

	// Fades to black over seconds.
	public void FadeIn (float seconds) {
		StopAllCoroutines();
		StartCoroutine(Fade(1f, seconds));
	}

	// Fades from black to clear over seconds.
	public void FadeOut (float seconds) {
		StopAllCoroutines();
		alpha = 1f;
		StartCoroutine(Fade(0f, seconds));
	}

	IEnumerator Fade (float to, float seconds) {
		float from = alpha;
		float t = 0f;
		while (t < seconds) {
			t += Time.deltaTime;
			alpha = Mathf.Lerp(from, to, t / seconds);
			yield return null;
		}
		alpha = to;
	}
}
