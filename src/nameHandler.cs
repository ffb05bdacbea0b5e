using TMPro;
using UnityEngine;

public class nameHandler : MonoBehaviour
{
    public TextMeshProUGUI inputName;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void OnOkButton()
    {
        string name = inputName.text;
        // Saved under the "name" key, then the panel hides itself.
        PlayerPrefs.SetString("name", name);
        gameObject.SetActive(false);

    }
}
