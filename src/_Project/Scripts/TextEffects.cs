/*
 * Fades a TextMesh by lowering alpha one per second from startAlpha; at 1, the object destroys
 * itself after about a second.
 */
using UnityEngine;

public class TextEffects : MonoBehaviour {

	public float startAlpha = 1;

	private TextMesh textMesh;
	private float alpha;

	void Start () {
		textMesh = GetComponent<TextMesh>();
		alpha = startAlpha;
	}

	void Update () {
		alpha -= Time.deltaTime;
		textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha);
		if (alpha <= 0) {
			Destroy(gameObject);
		}
	}
}
