/*
 * Main menu controller that makes the back button ask before quitting, and gives a one-time gift
 * after ten taps on empty screen space while the gift is unclaimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuCtrl : SceneCtrl<MainMenuCtrl>
{
    int _touchCount = 0;

    protected override void OnEnable()
    {
        base.OnEnable();

        DefaultMainMenuBackBtn();
    }

    /// <summary>
    /// Lets another screen replace the back action; DefaultMainMenuBackBtn restores the quit
    /// prompt.
    /// </summary>
    public void SetMainMenuBackBtn(System.Action onBack)
    {
        SetBackEventByCurrScene(onBack);
    }

    public void DefaultMainMenuBackBtn()
    {
        SetBackEventByCurrScene(OnBack);
    }

    void OnBack()
    {
        MessageBoxCtrl.ShowMessage( LocalizeTableManager.Instance.GetLocalize("LOBBY_MENU_009"), false,
            () =>
        {
            Application.Quit();
        }, null);
    }

    void Update()
    {
        if (LocalDataManager.Instance.IsGetPreApplyCharacter == 0)
        {
            // Taps over UI elements are not counted. Setting the flag to 1 on the tenth tap stops
            // all later counting.
            if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                _touchCount++;

                if(_touchCount >= 10)
                {
                    LocalDataManager.Instance.IsGetPreApplyCharacter = 1;
                    LocalDataManager.Instance.SaveLocalData();

                    GiftBoxCtrl.ShowPreapplyCaracter();
                }
            }
        }
    }
}
