using UnityEngine;

public class FitnessCamera : MonoBehaviour
{
    private Camera cam;

    public float OrthographicSize;

    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<Camera>();

        // Scales the size for the screen aspect against 9:16, e.g. 1080x2340 gives
        // 0.5625/1080*2340 = 1.21875 times.
        OrthographicSize *= 0.5625f / Screen.width * Screen.height;
        cam.orthographicSize = OrthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
