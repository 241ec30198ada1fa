/*
 * Scrolls two textures along x, both scaled by aniDir and scrollSpeed. The main texture moves by
 * accumulated frame time and _NoiseTex by negated total time.
 */
using UnityEngine;

public class LaserScope : MonoBehaviour {
	public float scrollSpeed = 0.5f;
    public float aniDir = 1f;
    private float textureOffX = 0;
    float offset;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        textureOffX += Time.deltaTime*aniDir*scrollSpeed;

        renderer.material.mainTextureOffset = new Vector2(textureOffX, 0);


        offset = -Time.time * aniDir * scrollSpeed;
        renderer.material.SetTextureOffset("_NoiseTex", new Vector2(offset, 0));
	}
}
