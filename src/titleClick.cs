using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Clicking needs a collider on this object for OnMouseDown to fire.
/// </summary>
public class titleClick : MonoBehaviour
{
    [SerializeField]
    private GameObject titleCanvas;
    [SerializeField]
    private SpriteRenderer fadeSprite;
    [SerializeField]
    private AudioSource music;

    private float baseMVol;


    // Start is called before the first frame update
    void Start()
    {
        // hide title canvas
        titleCanvas.SetActive(false);
        // Keeps the inspector volume as the target for FadeIn; volume starts at zero so the music
        // fades up from silence.
        baseMVol = music.volume;
        music.volume = 0;

        // fade in
        StartCoroutine(FadeIn());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // when the background is clicked, launch fade to black and move to the next scene
    private void OnMouseDown()
    {
        // the canvas shows only from the end of the fade in to the first click, so a click
        // before or after that starts no fade
        if (!titleCanvas.activeSelf) { return; }
        // hide canvas
        titleCanvas.SetActive(false);
        // fade out
        StartCoroutine(FadeOut());
    }

    // fades the bg to black and lowers the music volume on the way
    private IEnumerator FadeOut()
    {
        // make change to sprite transparency
        Color c = fadeSprite.color;
        float v = music.volume;

        // One twentieth of the current volume per step, so about twenty steps take it to zero,
        // e.g. 0.8 drops by 0.04 each 0.1 s.
        float delV = v / 20.0f;

        // loop till alpha is 1
        for (float i = 0; i < 1; i += 0.05f)
        {
            // adjust the volume slightly
            v -= delV;
            music.volume = v;
            // cap alpha
            if (i > 1) { i = 1; }
            // set alpha
            c.a = i;
            fadeSprite.color = c;
            // wait for next loop
            yield return new WaitForSeconds(0.1f);
        }
        // Float steps of 0.05 may stop just short of 1 or overshoot below 0, so volume and alpha
        // are set exactly afterwards.
        music.volume = 0;
        // ensure its fully faded
        c.a = 1;
        fadeSprite.color = c;
        yield return new WaitForSeconds(0.5f);
        // move to next scene
        SceneManager.LoadScene(1);
        yield return null;
    }

    // fades the bg from black to trans and raises the music volume on the way
    private IEnumerator FadeIn()
    {
        // make change to sprite transparency
        Color c = fadeSprite.color;
        float musicV = music.volume;

        // Steps from zero toward baseMVol in twentieths, about two seconds at 0.1 s per step.
        float delMusicV = baseMVol / 20.0f;

        // loop till alpha is 0
        for (float i = 1.0f; i > 0; i -= 0.05f)
        {
            // cap alpha
            if (i < 0) { i = 0; }
            // set alpha
            c.a = i;
            fadeSprite.color = c;

            musicV += delMusicV;
            music.volume = musicV;
            // wait for next loop
            yield return new WaitForSeconds(0.1f);
        }
        // ensures full fade
        c.a = 0;
        fadeSprite.color = c;
        // Float drift can leave the volume off the target, so it is set back to the stored level.
        music.volume = baseMVol;
        yield return new WaitForSeconds(0.1f);
        // show canvas
        titleCanvas.SetActive(true);
        yield return null;
    }


}
