/*
 * Title scene controller that shows one of three message boxes (login, nickname entry,
 * press-to-continue) and checks the entered nickname before passing it on. On continue it runs a
 * short scene in which a bird crosses the screen, then loads the main menu. A static Instance lets
 * other code find it in the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TitleSceneCtrl : MonoBehaviour
{
    [SerializeField]
    GameObject _loginMsgBox;
    [SerializeField]
    GameObject _nicknameMsgBox;
    [SerializeField]
    GameObject _pressToNextMsgBox;

    [SerializeField]
    Text _nicknameText;

    System.Action<string> _confirmAction;


    //bird
     public GameObject _startCrain;
    public GameObject _endCrain;
    public Transform _bird;
    public Animator _ani;
    public float _speed;
    bool _isEnd = false;


    private static TitleSceneCtrl _instance = null;

    private System.Action _complete;

    public static TitleSceneCtrl Instance
    {
        get
        {
            if (_instance == null)
            {
                // Looked up in the scene on first access and cached. If none is found, null is
                // returned and the next access searches again.
                return _instance = FindObjectOfType(typeof(TitleSceneCtrl)) as TitleSceneCtrl;
            }
            else
            {
                return _instance;
            }
        }
    }

    /// <summary>
    /// Every enable resets to the login box and the opening crane state with the bird hidden.
    /// </summary>
    void OnEnable()
    {
        BGMCtrl.Instance.SetMainMenuBGM();

        _loginMsgBox.SetActive( true );
        _nicknameMsgBox.SetActive(false);
        _pressToNextMsgBox.SetActive(false);
        
        BGMCtrl.Instance.SetCrainOpenSound();

        _startCrain.SetActive(true);
        _endCrain.SetActive(false);
        _bird.gameObject.SetActive(false);

    }

    /// <summary>
    /// Clears the input text and keeps the callback that receives a nickname that passes the
    /// checks.
    /// </summary>
    public void InitNicknameMsgBox( System.Action < string> confirmAction)
    {
        _nicknameText.text = string.Empty;

        _confirmAction = confirmAction;
    }

    public void RequestSignNickname(Text nicknameText)
    {
        // The empty check and the value passed on read the given Text, while the length check
        // reads the serialized _nicknameText field. A name of 1 or 7 characters is refused; 2 to 6
        // are accepted.
        if( string.IsNullOrEmpty(nicknameText.text)  )
        {
            D.Log("0 : " + nicknameText.text );
            MessageBoxCtrl.ShowMessage( LocalizeTableManager.Instance.GetLocalize("NICKNAME_001") );
        }
       else if(_nicknameText.text.Length < 2 || _nicknameText.text.Length > 6)
        {
            D.Log("0 : " + nicknameText.text );

            MessageBoxCtrl.ShowMessage( "2〜6文字でお願いします。");
        }
        else
        {
            if(_confirmAction != null)
                _confirmAction.Invoke(nicknameText.text);
        }
    }

    public void UnsignedNickname( System.Action<string> confirmAction)
    {
        InitNicknameMsgBox( confirmAction );

        _loginMsgBox.SetActive( false );
        _nicknameMsgBox.SetActive(true);
        _pressToNextMsgBox.SetActive(false);
    }

    public void SuccessConnection()
    {
        _loginMsgBox.SetActive( false );
        _nicknameMsgBox.SetActive(false);
        _pressToNextMsgBox.SetActive(true);
    }

    public void PressNext()
    {        
        // Deletes files before leaving the title screen; the folder argument is an empty string.
        FileIO.Instance.DeleteFileInFolder(string.Empty);

        _complete = () => 
        {
            SceneMoveCtrl.Instance.GotoScene( GameScene.MAINMENU );
        };

        // A second tap restarts the sequence instead of running a second one beside it.
        StopCoroutine("NextSyquence");
        StartCoroutine("NextSyquence");
    }

      /// <summary>
      /// Swaps the cranes and moves the bird right at _speed units per second until its x position
      /// passes 8, then runs _complete. _isEnd is never reset, so a restarted run skips the flight
      /// and calls _complete right away.
      /// </summary>
      IEnumerator NextSyquence( )
    {
        BGMCtrl.Instance.SetCrainCloseSound();

        _startCrain.SetActive(false);
        _endCrain.SetActive(true);
		_bird.gameObject.SetActive(true);
        
        _ani.speed = 2;
        while(!_isEnd)
        {
            _bird.transform.Translate( Time.deltaTime * _speed , 0 , 0) ;
            yield return null;

            if(_bird.position.x > 8)
                _isEnd = true;
        }

        if( _complete != null )
            _complete.Invoke();
    }
}
