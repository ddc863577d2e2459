using UnityEngine;
using UnityEngine.UI;
using System;

// One of the three map slots of a profile or of the recommendation box: the map's title and a
// preview of the level, built on the layer given by the box (20, 21, 22) so that each slot's
// camera shows only its own map. complete runs once the preview is built.
public class UserMapFrame : MonoBehaviour
{
	[SerializeField] private Text _title;
	[SerializeField] private GameObject _previewParent;
	[SerializeField] private Image _bgImage;

	public void SetData(ProfileMap data, int index, Action complete)
	{
		if (data == null)
			Set(null, null, index, complete);
		else
			Set(data.TITLE, data.MAP_URL, index, complete);
	}

	public void SetRecommendData(UserMapListData data, int index, Action complete)
	{
		if (data == null)
			Set(null, null, index, complete);
		else
			Set(data.TITLE, data.MAP_URL, index, complete);
	}

	// The map file is cached as the URL's last segment up to its first dot, plus ".bytes".
	private void Set(string title, string mapURL, int layer, Action complete)
	{
		for (int i = 0; i < _previewParent.transform.childCount; ++i)
		{
			_previewParent.transform.GetChild(i).gameObject.SetActive(false);
		}
		_title.text = title == null ? string.Empty : title;

		if (mapURL == null)
		{
			if (complete != null)
				complete();
			return;
		}

		string[] path = mapURL.Split('/');
		string fileName = path[path.Length - 1].Split('.')[0] + ".bytes";

		FileIO.Instance.readCustomLevelDataByURL(mapURL, fileName, (mapData) => {
			if (mapData != null)
			{
				LevelCreater.Instance.CreatePreviewLevel(_previewParent, ((UserCustomLevelData)mapData)._levelData, layer, ref _bgImage);
			}
			if (complete != null)
				complete();
		});
	}
}
