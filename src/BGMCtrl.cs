/*
 * Plays the game's music and effects through two AudioSources. _audioSource is fetched in Awake
 * from this GameObject and carries background music plus the one-shot fail and success tunes.
 * _uiAudioSource is assigned in the inspector and carries button and result-screen effects, so an
 * effect never replaces the music clip. Every clip comes from SoundTableManager by a constant ID.
 * Five music setters return early when their clip is already assigned, so repeated calls don't
 * restart the track. The two in-game setters and every effect setter always restart playback.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGMCtrl : MonoBehaviour {

	private static BGMCtrl _instance;

    /// <summary>
    /// The first access searches the scene with FindObjectOfType and caches the result; if no
    /// BGMCtrl exists it returns null and searches again on the next access.
    /// </summary>
    public static BGMCtrl Instance 
    {
        get 
        {
            if( _instance == null)
            {
                
                return _instance = FindObjectOfType(typeof(BGMCtrl)) as BGMCtrl;
            }
            
            return _instance;
        }
    }


      /// <summary>
      /// Stays null until Awake runs, so the music setters need the AudioSource on the same
      /// GameObject and must not be called before this component wakes.
      /// </summary>
      private AudioSource _audioSource;
 
      [SerializeField]
      private AudioSource _uiAudioSource;
      //1) 인트로, 2)메인메뉴, 3-1)인게임1, 3-2)인게임2, 3-3)인게임3, 3-4)인게임4, 4)리조트에디터, 5)실패, 6)성공, 

    public List<int> bgmIndex = new List<int>();



    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }


    /// <summary>
    /// AudioListener.volume is global, so this silences both sources and any other audio; unmuting
    /// sets exactly 1, overwriting any other listener volume.
    /// </summary>
    public void Mute(bool isMute)
    {
        if(isMute)
        {
            AudioListener.volume = 0f;
        }
        else
        {
            AudioListener.volume = 1f;
        }
    }



    public void SetIntroBGM()
    {
        // The check compares only the assigned clip, not whether it is playing, so re-entering the
        // intro screen keeps the track running from where it is.
        if(_audioSource.clip == SoundTableManager.Instance.GetAudioClip(SoundTableManager.IntroBGM))
        {
            return;
        }

        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.IntroBGM);
        _audioSource.loop = true;
        _audioSource.Play();
    }


    public void SetMainMenuBGM()
    {
       if(_audioSource.clip == SoundTableManager.Instance.GetAudioClip(SoundTableManager.MainBGM))
        {
            return;
        } 

        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.MainBGM);
        _audioSource.loop = true;
        _audioSource.Play();
    }


    public void SetIngameBGM()
    {
        // Random.Range with ints excludes the upper bound, so randomIndex is 0 to 4 and bgmIndex
        // must hold at least five clip IDs.
        int randomIndex = Random.Range(0, 5);
        print(SoundTableManager.Instance.GetAudioClip(bgmIndex[randomIndex]).name);
        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(bgmIndex[randomIndex]);
        _audioSource.loop = true;
        _audioSource.Play();
    }

    /// <summary>
    /// Picks a track by level band: 1 to 30 gives PlayBGM, 31 to 50 Yellow, 51 to 70 Blue, 71 to 90
    /// Green, 91 to 100 Halloween; level 45 plays YellowPlayBGM, while zero, negative or above-100
    /// levels keep the initial PlayBGM. The local bgmIndex hides the list field.
    /// </summary>
    public void SetIngameBGM(int levelIndex)
    {
        int bgmIndex = SoundTableManager.PlayBGM;

        if(levelIndex <= 30)
        {
            bgmIndex = SoundTableManager.PlayBGM;
        }
        else if(levelIndex > 30 && levelIndex <= 50)
        {
            bgmIndex = SoundTableManager.YellowPlayBGM;
        }
        else if(levelIndex > 50 && levelIndex <= 70)
        {
            bgmIndex = SoundTableManager.BluePlayBGM;
        }
        else if(levelIndex > 70 && levelIndex <= 90)
        {
            bgmIndex = SoundTableManager.GreenPlayBGM;
        }
        else if(levelIndex > 90 && levelIndex <= 100)
        {
            bgmIndex = SoundTableManager.HalloweenPlayBGM;
        }
        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(bgmIndex);
        _audioSource.loop = true;
        _audioSource.Play();
    }


    public void SetEditorBGM()
    {
        if( _audioSource.clip == SoundTableManager.Instance.GetAudioClip(SoundTableManager.EditorBGM))
        {
            return;
        } 

        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.EditorBGM);
        _audioSource.loop = true;
        _audioSource.Play();
    }

    public void SetFailBGM()
    {

        // Because the early return checks only the assigned clip, calling this again after the
        // non-looping tune has ended does not replay it.
        if(_audioSource.clip == SoundTableManager.Instance.GetAudioClip(SoundTableManager.FailBGM))
        {
            return;
        } 

        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.FailBGM);
        _audioSource.loop = false;
        _audioSource.Play();
    }

    public void SetSuccessBGM()
    {
        if(_audioSource.clip == SoundTableManager.Instance.GetAudioClip(SoundTableManager.SuccessBGM))
        {
            return;
        } 

        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.SuccessBGM);
        _audioSource.loop = false;
        _audioSource.Play();
    }


    //UI sound.
    //---------------------------------------    
    //어떤 경우에도 버튼 누를때만 실행되므로 중복 방지 필요없음....
    public void SetButtonSound()
    {    
        // All effect setters share one source, so starting any effect cuts off whichever effect is
        // still playing.
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.Button);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }
    public void SetPurchaseSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.Buy);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }
    public void SetCrainCloseSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.CrainClose);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }

    public void SetCrainOpenSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.CrainOpen);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }

    public void SetPresentBoxOpenSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.PresentBoxOpen);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }

    public void SetResultCharacterJumpSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.ResultCharacterJump);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }

    public void SetResultSpeechBubbleSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.ResultSpeechBubble);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }

    public void SetResultPopupAppearSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(SoundTableManager.ResultPopupAppear);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }
}
