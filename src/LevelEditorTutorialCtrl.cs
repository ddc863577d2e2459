/*
 * Steps a level-editor tutorial through an array of canvases, showing one at a time. At one fixed
 * step it runs a small hard-coded test game, and the game's outcome decides whether the tutorial
 * advances or repeats that step. Once the index passes the last canvas, it marks the tutorial as
 * done in local data and moves to the editor scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class LevelEditorTutorialCtrl : MonoBehaviour 
{
    public GameObject[] tutoCanvas;
    /// <summary>
    /// Index of the next canvas to show, so the canvas at index minus one is the one currently on
    /// screen.
    /// </summary>
    private int tutoProcessIndex;

    private CustomLevelData _testLevelData = new CustomLevelData();

	void OnEnable()
    {
        OnClickNextTuto();    
    }
	
    /// <summary>
    /// Hides the previous canvas, then finishes, starts the test game, or shows the current canvas
    /// and advances. With 12 canvases, for example, the call made at index 12 saves and leaves.
    /// </summary>
    public void OnClickNextTuto()
    {
        if ( tutoProcessIndex - 1 >= 0 )
            tutoCanvas[tutoProcessIndex - 1].SetActive( false );

        if ( tutoProcessIndex > tutoCanvas.Length - 1 )
        {
            LocalDataManager.Instance.EditorTuto = 1;
            LocalDataManager.Instance.SaveLocalData();

            SceneMoveCtrl.Instance.GotoScene( GameScene.EDITOR );   
        }
        else
        {
            // Step 8 does not advance the index. The success callback adds one, so the next call
            // shows canvas 9. The failure callback calls back at 8, which restarts the game.
            if ( tutoProcessIndex == 8 )
            {
                TutorialGameStart();
                StartCoroutine("DelayStart");

                return;
            }

            tutoCanvas[tutoProcessIndex].SetActive( true );
            tutoProcessIndex++;
        }
    }

    IEnumerator DelayStart()
    {
        yield return new WaitForSeconds( 2f ); 

        // Reads the index when the two seconds end, which is normally still step 8.
        tutoCanvas[tutoProcessIndex].SetActive( true );
    }

    public void OffSpawnGuide()
    {
        IngameController.Instance.SpawnTuto();
        tutoCanvas[tutoProcessIndex].SetActive( false );
    }

    public void TutorialGameStart()
    {
        List<LevelObjData> levelObjDataList = new List<LevelObjData>();
        levelObjDataList.Add( new LevelObjData( 20001, "20001", 0f, -2f, 3f, 0f, 1f, 1f, 0));
                levelObjDataList.Add( new LevelObjData( 40009, "40009", 0f, -2.26f, 3f, 0f, 1f, 1f, 0));

        List<LevelObjData> collectionObjDataList = new List<LevelObjData>();
        collectionObjDataList.Add( new LevelObjData( 50000, "50000", 0f, 0f, 3f, 0f, 1f, 1f, 1));
       
        // The same data object is refilled on every retry of the step.
        _testLevelData.SetCustomData(levelObjDataList,collectionObjDataList, 0);

        BaseLevelManager<TestGameLevelManager>.Instance.StartTutoTestGame( 
                                                    _testLevelData,
        () =>
        {
            //성공시
            tutoProcessIndex++;
            OnClickNextTuto();
        },
        () => 
        {
            //실패시
            OnClickNextTuto();
        });
    }

	
}
