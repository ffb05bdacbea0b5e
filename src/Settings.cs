using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    public TMPro.TextMeshProUGUI placeholder;
    public Slider musicSlider;
    public TMPro.TextMeshProUGUI musicPercentageText;
    public TMPro.TMP_InputField nameInput;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        // The field shows the saved name each time the panel opens.
        nameInput.text = PlayerPrefs.GetString("name");
    }

    public void OnSaveButton()
    {
        // An empty name leaves the stored name unchanged.
        if (nameInput.text != string.Empty)
        {
            PlayerPrefs.SetString("name", nameInput.text); 
        }
        OnCancelButton();
    }

    public void OnCancelButton()
    {
        gameObject.SetActive(false);
        if(GamePlayManager.instance != null)
            GamePlayManager.instance.settingsCan = false;

        // Closing the panel, by Cancel or Save, resumes time.
        Time.timeScale = 1;
    }

    public void OnMusicSliderChange()
    {
        musicPercentageText.text = "Music " + musicSlider.value + "%";
    }

    public void ResetAllData()
    {
        // This clears every PlayerPrefs key, not only the ones this panel writes.
        PlayerPrefs.DeleteAll();
    }
}
