/*
 * Runs the in-game scene for main stages. On enable it loads either a pretest level or, after a
 * stage-enter server request, a basic level. Each load is given SuccessSyquence and FailSyquence
 * as result callbacks and UISetting as a setup callback, and UISetting wires the level-info, fail
 * and success panels to replay, next-stage and scene-change actions. NextGame and ReplayGame
 * repeat the server request and reload behind the fader. GameManager's current stage counters are
 * the shared state: they pick which stage is requested and loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayGameSceneCtrl : SceneCtrl<PlayGameSceneCtrl>
{
    UserCustomLevelData _mainLevelData;

    [SerializeField]
    SpriteRenderer _ingameBG;
    [SerializeField]
    GameObject _lastChance;
    [SerializeField]
    GameObject _tutorial;

    /// <summary>
    /// Callback stored by ShowTutorial and run by HideTutorial; it is not cleared after running, so
    /// each later HideTutorial call runs it again.
    /// </summary>
    System.Action _complete;

    protected override void OnEnable()
    {
        base.OnEnable();

        if ( GameManager.Instance.IsPretest )
            SetPretestGame();
        else
            SetBasicGame();
            
        // Runs after the level load has been started. On a fresh enable _complete is still null
        // unless ShowTutorial was called on this instance before.
        HideTutorial();
    }

    public void ShowTutorial( System.Action complete)
    {
        _complete = complete;
        _tutorial.SetActive(true);
    }

    public void HideTutorial()
    {
        _tutorial.SetActive(false);
        if (_complete != null)
            _complete.Invoke();
    }

	private void SetPretestGame()
    {
        _lastChance.SetActive(false);

        // Pretest games never enable the bird event and pass no reward data.
        bool isBirdEvent = false;

        BaseUI<LevelInfoUI>.Create( GameScene.PLAYGAME ).Show();

        BaseLevelManager<MainGameLevelManager>.Instance.LoadPretest(
            GameManager.Instance.CurrEnterStage,
            SuccessSyquence, 
            FailSyquence,
            null,
            UISetting,
            isBirdEvent,
            null);
    }

    private void SetBasicGame()
    {
        _lastChance.SetActive(false);
        
        // The request uses the local stage number, while the level load below uses CurrEnterStage.
        ServerRequest._instance.requestStageEnter( 0 ,
                                                   GameManager.Instance.CurrLocalStage,
                                                   0,
        (obj) =>
        {
            // BIRD_EVENT equal to 1 turns the bird event on; any other value leaves it off. Only
            // the first REWARD entry is converted and passed on.
            Response129 result = (Response129)obj;
                                               
            bool isBirdEvent = false;
            if(result.BIRD_EVENT == 1){
                isBirdEvent = true;
            }
            
            BaseUI<LevelInfoUI>.Create( GameScene.PLAYGAME ).Show();

            BaseLevelManager<MainGameLevelManager>.Instance.LoadBasicLevel(
                GameManager.Instance.CurrEnterStage,
                SuccessSyquence, 
                FailSyquence,
                null,
                UISetting,
                isBirdEvent,
                result.REWARD[0].ConvertRewardData() );
        });
    }

    /// <summary>
    /// Called back by the level manager with a clear action and a background index. The same clear
    /// action is handed to all three panels. Fail offers replay, world map or stage select; success
    /// offers next stage, world map or stage select.
    /// </summary>
    private void UISetting( System.Action clearRelativeCurrGame, int bgIndex )
    {
        _ingameBG.sprite = PrefResources.Instance.FindMatchedBG( bgIndex ).Sprite;

        BaseUI<LevelInfoUI>.Create( GameScene.PLAYGAME ).Set( 
                                                clearRelativeCurrGame,
                                                GameManager.Instance.CurrEnterStage,
                                                ReplayGame,
                                                _lastChance);

        BaseUI<FailUI>.Create( GameScene.PLAYGAME ).Set( 
                                                0, 
                                                clearRelativeCurrGame, 
                                                () =>
                                                {
                                                    ReplayGame();
                                                },
                                                () =>
                                                {
                                                    SceneMoveCtrl.Instance.GotoScene( GameScene.WORLDMAP );
                                                },
                                                () =>
                                                {
                                                    SceneMoveCtrl.Instance.GotoScene( GameScene.BASICSTAGE );
                                                }
        );
        
        BaseUI<SuccessUI>.Create( GameScene.PLAYGAME ).Set( 
                                                0, 
                                                clearRelativeCurrGame,
                                                () =>
                                                {
                                                    NextGame();
                                                },
                                                () =>
                                                {
                                                    SceneMoveCtrl.Instance.GotoScene( GameScene.WORLDMAP );
                                                },
                                                () =>
                                                {
                                                    SceneMoveCtrl.Instance.GotoScene( GameScene.BASICSTAGE );
                                                },
                                                null
        );
    }

    /// <summary>
    /// Both the local and entered stage numbers are advanced by one together.
    /// </summary>
    void NextGame()
    {
        int nextLocalStageIndex = GameManager.Instance.CurrLocalStage + 1;
        int nextStageIndex = GameManager.Instance.CurrEnterStage + 1;

        // CurrEnterWorld, cast to int, acts as the last stage number here. If it is 20 and the
        // current stage is 20, then 21 > 20 and the player returns to stage select instead.
        if ( nextStageIndex > (int)GameManager.Instance.CurrEnterWorld )
        {
            GameManager.Instance.TurnOnFader( () =>
            {
                SceneMoveCtrl.Instance.GotoScene( GameScene.BASICSTAGE, () =>
                {
                    GameManager.Instance.TurnOffFader();
                });
            });
        }
        else
        {
            GameManager.Instance.TurnOnFader( () =>
            {
                ServerRequest._instance.requestStageEnter( 0 ,
                                                           nextLocalStageIndex,
                                                           0,
                (obj) =>
                {
                    // The counters move only once the server reply arrives, so the request itself
                    // uses the precomputed nextLocalStageIndex.
                    GameManager.Instance.CurrLocalStage++;
                    GameManager.Instance.CurrEnterStage++;

                    Response129 result = (Response129)obj;

                    bool isBirdEvent = false;
                    if(result.BIRD_EVENT == 1){
                        isBirdEvent = true;
                    }
            
                    // Uses Init rather than Show, unlike the other load paths.
                    BaseUI<LevelInfoUI>.Create( GameScene.PLAYGAME ).Init();

                    BaseLevelManager<MainGameLevelManager>.Instance.LoadBasicLevel( 
                        nextStageIndex, 
                        SuccessSyquence, 
                        FailSyquence,
                        null,
                        UISetting,
                        isBirdEvent,
                        result.REWARD[0].ConvertRewardData());

                    // The fader is turned off right after the load call is made, not after a
                    // callback from it.
                    GameManager.Instance.TurnOffFader();
                });
            });
        }
    }

    /// <summary>
    /// Reloads the current stage behind the fader with a fresh stage-enter request, so bird-event
    /// and reward data are taken from the new reply.
    /// </summary>
    void ReplayGame()
    {
        GameManager.Instance.TurnOnFader( () =>
        {
            ServerRequest._instance.requestStageEnter( 0 ,
                                                       GameManager.Instance.CurrLocalStage,
                                                       0,
            (obj) =>
            {
                Response129 result = (Response129)obj;

                bool isBirdEvent = false;
                if(result.BIRD_EVENT == 1){
                    isBirdEvent = true;
                }
            
                BaseUI<LevelInfoUI>.Create( GameScene.PLAYGAME ).Show();

                BaseLevelManager<MainGameLevelManager>.Instance.LoadBasicLevel( 
                    GameManager.Instance.CurrEnterStage, 
                    SuccessSyquence, 
                    FailSyquence,
                    null,
                    UISetting,
                    isBirdEvent,
                    result.REWARD[0].ConvertRewardData());

                GameManager.Instance.TurnOffFader();
            });
        });
    }

    /// <summary>
    /// Shows only the result panel that matches the outcome and hides the other result panel and
    /// the level info.
    /// </summary>
    void SuccessSyquence()
    {
        BaseUI<SuccessUI>.Create( GameScene.PLAYGAME ).StartSyquence();
        BaseUI<FailUI>.Create( GameScene.PLAYGAME ).Hide();
        BaseUI<LevelInfoUI>.Create( GameScene.PLAYGAME ).Hide();
    }

    void FailSyquence()
    {
        BaseUI<SuccessUI>.Create( GameScene.PLAYGAME ).Hide();
        BaseUI<FailUI>.Create( GameScene.PLAYGAME ).StartSyquence();
        BaseUI<LevelInfoUI>.Create( GameScene.PLAYGAME ).Hide();
    }
}
