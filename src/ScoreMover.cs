/*
 * Animates a score popup. It rises 3 units over 1 second, fades out and shrinks to nothing, then
 * destroys itself after 3 seconds.
 */
using UnityEngine;

public class ScoreMover : MonoBehaviour {

	void Start () {

		iTween.MoveTo(gameObject, transform.position + new Vector3(0,3,0), 1);
		iTween.FadeTo(gameObject,iTween.Hash("delay",0.5f,"time",0.5f,"alpha",0));
		iTween.ScaleTo(gameObject,iTween.Hash("scale",Vector3.zero,"time",0.8f,"delay",0.3f,"easetype",iTween.EaseType.easeInBounce));
	
		Destroy(gameObject ,3 );
	}

}
