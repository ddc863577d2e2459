/*
 * Runs the collection scene: on enable it gives each storybook frame its story index, clears the
 * new-storybook flag and saves it. Tapping an open frame shows its story page. For a locked frame
 * it shows a message, and the message's callback takes the player to the world that unlocks it:
 * into its stages if that world is open, otherwise to the world map and then into that world.
 */
using UnityEngine;

public class CollectionSceneCtrl : SceneCtrl<CollectionSceneCtrl>
{
    /// <summary>
    /// Element i receives story index i + 1, so array order decides which story each frame shows.
    /// </summary>
    [SerializeField]
    private StorybookItemFrame[] _storybookItemFrameArr;



    #region On Scene Wake Up
    /// <summary>
    /// Registers OnBack as the back event after the frames are set.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        for (int i = 0; i < _storybookItemFrameArr.Length; i++)
        {
            _storybookItemFrameArr[i].SetData(i + 1);
        }

        SetBackEventByCurrScene(OnBack);
        // Entering the collection counts as seeing new storybooks, so the flag is zeroed and
        // written with SaveLocalData at once.
        LocalDataManager.Instance.IsGetNewStorybook = 0;
        LocalDataManager.Instance.SaveLocalData();
    }
    #endregion

    #region Define Call Event
    /// <summary>
    /// Plays the button sound first for every tap, including indexes with no branch.
    /// </summary>
    public void OnStorybookPage(StorybookItemFrame frame)
    {
        BGMCtrl.Instance.SetButtonSound();
        if (frame.IsOpen == true)
        {
            // Open frames go straight to the story page for their index.
            StorybookBoxCtrl.ShowStorypage(frame.StoryIndex, false, null, null);
        }
        else
        {
            // Locked frames: indexes 1 to 3 lead to world ONE, 4 and 5 to TWO, 6 and 7 to THR, 8
            // and 9 to FOUR, 10 to FIVE; each branch differs only in its message text and target
            // world.
            if (frame.StoryIndex == 1)
            {
                MessageBoxCtrl.ShowMessage("のんびり広場の10ステージを\nクリアしてください", false,
                () =>
                {
                    // Runs from the message box callback, so the open check happens then, not at
                    // tap time.
                    if (UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.ONE))
                    {
                        // CurrEnterWorld is set before the scene change so the BASICSTAGE scene
                        // knows which world to load.
                        GameManager.Instance.CurrEnterWorld = CURRWORLD.ONE;
                        SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                    }
                    else
                    {
                        // The world is not open yet, so the player goes to the world map; the
                        // callback passed to GotoScene then calls OnEnterWorldByCollection with
                        // the target world.
                        SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
                        {
                            WorldMapSceneCtrl.Instance.OnEnterWorldByCollection(CURRWORLD.ONE);
                        });
                    }
                });
            }
            else if (frame.StoryIndex == 2)
            {
                MessageBoxCtrl.ShowMessage("のんびり広場の20ステージを\nクリアしてください！", false,
                () =>
                {
                    if (UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.ONE))
                    {
                        GameManager.Instance.CurrEnterWorld = CURRWORLD.ONE;
                        SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                    }
                    else
                    {
                        SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
                        {
                            WorldMapSceneCtrl.Instance.OnEnterWorldByCollection(CURRWORLD.ONE);
                        });
                    }
                });
            }
            else if (frame.StoryIndex == 3)
            {
                MessageBoxCtrl.ShowMessage("のんびり広場の30ステージを\nクリアしてください！", false,
                () =>
                {
                    if (UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.ONE))
                    {
                        GameManager.Instance.CurrEnterWorld = CURRWORLD.ONE;
                        SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                    }
                    else
                    {
                        SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
                        {
                            WorldMapSceneCtrl.Instance.OnEnterWorldByCollection(CURRWORLD.ONE);
                        });
                    }
                });
            }
            else if (frame.StoryIndex == 4)
            {
                MessageBoxCtrl.ShowMessage("工具ワールドの10ステージを\nクリアしてください！", false,
                () =>
                {
                    if (UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.TWO))
                    {
                        GameManager.Instance.CurrEnterWorld = CURRWORLD.TWO;
                        SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                    }
                    else
                    {
                        SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
                        {
                            SceneCtrl<WorldMapSceneCtrl>.Instance.OnEnterWorldByCollection(CURRWORLD.TWO);
                        });
                    }
                });
            }
            else if (frame.StoryIndex == 5)
            {
                MessageBoxCtrl.ShowMessage("工具ワールドの20ステージを\nクリアしてください！", false,
                () =>
                {
                    if (UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.TWO))
                    {
                        GameManager.Instance.CurrEnterWorld = CURRWORLD.TWO;
                        SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                    }
                    else
                    {
                        SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
                        {
                            SceneCtrl<WorldMapSceneCtrl>.Instance.OnEnterWorldByCollection(CURRWORLD.TWO);
                        });
                    }
                });
            }
            else if (frame.StoryIndex == 6)
            {
                MessageBoxCtrl.ShowMessage("遊びの楽園の10ステージを\nクリアしてください！", false,
                () =>
                {
                    if (UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.THR))
                    {
                        GameManager.Instance.CurrEnterWorld = CURRWORLD.THR;
                        SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                    }
                    else
                    {
                        SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
                        {
                            SceneCtrl<WorldMapSceneCtrl>.Instance.OnEnterWorldByCollection(CURRWORLD.THR);
                        });
                    }
                });
            }
            else if (frame.StoryIndex == 7)
            {
                MessageBoxCtrl.ShowMessage("遊びの楽園の20ステージを\nクリアしてください！", false,
                () =>
                {
                    if (UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.THR))
                    {
                        GameManager.Instance.CurrEnterWorld = CURRWORLD.THR;
                        SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                    }
                    else
                    {
                        SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
                        {
                            SceneCtrl<WorldMapSceneCtrl>.Instance.OnEnterWorldByCollection(CURRWORLD.THR);
                        });
                    }
                });
            }
            else if (frame.StoryIndex == 8)
            {
                MessageBoxCtrl.ShowMessage("青い海の10ステージを\nクリアしてください！", false,
                () =>
                {
                    if (UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.FOUR))
                    {
                        GameManager.Instance.CurrEnterWorld = CURRWORLD.FOUR;
                        SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                    }
                    else
                    {
                        SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
                        {
                            SceneCtrl<WorldMapSceneCtrl>.Instance.OnEnterWorldByCollection(CURRWORLD.FOUR);
                        });
                    }
                });
            }
            else if (frame.StoryIndex == 9)
            {
                MessageBoxCtrl.ShowMessage("青い海の20ステージを\nクリアしてください！", false,
                () =>
                {
                    if (UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.FOUR))
                    {
                        GameManager.Instance.CurrEnterWorld = CURRWORLD.FOUR;
                        SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                    }
                    else
                    {
                        SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
                        {
                            SceneCtrl<WorldMapSceneCtrl>.Instance.OnEnterWorldByCollection(CURRWORLD.FOUR);
                        });
                    }
                });
            }
            else if (frame.StoryIndex == 10)
            {
                // Last handled index; a locked frame with any other index gets only the button
                // sound.
                MessageBoxCtrl.ShowMessage("ハロウィンの10ステージを\nクリアしてください！", false,
                () =>
                {
                    if (UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.FIVE))
                    {
                        GameManager.Instance.CurrEnterWorld = CURRWORLD.FIVE;
                        SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                    }
                    else
                    {
                        SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
                        {
                            SceneCtrl<WorldMapSceneCtrl>.Instance.OnEnterWorldByCollection(CURRWORLD.FIVE);
                        });
                    }
                });
            }
        }
    }

    /// <summary>
    /// Plays the button sound and returns to the main menu; registered as the scene's back event.
    /// </summary>
    public void OnBack()
    {
        BGMCtrl.Instance.SetButtonSound();
        SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
    }
    #endregion
}
