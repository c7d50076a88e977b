/*
 * Scrolls a texture by Speed units per second each frame. It does this through a RawImage's
 * uvRect, a Renderer material's main texture offset, or both when both components are present.
 */
using UnityEngine;
using UnityEngine.UI;

public class EasyUVAnimation : MonoBehaviour {
    public Vector2 Speed;
    float deltX,deltY;
    private RawImage img;
    private Material material;
	// Use this for initialization
	void Start () {
        img = GetComponent<RawImage>();
        Renderer renderer = GetComponent<Renderer>();
        if (renderer)
        {
            // Renderer.material returns this renderer's own material instance, so shifting its
            // offset leaves other renderers that share the asset unchanged.
            material = renderer.material;
        }
    }

    public void SetSpeed(Vector2 v2)
    {
        Speed = v2;
    }
    // Update is called once per frame
    void Update () {
        if (img)
        {
            Rect temp = img.uvRect;
            // Example: with Speed (0.5, 0) at 60 fps, x grows by about 0.0083 per frame while
            // width and height stay fixed.
            img.uvRect = new Rect(temp.x + Speed.x * Time.deltaTime, temp.y + Speed.y * Time.deltaTime, temp.width, temp.height);
        }
        if (material)
        {
            material.mainTextureOffset += Speed * Time.deltaTime;
        }
    }
}
