using UnityEngine;
using UnityEngine.UI;

// The x2 speed and manual-play buttons of the in-game UI. Their sprites show whether they can be
// used, in the premium or the normal style.
public class SpeedUpBtn : MonoBehaviour
{
	[SerializeField] private Image _speedUpImage;
	[SerializeField] private Image _manualImage;

	private bool _isPremium;
	private bool _isEnable;
	private bool _isSpeedUp;

	public bool IsSpeedUp { get { return _isSpeedUp; } }

	public void SetPremiumUser(bool isPremium)
	{
		_isPremium = isPremium;
	}

	// A new run starts at normal speed with both buttons off until the level is ready.
	public void Show()
	{
		_isSpeedUp = false;
		DisableBtn();
		DisableManualBtn();
		gameObject.SetActive(true);
	}

	public void EnableSpeedup()
	{
		_isEnable = true;
		_speedUpImage.sprite = _isPremium ? SpriteResources.Instance.GetPremiumEnable() : SpriteResources.Instance.GetNonPremiumEnable();
		_manualImage.sprite = _isPremium ? SpriteResources.Instance.GetPremiumManualEnable() : SpriteResources.Instance.GetNonPremiumManualEnable();
	}

	public void DisableBtn()
	{
		_isEnable = false;
		_speedUpImage.sprite = _isPremium ? SpriteResources.Instance.GetPremiumDisable() : SpriteResources.Instance.GetNonPremiumDisable();
	}

	public void DisableManualBtn()
	{
		_manualImage.sprite = _isPremium ? SpriteResources.Instance.GetPremiumManualDisable() : SpriteResources.Instance.GetNonPremiumManualDisable();
	}

	public void Speedup()
	{
		if (!_isEnable || _isSpeedUp)
			return;

		BGMCtrl.Instance.SetButtonSound();
		if (UserDataCtrl.Instance.getMemberType() == (int)eMemberType.GUEST && !UserDataCtrl.Instance.ChkHeart(GameManager.Instance._speedUpPrice))
		{
			MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("WORLDMAP_006"));
			return;
		}
		_isSpeedUp = true;
		DisableBtn();
		// The same purchase as the story stage's speed-up (LevelInfoUI.OnSpeedup).
		ServerRequest._instance.requestPurchaseWealth((int)eWealthType.VITA, 0, "0", (obj) =>
		{
			if (UserDataCtrl.Instance.getMemberType() == (int)eMemberType.GUEST)
				UserDataCtrl.Instance.PaymentHeart(GameManager.Instance._speedUpPrice);
			GameManager.Instance.SetTimeScaleDouble();
		});
	}
}
