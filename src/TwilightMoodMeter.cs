using UnityEngine;

public class TwilightMoodMeter : MonoBehaviour
{
    [SerializeField]
    //create int variables for mood meter to track inc
    private int tensionVal;
    [SerializeField]
    private int happyVal;
    [SerializeField]
    private int maxVal = 100;
    [SerializeField]
    private int minVal;

    
    // Start is called before the first frame update
    void Start()
    {
        // Both meters start at the midpoint, overriding any inspector values.
        tensionVal = 50;
        happyVal = 50;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /*
     * Methods to change tension and happy values. All methods take a parameter (t) that is an integer value. To decreases a value run the method and put a negative value as the parameter (t).
     */
    //method to change tension
    public void addTension(int t)
    {
        // Positive t raises tension and negative lowers it; the result is clamped to
        // minVal..maxVal, so repeated calls cannot push it past either bound.
        tensionVal += t;

        //check values of tensionVal
        if (tensionVal > maxVal)
        {
            tensionVal = maxVal;
        } else if (tensionVal < minVal)
        {
            tensionVal = minVal;
        }
    }

    //method to change happy
    public void addHappy(int t)
    {
        happyVal += t;

        //check values
        if (happyVal > maxVal)
        {
            happyVal = maxVal;
        }
        else if (happyVal < minVal)
        {
            happyVal = minVal;
        }
    }

    //reset tension meter to 50
    public void resetTension()
    {
        // Resets to 50 even if minVal or maxVal are changed, so the midpoint stays fixed.
        tensionVal = 50;
    }

    //reset happy meter to 50
    public void resetHappy()
    {
        happyVal = 50;
    }

    /*
     * getters for gettting values of tension and happy
     */
    //get teension value
    public int getTension()
    {
        return tensionVal;
    }

    //get happy value
    public int getHappy()
    {
        return happyVal;
    }

    /*
     * check which side of the midpoint tension and happy are on
     */
    //check of yokey is in "tense" territory
    public bool isTense()
    {
        //returns TRUE if tension is >50, otherwise FALSE
        if (tensionVal > 50) 
        { 
            return true; 
        } else
        {
            return false;
        }
    }

    //check if yokey is in "happy" territory
    public bool isHappy()
    {
        //returns TRUE if happy is >50, otherwise FALSE
        if (happyVal > 50)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
