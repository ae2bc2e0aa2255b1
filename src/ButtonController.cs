/*
 * Switches input between a two-choice button panel and the click detector. Start hides the panel,
 * setButtons shows it with two labels, and clearButtons hides it and brings the detector back.
 */
using UnityEngine;
using TMPro;

public class ButtonController : MonoBehaviour
{
    [SerializeField]
    private TMP_Text option1;

    [SerializeField]
    private TMP_Text option2;

    [SerializeField]
    private GameObject buttonCanvas;

    [SerializeField]
    private GameObject clickDetector;

    // Start is called before the first frame update
    void Start()
    {
        buttonCanvas.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void clearButtons(){
        buttonCanvas.SetActive(false);
        clickDetector.SetActive(true);


    }

    public void setButtons(string s1, string s2){
        // The detector is turned off while choices are shown, so a click cannot advance the text
        // past them.
        clickDetector.SetActive(false);
        buttonCanvas.SetActive(true);
        option1.SetText(s1,true);
        option2.SetText(s2,true);
    }
}
