/*
 * Applies the hidden GrayScale shader to the camera image: Awake builds the material, and
 * OnRenderImage blits each frame through its pass 0.
 */
using UnityEngine;

public class GrayScale : MonoBehaviour
{
    public Material material;

    void Awake()
    {
        material = new Material(Shader.Find("Hidden/GrayScale"));
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, material, 0);
        Graphics.Blit(source, destination, material, 0);
    }
}
