/*
 * Exposes a shoot flag that is true while the pointer is over this UI element; Gun polls it each
 * frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GunMobile : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public static GunMobile instance;
    public bool shoot = false;
    void Start()
    {
        instance = this;
    }
    void Update()
    {

    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        shoot = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        shoot = false;
    }
}
