/*
 * Couples a full-screen fade sprite's alpha with the music and ambient volumes. Start records the
 * inspector volumes, mutes both sources, hides the UI and click detector, and runs FadeIn. FadeIn
 * clears the sprite while raising the audio, then shows the UI and calls textController.begin().
 * FadeOut hides the UI and runs FadeOutRoutine, which darkens the sprite, lowers the audio and
 * loads scene index 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;

public class fadeSpriteScript : MonoBehaviour
{
    [SerializeField]
    private AudioSource music;

    [SerializeField]
    private AudioSource ambient;

    [SerializeField]
    private GameObject canvas;

    [SerializeField]
    private SpriteRenderer fadeSprite;

    [SerializeField]
    private TextBoxController textController;

    [SerializeField]
    private GameObject clickDetector;

    /// <summary>
    /// Target volumes are captured in Start before muting, and FadeIn ramps up toward them.
    /// </summary>
    private float baseMVol;
    private float baseAVol;

    // Start is called before the first frame update
    void Start()
    {
        baseMVol = music.volume;
        baseAVol = ambient.volume;

        music.volume = 0;
        ambient.volume = 0;
        canvas.SetActive(false);//Hide UI
        clickDetector.SetActive(false);//hide Clicker


        StartCoroutine(FadeIn());

    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void FadeOut(){
        clickDetector.SetActive(false);
        canvas.SetActive(false);//Hide textbox UI
        StartCoroutine(FadeOutRoutine());
    }

    IEnumerator FadeIn()
    {

       
        Color c = fadeSprite.color;
        float ambV = 0;
        float musicV = 0;
        // Each 0.1 s step adds a twentieth of the base volume, for example 0.025 for a base of
        // 0.5.
        float delMusicV = baseMVol/20;
        float delAmbV = baseAVol/20;
        for (float i = 1; i > 0; i -=.05f)
        {
           if(i < 0 )
           { 
               i= 0;
           }
            c.a = i;
            fadeSprite.color = c;

            ambV = ambV + delAmbV;
            musicV = musicV + delMusicV;

            music.volume = musicV;
            ambient.volume = ambV;
            yield return new WaitForSeconds(.1f);
        }

        // Float steps in i may not land exactly on the ends, so alpha and volumes are set to their
        // exact final values here.
        c.a = 0;
        fadeSprite.color = c;//Set alpha to zero
        
        music.volume = baseMVol;
        ambient.volume = baseAVol;

        yield return new WaitForSeconds(.2f);

        // The UI and clicks return only after the fade and a 0.2 s pause.
        canvas.SetActive(true);//Show textbox UI
        clickDetector.SetActive(true);
        textController.begin();
        yield return null;

        
     
    }

//FadeOut the sprite over 2 secconds then load main menu
    IEnumerator FadeOutRoutine()
    {

       
        Color c = fadeSprite.color;
        float v = music.volume;
        // The step is a twentieth of the current volume, so the ramp starts from whatever level is
        // playing.
        float delV = v/20;

        float a = ambient.volume;
        float delA = a/20;

        for (float i = 0; i < 1; i +=.05f)
        {

            v = v-delV;
            music.volume = v;
            a = a-delA;
            ambient.volume = a; 

           if(i > 1.0)
           { 
               i= 1;
           }
            c.a = i;
            fadeSprite.color = c;

            
            yield return new WaitForSeconds(.1f);
        }

        music.volume = 0;
        ambient.volume = 0;

        c.a = 1;
        fadeSprite.color = c;

        yield return new WaitForSeconds(.5f);

        SceneManager.LoadScene(0);//Load Title Scene
        yield return null;

        
     
    }
}
