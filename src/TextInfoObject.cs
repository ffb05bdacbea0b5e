using UnityEngine;

public class TextInfoObject : MonoBehaviour
{
    public Vector3 pos;
    public Vector3 offset;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The world position is re-projected every frame so the label tracks the camera. offset is
        // in screen pixels.
        transform.position = Camera.main.WorldToScreenPoint(pos) + offset;
    }
}
