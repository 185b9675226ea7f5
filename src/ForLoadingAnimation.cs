/*
 * Cycles a material's texture through frames at loadingAnimationSpeed frames per second.
 */
using UnityEngine;

public class ForLoadingAnimation : MonoBehaviour {
	public Texture[] loadingTextures;
	public Material loadingMaterial;
	public float textureSlideCount;
	public float loadingAnimationSpeed;

	void Start () {
	}
	void Update () {
		DotAnimation();
	}

	void DotAnimation()
	{
		// Wraps the fractional counter to 0 past the last index; rounding picks the nearest frame,
		// so 2.6 shows frame 3.
		if(textureSlideCount > (loadingTextures.Length - 1))
		{
			textureSlideCount = 0;
		}
		loadingMaterial.mainTexture = loadingTextures[Mathf.RoundToInt(textureSlideCount)];
		textureSlideCount = textureSlideCount + loadingAnimationSpeed*Time.deltaTime;
	}
}
