/*
 * Runs the intro as a tap-driven slideshow: each OnNextIntro call fades the current image and
 * captions out and the next ones in, and after the sixth slide it fades in _fader and loads the
 * game scene. The fade coroutines step alpha by 0.05 every 0.05 seconds, about one second per
 * fade, and clear and then set the two flags that gate taps.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IntroCtrl : SceneCtrl<IntroCtrl> {

    /// <summary>
    /// Slides are matched by index across _introImage and _introText; OnNextIntro reads entries 0
    /// through 5, so both arrays need at least six.
    /// </summary>
    public Image[] _introImage;
    public IntroText[] _introText;
    public Image _fader;

    private Color _show = Color.white;
    private Color _blackShow = Color.black;
    /// <summary>
    /// Transparent white starts images and white captions hidden; _blackHide does the same for
    /// black captions.
    /// </summary>
    private Color _hide = new Color(1f, 1f, 1f, 0f);
    private Color _blackHide = new Color(0f, 0f, 0f, 0f);

    private int _currIntroIndex = 0;
    private bool _isFadeOut = false;
    private bool _isFadeIn = false;

    [Serializable]
    public class IntroText {
        public Text _white;
        public Text _black;
    }

    void Start() {
        BGMCtrl.Instance.SetIntroBGM();
        ShowFirstIntro();
    }

    public void ShowFirstIntro() {
        _isFadeOut = false;
        _introImage[0].color = _hide;
        StartCoroutine(FadeInSyquence(_introImage[0], _introText[0]._white, _introText[0]._black, null));
        // This is set right after the coroutine starts, not when it ends, so only _isFadeIn holds
        // back the first tap until the first slide is fully shown.
        _isFadeOut = true;
    }

    public void OnNextIntro() {
        if (_isFadeOut == false || _isFadeIn == false)
            return;

        ++_currIntroIndex;

        // Each case fades out slide n-1 and fades in slide n, so the third tap hides slide 2 and
        // shows slide 3; both fades clear their flags, which blocks taps until both finish.
        switch (_currIntroIndex) {
            case 1:
                FadeOut(_introImage[0], _introText[0]._white, _introText[0]._black);
                FadeIn(_introImage[1], _introText[1]._white, _introText[1]._black, null);
                break;
            case 2:
                FadeOut(_introImage[1], _introText[1]._white, _introText[1]._black);
                FadeIn(_introImage[2], _introText[2]._white, _introText[2]._black, null);
                break;
            case 3:
                FadeOut(_introImage[2], _introText[2]._white, _introText[2]._black);
                FadeIn(_introImage[3], _introText[3]._white, _introText[3]._black, null);
                break;
            case 4:
                FadeOut(_introImage[3], _introText[3]._white, _introText[3]._black);
                FadeIn(_introImage[4], _introText[4]._white, _introText[4]._black, null);
                break;
            case 5:
                FadeOut(_introImage[4], _introText[4]._white, _introText[4]._black);
                FadeIn(_introImage[5], _introText[5]._white, _introText[5]._black, null);
                break;
            case 6:
                FadeOut(_introImage[5], _introText[5]._white, _introText[5]._black);
                // The final step fades in _fader rather than a slide, and only its completion
                // callback changes the scene.
                FadeIn(_fader, null, null, () => {
                    // 게임 씬으로 이동
                    SceneMoveCtrl.Instance.GotoScene(GameScene.PLAYGAME);
                });
                break;

        }
    }

    /// <summary>
    /// The image and captions are reset to transparent first because the coroutine starts its alpha
    /// from the image's current alpha.
    /// </summary>
    public void FadeIn(Image img, Text white, Text black, Action complete) {
        _isFadeIn = false;
        img.color = _hide;
        if (white != null) white.color = _hide;
        if (black != null) black.color = _blackHide;

        StartCoroutine(FadeInSyquence(img, white, black, complete));
    }

    IEnumerator FadeInSyquence(Image img, Text white, Text black, Action complete) {
        float currAlpha = img.color.a;

        while (currAlpha < 1f) {
            currAlpha += 0.05f;

            yield return new WaitForSeconds(0.05f);

            img.color = new Color(1, 1, 1, currAlpha);
            if (white != null) white.color = img.color;
            if (black != null) black.color = new Color(0, 0, 0, currAlpha);
        }

        _isFadeIn = true;

        if (complete != null) complete();
    }

    public void FadeOut(Image img, Text white, Text black) {
        _isFadeOut = false;
        img.color = _show;

        StartCoroutine(FadeOutSyquence(img, white, black));
    }

    IEnumerator FadeOutSyquence(Image img, Text white, Text black) {
        float currAlpha = img.color.a;

        while (currAlpha > 0f) {
            currAlpha -= 0.05f;

            yield return new WaitForSeconds(0.05f);

            img.color = new Color(1, 1, 1, currAlpha);
            if (white != null) white.color = img.color;
            if (black != null) black.color = new Color(0, 0, 0, currAlpha);
        }

        _isFadeOut = true;
    }
}
