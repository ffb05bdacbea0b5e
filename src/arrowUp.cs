using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class arrowUp : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public static arrowUp instance;
    public bool held;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerController.allowInput)
        {
            // While the pointer stays over this control, Up() is called every frame, so holding it
            // repeats the action.
            if (held)
            {
                PlayerController.instance.Up();
            }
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
