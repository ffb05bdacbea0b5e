/*
 * Spawns floating text labels that track a world position, then fades them, lifts them and
 * destroys them.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextInfoHandler : MonoBehaviour
{
    public GameObject prefab;

    public static TextInfoHandler instance;

    public float stepDiv = 20;
    // Start is called before the first frame update
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Later copies remove their own object, so the first instance stays the target of
            // instance.
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this);

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AddInfo(string text,Color color,Vector2 pos ,float duration = 1f)
    {
        var myObject = Instantiate(prefab);
        myObject.GetComponent<TextInfoObject>().pos = pos;
        var textMesh = myObject.GetComponent<TextMeshProUGUI>();
        textMesh.text = text;
        // Sets the width to the text's preferred width so the label fits on one line.
        myObject.GetComponent<RectTransform>().sizeDelta = new Vector2(textMesh.preferredWidth, myObject.GetComponent<RectTransform>().sizeDelta.y);
        textMesh.color = color;
        myObject.transform.SetParent(transform);
        StartCoroutine(TextDisappear(myObject,duration));
    }

    IEnumerator TextDisappear(GameObject go, float duration)
    {
        var c = go.GetComponent<TextMeshProUGUI>().color;

        var currentAlpha = c.a;
        // With alpha 1 and stepDiv 20, each step drops alpha by 0.05 and lifts the label by 5. For
        // a duration of 1, the steps are 0.05 s apart, so the label is gone about 1.1 s after it
        // appears.
        var step = currentAlpha / stepDiv;
        yield return new WaitForSeconds(0.1f);
        while (c.a > 0)
        {
            // Clamping to zero ends the loop. A color that starts at alpha 0 skips the loop and is
            // destroyed after 0.1 s.
            c.a = Mathf.Clamp(c.a - step, 0f, currentAlpha);
            go.GetComponent<TextMeshProUGUI>().color = c;
            go.GetComponent<TextInfoObject>().offset += Vector3.up*5;
            yield return new WaitForSeconds(duration / stepDiv);
        }
        Destroy(go);
    }
}
