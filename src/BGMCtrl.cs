using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays looping background music on this object's AudioSource and one-shot interface sounds on a
/// second source.
/// </summary>
public class BGMCtrl : MonoBehaviour {

	private static BGMCtrl _instance;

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
    /// This sets the global listener volume, so it mutes the interface sounds as well as the music.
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
        // Returns early when the clip is already assigned, so re-entering the screen doesn't
        // restart the track.
        if(_audioSource.clip == SoundTableManager.Instance.GetAudioClip(10))
        {
            return;
        }

        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(10);
        _audioSource.loop = true;
        _audioSource.Play();
    }


    public void SetMainMenuBGM()
    {
       if(_audioSource.clip == SoundTableManager.Instance.GetAudioClip(0))
        {
            return;
        } 

        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(0);
        _audioSource.loop = true;
        _audioSource.Play();
    }


    public void SetIngameBGM()
    {
        // The int form of Random.Range excludes its upper bound, so this picks from the first five
        // entries. bgmIndex needs at least five entries.
        int t = Random.Range(0, 5);
        print(SoundTableManager.Instance.GetAudioClip(bgmIndex[t]).name);
        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(bgmIndex[t]);
        _audioSource.loop = true;
        _audioSource.Play();
    }

    public void SetIngameBGM(int levelIndex)
    {
        // Level 1-30 plays clip 1, 31-50 clip 16, 51-70 clip 17, 71-90 clip 24 and 91-100 clip 28.
        // Anything above 100 keeps clip 1.
        int bgmIndex = 1;

        if(levelIndex <= 30)
        {
            bgmIndex = 1;
        }
        else if(levelIndex > 30 && levelIndex <= 50)
        {
            bgmIndex = 16;
        }
        else if(levelIndex > 50 && levelIndex <= 70)
        {
            bgmIndex = 17;
        }
        else if(levelIndex > 70 && levelIndex <= 90)
        {
            bgmIndex = 24;
        }
        else if(levelIndex > 90 && levelIndex <= 100)
        {
            bgmIndex = 28;
        }
        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(bgmIndex);
        _audioSource.loop = true;
        _audioSource.Play();
    }


    public void SetEditorBGM()
    {
        if( _audioSource.clip == SoundTableManager.Instance.GetAudioClip(14))
        {
            return;
        } 

        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(14);
        _audioSource.loop = true;
        _audioSource.Play();
    }

    /// <summary>
    /// The result tracks play once. Because of the same-clip check, a repeated result won't replay
    /// while its clip is still assigned.
    /// </summary>
    public void SetFailBGM()
    {

        if(_audioSource.clip == SoundTableManager.Instance.GetAudioClip(18))
        {
            return;
        } 

        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(18);
        _audioSource.loop = false;
        _audioSource.Play();
    }

    public void SetSuccessBGM()
    {
        if(_audioSource.clip == SoundTableManager.Instance.GetAudioClip(19))
        {
            return;
        } 

        _audioSource.clip = SoundTableManager.Instance.GetAudioClip(19);
        _audioSource.loop = false;
        _audioSource.Play();
    }


    //UI sound.
    //---------------------------------------    
    //어떤 경우에도 버튼 누를때만 실행되므로 중복 방지 필요없음....
    public void SetButtonSound()
    {    
        // All interface sounds share one source, so a new sound cuts off the one still playing.
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(13);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }
    public void SetPurchaseSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(23);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }
    public void SetCrainCloseSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(26);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }

    public void SetCrainOpenSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(27);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }

    public void SetPresentBoxOpenSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(29);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }

    public void SetResultCharacterJumpSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(30);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }

    public void SetResultSpeechBubbleSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(31);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }

    public void SetResultPopupAppearSound()
    {
        _uiAudioSource.clip = SoundTableManager.Instance.GetAudioClip(32);
        _uiAudioSource.loop = false;
        _uiAudioSource.Play();
    }
}
