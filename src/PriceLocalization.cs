/*
 * On each enable, fills the attached Text with Purchaser's price for _index.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceLocalization : MonoBehaviour
{
	[Header("Key")]
	public GOODSINDEX _index;

	private Text _text;

	private void OnEnable() {
		_text = GetComponent<Text>();
		
		_text.text = Purchaser.Instance.PullPrice((int)_index);
	}
}
