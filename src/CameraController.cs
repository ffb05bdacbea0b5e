using UnityEngine;

/// <summary>
/// Pans the editor camera with the arrow keys. The editors enable it once the grid is built.
/// </summary>
public class CameraController : MonoBehaviour
{
    public float speed = 10f;

    void Update()
    {
        transform.Translate(new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * speed * Time.deltaTime);
    }
}
