using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// While the pointer is over this arrow, turnLeft is true and the player moves down.
/// </summary>
public class arrowDown : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
{
    public static arrowDown instance;

    public bool turnLeft =false;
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
        if (PlayerController.allowInput && turnLeft)
        {
            PlayerController.instance.Down();
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        turnLeft = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        turnLeft = false;
    }

}
