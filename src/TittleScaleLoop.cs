/*
 * Pulses its object between its starting scale and 1.2 times that, forever, in 0.6-second swings.
 */
using UnityEngine;

public class TittleScaleLoop : MonoBehaviour {
	
	Vector3 originalScale;
	
	void Start () {
	
		originalScale = transform.localScale;

		iTween.ScaleTo(gameObject,iTween.Hash("scale", originalScale*1.2f,"time",0.6f,"easetype",iTween.EaseType.easeInOutBack,"looptype",iTween.LoopType.pingPong));
	}

}
