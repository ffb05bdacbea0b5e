/*
 * Raises a UI element 200 local units while the pointer is over it and lowers it by the same
 * amount on exit, so each enter and exit pair returns it to where it started.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class OnMousePicker : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        rt.localPosition += Vector3.up * 200;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        rt.localPosition -= Vector3.up * 200;
    }
}
