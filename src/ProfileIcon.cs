using UnityEngine;
using UnityEngine.UI;
using System;

// A player's picture and nickname. The picture is downloaded once and then read from FileIO's
// cache; without a URL the default picture is shown.
public class ProfileIcon : MonoBehaviour
{
	[SerializeField] private Image _image;
	[SerializeField] private Text _nickname;

	public void Init()
	{
		_image.sprite = SpriteResources.Instance.GetDefaultUserImage();
		_nickname.text = string.Empty;
	}

	public void SetMyProfileIcon(Action complete)
	{
		SetOtherProfileIcon(UserDataCtrl.Instance.GetNickname(), UserDataCtrl.Instance.getProfileURL(), complete);
	}

	// The cache file is the URL's last segment up to its first dot, plus ".png".
	public void SetOtherProfileIcon(string nickname, string imgURL, Action complete)
	{
		Init();
		_nickname.text = nickname;

		if (string.IsNullOrEmpty(imgURL))
		{
			if (complete != null)
				complete();
			return;
		}

		string[] path = imgURL.Split('/');
		string fileName = path[path.Length - 1].Split('.')[0] + ".png";

		FileIO.Instance.readUserImageByURL(imgURL, fileName, false, false, (texture) => {
			Texture2D tex = (Texture2D)texture;
			_image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			if (complete != null)
				complete();
		});
	}
}
