/*
 * Moves a translucent placement preview with the pointer and tints it red with a mark while it
 * overlaps anything. It also draws a vertical guide line from its bottom down to whatever lies
 * below. Set loads a sprite and collider path and arms the preview, while Init hides and disables
 * it. Update moves it only after IsStartControll is set true and while stageEnd is false.
 * IngameController reads IsOverlap and SpriteName to decide whether and what to spawn at its
 * position.
 */
using UnityEngine;
using System.Collections;

public class DummyBehaviour : MonoBehaviour {
	public static DummyBehaviour Instance;
	public SpriteRenderer dummySpriteRenderer;
	/// <summary>
	/// Returns null when no sprite is assigned; callers parse a non-null name as an integer.
	/// </summary>
	public string SpriteName { get{ if(dummySpriteRenderer.sprite==null){ return null; }else{ return dummySpriteRenderer.sprite.name; }}}
	public GameObject disableMark;
	public bool stageEnd;
	public bool IsStartControll { get; set; }
	public Vector2 screenSize;
	public Vector3 BGSize;
	public bool IsOverlap { get; private set; }
	public PolygonCollider2D collider;
	public LineRenderer line1;
	public bool goLineDraw;
	private float _offsetLeft;
	private float _offsetRight;
	private bool isSpriteChage;
	private float offset;

	void Awake() {
		Instance = this;
	}
	// Use this for initialization
	void Start () {
		stageEnd = true;
		float screenRatio = Camera.main.aspect;
		float orthographicSize = Camera.main.orthographicSize;
		// The orthographic size is half the view height, so multiplying by aspect gives half the
		// width: size 5 at aspect 0.5625 gives (2.8125, 5).
		screenSize = new Vector2(orthographicSize * screenRatio, orthographicSize);
		// Starting with stageEnd true keeps Update from moving the preview until Set clears it.
		BGSize = GameManager.Instance.GetBG().bounds.size * 0.9f;
	}

	void OnEnable() {
		// The loop is started by name so that this name-based stop can end it before a new one
		// starts.
		StopCoroutine("DrawLineDelay1");
		StartCoroutine("DrawLineDelay1");
	}

	// Update is called once per frame
	void Update () {
		if(IsStartControll == false) {
			return;
		}
		if(stageEnd == false) {
			goLineDraw = IsStartControll;
			// This maps viewport x from 0..1 to (v - 0.5) * width: width 10 and v 0.75 give 2.5,
			// and the clamp holds the pointer inside the area.
			float x = Camera.main.ScreenToViewportPoint(Input.mousePosition).x * BGSize.x - BGSize.x + BGSize.x / 2;
			x = Mathf.Clamp(x, -BGSize.x/2, BGSize.x/2);

			float y = Camera.main.ScreenToViewportPoint(Input.mousePosition).y * BGSize.y - BGSize.y + BGSize.y / 2;
			// This runs once after each Set. If the first y is below line + 0.5, it stores an
			// offset that lifts y to line + 0.65. With the line at 0 and y = -1, the offset is
			// 1.65 and the preview starts at 0.65, then keeps that offset as the pointer moves.
			if(isSpriteChage) {
				if(y < GameManager.Instance.GetLinePos()+0.5f) {
					offset = GameManager.Instance.GetLinePos() + 0.65f - y;
				} else {
					offset = 0;
				}
				isSpriteChage = false;
			}
			// The floor is 0.65 above the line and the ceiling is the full BGSize.y.
			y = Mathf.Clamp(y+offset, GameManager.Instance.GetLinePos()+0.65f, BGSize.y);
			transform.position = new Vector3(x, y, transform.position.z);
		} else {
			// After the stage ends, the guide line stops and the SpriteRenderer on this same
			// GameObject is cleared.
			goLineDraw = false;
			if(GetComponent<SpriteRenderer>().sprite != null) {
				GetComponent<SpriteRenderer>().sprite = null;
			}
		}
	}

	/// <summary>
	/// Tests the collider's bounding box rather than its polygon, and only updates the tint and
	/// mark, not IsOverlap. A count above one is treated as overlap.
	/// </summary>
	public bool CheckOverlap() {
		Collider2D[] cols = Physics2D.OverlapAreaAll(collider.bounds.min, collider.bounds.max);
		if(cols.Length>1) {
			dummySpriteRenderer.color = new Color(1f, (100f/255f), (100f/255f), 128f/255f);
			disableMark.SetActive(true);
			return true;
		} else {
			dummySpriteRenderer.color = new Color(255f/255f, 255f/255f, 255f/255f, 128f/255f);
			disableMark.SetActive(false);
			return false;
		}
	}
	/// <summary>
	/// Runs on every physics step while another trigger touches, and Spawn refuses to place while
	/// IsOverlap is true.
	/// </summary>
	void OnTriggerStay2D(Collider2D c){
		dummySpriteRenderer.color = new Color(1f, (100f/255f), (100f/255f), 128f/255f);
		disableMark.SetActive(true);
		IsOverlap = true;
	}
	public void OnTriggerExit2D(Collider2D col){
		dummySpriteRenderer.color = new Color(255f/255f, 255f/255f, 255f/255f, 128f/255f);
		disableMark.SetActive(false);
		IsOverlap = false;
	}
	/// <summary>
	/// Clears the overlap state without a physics exit event; ExplosionBehaviour calls it after
	/// hiding itself.
	/// </summary>
	public void ManualTriggerExit2D() {
		print ("ManualTriggerExit2D");
		dummySpriteRenderer.color = new Color(255f/255f, 255f/255f, 255f/255f, 128f/255f);
		disableMark.SetActive(false);
		IsOverlap = false;
	}

	/// <summary>
	/// The ray starts 0.01 below the collider's bottom edge, and the line is refreshed every 0.01 s
	/// while goLineDraw holds. When drawing is off, it waits 0.1 s and starts a new copy of itself,
	/// so polling never ends while the object is active.
	/// </summary>
	IEnumerator DrawLineDelay1() {
		while(goLineDraw) {
			Vector2 origin = transform.position;
			origin = new Vector2(origin.x, origin.y - collider.bounds.extents.y - 0.01f);
			Ray2D ray = new Ray2D(origin, Vector2.down);
			RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
			if(hit.collider != null) {
				DrawLine1(hit.point);
			}
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(DrawLineDelay1());
	}
	/// <summary>
	/// Only the hit's y is used, so the line is always vertical under the preview.
	/// </summary>
	public void DrawLine1(Vector2 point) {
		line1.SetPosition(0, new Vector3(transform.localPosition.x, transform.localPosition.y - collider.bounds.extents.y));
		line1.SetPosition(1, new Vector3(transform.localPosition.x, point.y));
	}

	/// <summary>
	/// Disabling the component stops Update, and hiding the GameObject also ends its coroutines.
	/// </summary>
	public void Init() {
		transform.localPosition = new Vector2(0, 1.5f);
		enabled = false;
		line1.enabled = false;
		dummySpriteRenderer.sprite = null;
		disableMark.SetActive(false);
		OnOffCollider(false);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// IsStartControll is reset, so the preview waits for the next touch before following. The
	/// collider path is applied even when a null sprite sends this to Init.
	/// </summary>
	public void Set(Sprite sprite, Vector2[] currColPoints) {
		gameObject.SetActive(true);
		enabled = true;
		stageEnd = false;
		IsStartControll = false;
		IsOverlap = false;
		collider.SetPath(0, currColPoints);
		disableMark.SetActive(false);
		if(sprite == null) {
			Init();
		} else {
			OnOffCollider(true);
			transform.localPosition = new Vector2(0, 1.5f);
			transform.localScale = new Vector3(1, 1, 1);

			// Four specific sprite names are swapped for entries 0 to 3 of the vehicle sprites,
			// and any other sprite is used as is. SpriteName then reports the swapped sprite's
			// name.
			if(sprite.name == "503101")
				sprite = SpriteResources.Instance._vehicleSprite[0];
			else if(sprite.name == "503111")
				sprite = SpriteResources.Instance._vehicleSprite[1];
			else if(sprite.name == "503121")
				sprite = SpriteResources.Instance._vehicleSprite[2];
			else if(sprite.name == "503131")
				sprite = SpriteResources.Instance._vehicleSprite[3];
			
			dummySpriteRenderer.sprite = sprite;
			line1.enabled = true;
			// Makes the next Update compute the start offset.
			isSpriteChage = true;
		}
	}

	public void OnOffCollider(bool isOn) {
		collider.enabled = isOn;
	}
}
