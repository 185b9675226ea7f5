/*
 * Destroys its object once no camera renders it.
 */
using UnityEngine;

public class DestroyGameObject : MonoBehaviour {
	void OnBecameInvisible () {
		Destroy(gameObject);
	}
}
