/*
 * Cross-fades a theme intro image and a fader image with coroutines that change alpha by 0.05
 * every 0.05 seconds. OnNext does nothing until both the last fade-in and the last fade-out have
 * finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ThemaIntroSceneCtrl : SceneCtrl<ThemaIntroSceneCtrl>
{
    public Image _themaIntro;
    public Image _fader;
    bool _isFadeOut;
    bool _isFadeIn;

    Color _show = Color.white;
    Color _hide = new Color( 1, 1, 1, 0);

    public void OnNext()
    {
        // Both flags start false, so taps are ignored until the fades started by ShowIntro have
        // run to the end.
        if( _isFadeOut == false || _isFadeIn == false)
            return;

        FadeOut(_themaIntro);
        FadeIn(_fader, ()=>
        {
        });
    }

    public void ShowIntro( int index )
    {
        BGMCtrl.Instance.SetIntroBGM();

        _themaIntro.color = _hide;
        FadeOut(_fader);
        FadeIn(_themaIntro, null);
    }

    void FadeIn(Image img, System.Action complete)
    {
        // Cleared here and set again when the coroutine ends, so OnNext is blocked while a fade-in
        // runs.
        _isFadeIn = false;

        img.color = _hide;
        StartCoroutine( FadeInSyquence(img, complete) );
    }

    private IEnumerator FadeInSyquence( Image img, System.Action complete )
    {
        float currAlpha = img.color.a;

        // From alpha 0 this takes about twenty passes, roughly one second, before the callback
        // runs.
        while(currAlpha < 1 ){
            currAlpha += 0.05f;

            yield return new WaitForSeconds(0.05f);

            img.color = new Color(1,1,1,currAlpha); 
        }

        _isFadeIn = true;
        if( complete != null )
            complete.Invoke();
    }

    void FadeOut( Image img )
    {
        _isFadeOut = false;

        img.color = _show;
        StartCoroutine( FadeOutSyquence(img) );
    }

    private IEnumerator FadeOutSyquence( Image img )
    {
        float currAlpha = img.color.a;

        while(currAlpha > 0 ){
            currAlpha -= 0.05f;

            yield return new WaitForSeconds(0.05f);

            img.color = new Color(1,1,1,currAlpha); 
        }

        _isFadeOut = true;
    }
}
