/*
 * Maps a mood name to one of six serialized sprites and assigns it to the renderer. The happy
 * sprite is shown at Start and is also the fallback.
 */
using UnityEngine;

public class SpriteController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRend;

    [SerializeField]
    private Sprite closedSprite;

    [SerializeField]
    private Sprite happySprite;

    [SerializeField]
    private Sprite seductiveSprite;

    [SerializeField]
    private Sprite upsetSprite;

    [SerializeField]
    private Sprite angrySprite;

    [SerializeField]
    private Sprite concernedSprite;

    // Start is called before the first frame update
    void Start()
    {
        spriteRend.sprite = happySprite;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void setSprite(string s){
        // Matching is exact and case-sensitive. "Happy", null or any unknown name reaches the last
        // branch, which logs "invalid sprite!" and shows the happy sprite.
        if(s == "happy"){spriteRend.sprite = happySprite;}
        else if(s == "closed"){spriteRend.sprite = closedSprite;}
        else if(s == "seductive"){spriteRend.sprite = seductiveSprite;}
        else if(s == "angry"){spriteRend.sprite = angrySprite;}
        else if(s == "upset"){spriteRend.sprite = upsetSprite;}
         else if(s == "concerned"){spriteRend.sprite = concernedSprite;}
        else{Debug.Log("invalid sprite!"); spriteRend.sprite = happySprite;}
    }
}
