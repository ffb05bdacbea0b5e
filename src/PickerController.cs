/*
 * A click selects the painting sprite. The picker's sprite name is parsed as an integer and
 * written to currentIDPicked on whichever editor controller instance exists, so picker sprite
 * names must be numeric, like the keys those controllers load.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class PickerController : MonoBehaviour, IPointerClickHandler
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    { 
        if (MainController.instance != null)
        {
            MainController.instance.currentIDPicked = System.Int32.Parse(gameObject.GetComponent<Image>().sprite.name);
        }

        if (MainControllerGenerator.instance != null)
        {
            MainControllerGenerator.instance.currentIDPicked = System.Int32.Parse(gameObject.GetComponent<Image>().sprite.name);
        }
        
    }

    
}
