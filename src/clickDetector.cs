using UnityEngine;

public class clickDetector : MonoBehaviour
{
    [SerializeField]
    private TextBoxController textController;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Unity calls this only if this object has a collider, so disabling the object also stops
    /// clicks from advancing the text.
    /// </summary>
    void OnMouseDown(){
        textController.clicked();
    }
}
