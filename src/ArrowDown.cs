using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// While the pointer is over this arrow, held is true and the player moves down.
/// </summary>
public class arrowDown : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
{
    public static arrowDown instance;

    public bool held =false;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Down is called every frame while the arrow is held and input is allowed, not once per
        // press.
        if (PlayerController.allowInput && held)
        {
            PlayerController.instance.Down();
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
