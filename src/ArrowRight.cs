using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// While the pointer is over this arrow, held is true and the player moves right.
/// </summary>
public class arrowRight : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
{
    public static arrowRight instance;

    public bool held =false;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Right is called every frame while the arrow is held and input is allowed, not once per
        // press.
        if (PlayerController.allowInput && held)
        {
            PlayerController.instance.Right();
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        held = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        held = false;
    }

}
