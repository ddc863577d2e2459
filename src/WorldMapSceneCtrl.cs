/*
 * Runs the world selection screen. On enable it fills the world icons one by one, 0.01 s apart,
 * from Utility's world array, and shows a hand hint only while a local flag is 0, setting and
 * saving that flag. Tapping a world that is not open runs a chain of popups: the opening box, an
 * achievement report for two of the worlds, then the new block list. Only after that chain does it
 * store CurrEnterWorld and enter the basic stage. An open world is entered directly, and back
 * leads to the main menu.
 */
using UnityEngine;
using System.Collections;

public class WorldMapSceneCtrl : SceneCtrl<WorldMapSceneCtrl>
{
    [SerializeField]
    private UIFrameWorldMapIcon[] _uiFrameWorldMapIconArr;

    [SerializeField]
    private GameObject _handIcon;

    void OnEnable()
    {
        SetBackEventByCurrScene(OnBack);
        SetUIFrameWorldMapState();

        if (LocalDataManager.Instance.AleadyShowFreeWorldEnterMark == 0)
        {
            _handIcon.SetActive(true);
            LocalDataManager.Instance.AleadyShowFreeWorldEnterMark = 1;
            LocalDataManager.Instance.SaveLocalData();
        }
        else
        {
            _handIcon.SetActive(false);
        }
    }

    void SetUIFrameWorldMapState()
    {
        // Started by name, so the coroutine method must keep the name Syquence.
        StartCoroutine("Syquence");
    }

    /// <summary>
    /// Icon i gets world i + 1 from the array, so index 0 of the array is skipped and the array
    /// needs at least one more entry than there are icons.
    /// </summary>
    IEnumerator Syquence()
    {
        CURRWORLD[] currWorld = Utility.Instance.GetCURRWORLDArray();

        for (int i = 0; i < _uiFrameWorldMapIconArr.Length; i++)
        {
            _uiFrameWorldMapIconArr[i].SetData((int)currWorld[i + 1]);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Runs the same opening chain as OnEnterWorld for the given world, without checking whether
    /// that world is open.
    /// </summary>
    public void OnEnterWorldByCollection(CURRWORLD world)
    {
        System.Action boxEvent = () =>
        {
            ThemaOpenBoxCtrl.ShowMessage(world, () =>
            {

                // Maps ONE to FIVE onto 1 to 5 for the new block list; any other world leaves the
                // count at 0.
                int currWorldCount = 0;
                switch (world)
                {
                    case CURRWORLD.ONE:
                        currWorldCount = 1;
                        break;
                    case CURRWORLD.TWO:
                        currWorldCount = 2;
                        break;
                    case CURRWORLD.THR:
                        currWorldCount = 3;
                        break;
                    case CURRWORLD.FOUR:
                        currWorldCount = 4;
                        break;
                    case CURRWORLD.FIVE:
                        currWorldCount = 5;
                        break;
                }

                if( world == CURRWORLD.TWO )
                {
                    // The achievement is reported only while the local Achievement3 flag is 0.
                    // This method does not set the flag.
                    if (LocalDataManager.Instance.Achievement3 == 0)
                    {
                        PlayServiceManager.reportAchievement("YOUR_ACHIEVEMENT_ID_1");
                    }
                }

                if (world == CURRWORLD.FOUR)
                {
                    if (LocalDataManager.Instance.Achievement4 == 0)
                    {
                        PlayServiceManager.reportAchievement("YOUR_ACHIEVEMENT_ID_2");
                    }
                }

                NewBlockListBoxCtrl.ShowMessage(currWorldCount, () =>
                {
                    GameManager.Instance.CurrEnterWorld = world;
                    SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                });
            });
        };

        boxEvent();
    }

    public void OnEnterWorld(UIFrameWorldMapIcon uiFrameWorldMapIcon)
    {
        // The popup chain runs only for worlds that are not open. Its last callback sets
        // CurrEnterWorld before moving to BASICSTAGE, the same as the open-world path.
        if (!UserDataCtrl.Instance.IsOpenWorld((CURRWORLD)uiFrameWorldMapIcon.CurrIndex))
        {
            ThemaOpenBoxCtrl.ShowMessage((CURRWORLD)uiFrameWorldMapIcon.CurrIndex, () =>
            {

                int currWorldCount = 0;
                switch ((CURRWORLD)uiFrameWorldMapIcon.CurrIndex)
                {
                    case CURRWORLD.ONE:
                        currWorldCount = 1;
                        break;
                    case CURRWORLD.TWO:
                        currWorldCount = 2;
                        break;
                    case CURRWORLD.THR:
                        currWorldCount = 3;
                        break;
                    case CURRWORLD.FOUR:
                        currWorldCount = 4;
                        break;
                    case CURRWORLD.FIVE:
                        currWorldCount = 5;
                        break;
                }


                // Here the achievement checks compare the raw CurrIndex with 50 and 90, not the
                // enum values used in OnEnterWorldByCollection.
                if (uiFrameWorldMapIcon.CurrIndex == 50)
                {
                    if (LocalDataManager.Instance.Achievement3 == 0)
                    {
                        PlayServiceManager.reportAchievement("YOUR_ACHIEVEMENT_ID_1");
                    }
                }

                if (uiFrameWorldMapIcon.CurrIndex == 90)
                {
                    if (LocalDataManager.Instance.Achievement4 == 0)
                    {
                        PlayServiceManager.reportAchievement("YOUR_ACHIEVEMENT_ID_2");
                    }
                }

                NewBlockListBoxCtrl.ShowMessage(currWorldCount, () =>
                {
                    GameManager.Instance.CurrEnterWorld = (CURRWORLD)uiFrameWorldMapIcon.CurrIndex;
                    SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                });
            });
        }

        else
        {
            GameManager.Instance.CurrEnterWorld = (CURRWORLD)uiFrameWorldMapIcon.CurrIndex;
            SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
        }
    }

    public void OnEnterUserWorld()
    {
        SceneMoveCtrl.Instance.GotoScene(GameScene.USERLEVEL);
    }

    public void OnBack()
    {
        BGMCtrl.Instance.SetButtonSound();
        SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
    }

    public void OnItemShop()
    {
        SceneMoveCtrl.Instance.GotoScene(GameScene.ITEMSHOP);
    }
}
