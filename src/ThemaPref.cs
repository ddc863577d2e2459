/*
 * Switches a theme object between off, start and loop states by activating one of three optional
 * children and hiding the others; Init hides all three. OnStart shows the start child, waits for
 * the length of the clip on the animator's base layer, then calls OnLoop. Disabling the object
 * stops that wait.
 */
using UnityEngine;
using System.Collections;

public class ThemaPref : MonoBehaviour
{
    public Animator _startAnimator;

    public GameObject _loop;
    public GameObject _off;
    public GameObject _start;

    public void Init()
    {
        if (_loop != null)
        {
            _loop.SetActive(false);
        }

        if (_off != null)
        {
            _off.SetActive(false);
        }

        if (_start != null)
        {
            _start.SetActive(false);
        }
    }

    public void OnLoop()
    {
        if (_loop != null)
        {
            _loop.SetActive(true);
        }


        if (_off != null)
        {
            _off.SetActive(false);
        }

        if (_start != null)
        {
            _start.SetActive(false);
        }
    }

    public void OnOff()
    {
        if (_loop != null)
        {
            _loop.SetActive(false);
        }
        if (_off != null)
        {
            _off.SetActive(true);
        }

        if (_start != null)
        {
            _start.SetActive(false);
        }
    }

    public void OnStart()
    {

        if (_loop != null)
        {
            _loop.SetActive(false);
        }

        if (_off != null)
        {
            _off.SetActive(false);
        }

        if (_start != null)
        {
            _start.SetActive(true);
        }

        StartCoroutine("WaitStartAniComplete");
    }

    IEnumerator WaitStartAniComplete()
    {
        // This runs as soon as StartCoroutine is called, so a clip must already be playing on
        // layer 0. An empty clip list makes the index throw.
        AnimatorClipInfo[] aniClipInfo = _startAnimator.GetCurrentAnimatorClipInfo(0);
        float aniTime = aniClipInfo[0].clip.length;

        yield return new WaitForSeconds(aniTime);

        OnLoop();
    }

    /// <summary>
    /// Stops the coroutine by the same string name it was started with, so a disabled object does
    /// not switch to loop later.
    /// </summary>
    void OnDisable()
    {
        StopCoroutine("WaitStartAniComplete");
    }
}
