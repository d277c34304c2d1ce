/*
 * Shows a vertically scrolling list that keeps only the cells covering the viewport under
 * VisibleCells, and parks cells that scroll out of range under the hidden ReusableCells so they
 * can be reused. The local y of VisibleCells is the scroll offset: at zero, index 0 is at the top,
 * and each CellHeight of offset advances one row. Update reads the first touch to drag the
 * content, turns a release into coasting momentum, or steps toward a ScrollTo target. LateUpdate
 * then calls DidScroll to clamp the offset and rebind cells. The delegate supplies the row count
 * and fills each cell, and it is told when scrolling ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UITableView : MonoBehaviour
{
	/// <summary>
	/// Rows needed to cover the height, rounded up: height 480 with CellHeight 120 gives 4, and
	/// height 500 gives 5.
	/// </summary>
	private int visibleCellCount;
	
	/// <summary>
	/// z and w are width and height; when updateNow is set, Update copies the whole vector to the
	/// clipping camera's viewport region and z, w to the background size.
	/// </summary>
	public Vector4 Dimension = new Vector4(0, 0, 640, 480);
	
	#region public 파라미터
	
	// 셀 하나를 나타낼 프리팹
	public GameObject TableViewCell;
	
	// 테이블 뷰 델리게이트
	public UITableViewDelegate tableViewDelegate;
	
	// 테이블 못하나의 높이.
	public int CellHeight = 120;
	
	// 셀 갯수
	private int numberOfCell;	
	private tk2dCamera clippingCamera;
	
	// 뷰의 카메라
	public Camera viewCamera;
	private tk2dSlicedSprite background;
	private BoxCollider backgroundCollider;
	private GameObject VisibleCells;
	private GameObject ReusableCells;
	
	/// <summary>
	/// While true, the next Update applies Dimension once and then clears the flag.
	/// </summary>
	public bool updateNow = true;
	#endregion
	
	#region private
	/// <summary>
	/// Row index that an animated ScrollTo moves toward; -1 means no target, and a touch or a
	/// reload resets it.
	/// </summary>
	private int scrollTarget = -1;
	private bool dragging;
	private Vector2 prevInputPosition;
	/// <summary>
	/// Touch position sampled at drag start and on each slow frame; on release, momentum is the
	/// distance from here to the last touch position.
	/// </summary>
	private Vector2 momentumPosition;
	
	/// <summary>
	/// Per-frame y translation after release; the sign gives the direction and zero means at rest.
	/// </summary>
	private float scrollMomentum;
	/// <summary>
	/// -1 marks it unset; the first read computes it from width and thumb width, 5 units in from
	/// the right edge, and caches it, so later width changes don't move it.
	/// </summary>
	private float _scrollThumbPositionX = -1;
	private tk2dSlicedSprite scrollThumb;
	#endregion
	
	#region Properites
	private float width
	{
		get { return Dimension.z; }
	}

	private float height   
	{
		get { return Dimension.w; }
	}	
	
	public int VisibleCellCount
	{
		get { return visibleCellCount; }
	}
	
	public bool Dragging
	{
		// Stays true while coasting after release, not only while the finger is down.
		get { return dragging || scrollMomentum != 0; }
	}
	
	private float ScrollThumbPositionX
	{
		get 
		{ 
            if (_scrollThumbPositionX == -1)
            {
                _scrollThumbPositionX = width - scrollThumb.dimensions.x - 5;
            }
            return _scrollThumbPositionX; 
		}
	}
	#endregion
	
	/// <summary>
	/// Search order for the view camera: the assigned one, the nearest transform from this one
	/// upward that has a camera, the tk2d main camera, then Camera.main. A missing camera is only
	/// logged, and later raycasts use viewCamera as it stands.
	/// </summary>
	void FindCameras()
	{		
		if (viewCamera == null)
		{
			Transform thisTransform = transform;
			// 가장 가까운 parent의 카메라 2D체크
			while(thisTransform && thisTransform.camera == null)
				thisTransform = thisTransform.parent;
			if(thisTransform && thisTransform.camera != null)
			{
				viewCamera = thisTransform.camera;
			}			
			
			// 메인카메라 2D체크
			if(viewCamera == null && tk2dCamera.inst)
				viewCamera = tk2dCamera.inst.mainCamera;
			
			// 메인 게임 오브젝트 카메라 체크.
			if(viewCamera == null)
				viewCamera = Camera.main;
		}
		
		if(viewCamera == null)
		{
			Debug.Log("can not find ViewCamera in the tableview");
		}
		
		clippingCamera = GetComponentInChildren<tk2dCamera>();
		
		if(clippingCamera == null)
		{
			Debug.Log("need clipping camera for tableview.");
		}
	}
	
	private void HideScrollbar()
	{
		scrollThumb.color = new Color(0, 0, 0, 0.0f);
	}
	
	private void ShowScrollbar()
	{
		scrollThumb.color = new Color(0, 0, 0, 0.5f);
	}
	
	/// <summary>
	/// Maps the offset onto the thumb's y. With 10 cells, 4 visible and CellHeight 120, the maximum
	/// offset is 720, so offset 360 gives a ratio of 0.5; with height 480 and a 100-tall thumb, y
	/// is 380 × 0.5 = 190.
	/// </summary>
	private void UpdateScrollbar()
	{
		if (numberOfCell > visibleCellCount)
		{
			float viewportYRatio = VisibleCells.transform.localPosition.y / (CellHeight * ((float)numberOfCell - visibleCellCount));
			float scrollThumbPositionY = (height - scrollThumb.dimensions.y) * (1 - viewportYRatio);
			scrollThumb.transform.localPosition = new Vector3(ScrollThumbPositionX, scrollThumbPositionY, -3);
		}
	}

	bool inited = false;
	
	/// <summary>
	/// Must run before anything that touches VisibleCells, ReusableCells or scrollThumb. It expects
	/// a Background child holding ScrollThumb, VisibleCells and ReusableCells.
	/// </summary>
	private void init()
	{		
		FindCameras();
		
		if (TableViewCell == null)
		{
			Debug.Log("Please set tableview cell prefab.");
		}
		
		background = UIHelper.SearchComponent<tk2dSlicedSprite>(this.gameObject, "Background");
		// Only the renderer is hidden; the background's collider is still used to hit-test
		// touches.
		background.GetComponent<MeshRenderer>().enabled = false;
		
		backgroundCollider = background.GetComponent<BoxCollider>();
		
		scrollThumb = UIHelper.SearchComponent<tk2dSlicedSprite>(background.gameObject, "ScrollThumb");
		scrollThumb.transform.localPosition = new Vector3(ScrollThumbPositionX, height - scrollThumb.dimensions.y, -2);
		HideScrollbar();
		
		VisibleCells = UIHelper.SearchChildGameObject(background.gameObject, "VisibleCells");
		ReusableCells = UIHelper.SearchChildGameObject(background.gameObject, "ReusableCells");
		// Parked cells sit under an inactive object, so they are not drawn.
		ReusableCells.gameObject.SetActive(false);
		
	    // Computed only here, so later changes to height or CellHeight don't update it.
	    visibleCellCount = (int)Mathf.Ceil(height / CellHeight);
		inited = true;
	}
	
	private void Start()
	{
		if (!inited) init();
	}
	
	/// <summary>
	/// Reuses the first parked cell if there is one, otherwise instantiates the prefab.
	/// </summary>
	private GameObject CellAtIndex(int index)
	{
		GameObject cell = null;
		if (ReusableCells.transform.childCount > 0)
		{
			cell = ReusableCells.transform.GetChild(0).gameObject;
		}
		else
		{
			cell = (GameObject)Instantiate(TableViewCell);
		    UIHelper.ChangeLayerRecursively(cell.transform, 1);
		}
		
		cell.transform.parent = VisibleCells.transform;
		// With height 480 and CellHeight 120, index 0 sits at 360, index 3 at 0 and index 5 at
		// -240; the container's offset shifts them up.
		float cellPositionY = height - (index + 1) * CellHeight;
		
		cell.transform.localPosition = new Vector3(0, cellPositionY, -1);
		// GetVisibleCells and DidScroll parse this name back into the index, so cell names must
		// stay numeric.
		cell.name = index.ToString();
		
		return cell;
	}
	
	private GameObject BindCell(int index)
	{
		GameObject cell = this.CellAtIndex(index);
		// Without a delegate, a reused cell keeps whatever content it was last bound with.
		if (cell != null && tableViewDelegate != null) tableViewDelegate.BindCell(index, cell);
		return cell;
	}
	
	public GameObject[] GetVisibleCells()
	{
		int boundCellCount = VisibleCells.transform.childCount;
		
		// Returns null rather than an empty array when nothing is bound.
		if (boundCellCount == 0) return null;
		
		List<GameObject> cells = new List<GameObject>(boundCellCount);
		for (int i = 0; i < boundCellCount; ++i)
		{
			cells.Add(VisibleCells.transform.GetChild(i).gameObject);
		}
		// 노드 명으로 정렬
		cells.Sort(delegate (GameObject x, GameObject y) {
			return Int32.Parse(x.name) - Int32.Parse(y.name);
		});
		
		return cells.ToArray();
	}	
	
	/// <summary>
	/// Stops coasting and any animation, then parks every cell before rebinding from the new count.
	/// </summary>
	public void ReloadData(bool scrollToTop = false)
	{
		if (!inited) init();
		
		scrollMomentum = 0;
		scrollTarget = -1;

		UIHelper.MoveChildrenTo(VisibleCells, ReusableCells);
		
		// The count is read from the delegate without a null check, so a delegate must be set
		// before reloading.
		numberOfCell = tableViewDelegate.NumberOfCell();
		// With no rows it returns before binding, before resizing the thumb and before
		// DidScrollEnd.
		if (numberOfCell == 0) return;
		
		Transform t = VisibleCells.transform;
		// The offset goes back to the top when asked, or when every row fits. If the list shrank
		// past the current view it is pinned to the last full page: offset 1200 with 8 rows of 120
		// on a 480 view gives LastVisibleIndex 13 > 7, so the offset becomes (8-4)×120 = 480.
		// Otherwise it is kept.
		if(scrollToTop || !Scrollable)
			VisibleCells.transform.localPosition = Vector3.zero;
		else if (LastVisibleIndex > numberOfCell - 1)
			VisibleCells.transform.localPosition = new Vector3(0, (numberOfCell - visibleCellCount) * CellHeight, 0);
		
		// Binds downward until a cell's position plus offset falls below zero or the rows run out;
		// at offset 0 on a 480 view with 120-high rows, indices 0–4 get bound.
		int index = FirstVisibleIndex;
		while(true)
		{
			GameObject cell = BindCell(index++);
			if((t.localPosition.y + cell.transform.localPosition.y ) < 0)
			{
				break;
			}
			
			if(index >= numberOfCell)
				break;
		}
		
		// Thumb height is the visible share of the height, at least 34: 40 rows of which 4 are
		// visible give 48, and 100 rows give 19.2, which is raised to 34.
		float thumbSizeY = (height * visibleCellCount) / (float)numberOfCell;
		if (thumbSizeY < 34) thumbSizeY = 34;
		scrollThumb.dimensions = new Vector2(17, thumbSizeY);
		
		if (tableViewDelegate != null) tableViewDelegate.DidScrollEnd();
	}
	
	public void ScrollToTop(bool animated=true)
	{
		ScrollTo(0, animated);
	}
	
	public void ScrollToBottom(bool animated=true)
	{
		ScrollTo(numberOfCell - 1, animated);
	}
	
	public bool Scrollable
	{
		get { return numberOfCell > visibleCellCount; }
	}
	
	/// <summary>
	/// The index is clamped to 0 through numberOfCell - visibleCellCount, the last first row that
	/// still fills the view. A jump sets the offset and rebinds at once; an animated scroll only
	/// stores the target for Update.
	/// </summary>
	public void ScrollTo(int index, bool animated=true)
	{
		if (!Scrollable) return;

		if (index < 0) index = 0;
		else if (index > numberOfCell - visibleCellCount) index = numberOfCell - visibleCellCount;
		
		if (!animated) 
		{
			scrollTarget = -1;
			VisibleCells.transform.localPosition = new Vector3(0, CellHeight * index, 0);
			
			this.DidScroll();
		}
		else
		{
			scrollTarget = index;
		}
	}
	
	private void DidEndDragging(bool willDecelerate)
	{
		dragging = false;
		if(!willDecelerate)
		{
			DidEndDecelerating();
		}
	}
	
	/// <summary>
	/// Hides the thumb that WillBeginDragging showed, and tells the delegate that scrolling ended.
	/// </summary>
	void DidEndDecelerating()
	{
		HideScrollbar();
		if (tableViewDelegate != null) tableViewDelegate.DidScrollEnd();
	}
	
	void WillBeginDragging()
	{
		dragging = true;
		momentumPosition = prevInputPosition;
		ShowScrollbar();
	}
	
	public int FirstVisibleIndex
	{
		// Offset 250 with CellHeight 120 gives 2; a negative offset such as -10 gives -1, which
		// DidScroll treats as overrun.
		get { return (int)Mathf.Floor(VisibleCells.transform.localPosition.y / CellHeight); }
	}
	
	public int LastVisibleIndex
	{
		// Offset 250 on a 480 view gives ceil(6.08) - 1 = 6, and offset 240 gives 5.
		get { return (int)(Mathf.Ceil((VisibleCells.transform.localPosition.y + height) / CellHeight) - 1); }
	}
	
	/// <summary>
	/// On overrun it pins the offset and caps momentum at magnitude 1, so the next decay step
	/// zeroes it. It then returns without rebinding for that frame.
	/// </summary>
	private void DidScroll()
	{
		int firstVisibleIndex = this.FirstVisibleIndex;
		int lastVisibleindex = this.LastVisibleIndex;
		
		// 스크롤 Overrun
		if (firstVisibleIndex < 0)
		{
			VisibleCells.transform.localPosition= Vector3.zero;
			if (this.scrollMomentum < -1) this.scrollMomentum = -1;
			return;
		}
		else if (lastVisibleindex > numberOfCell - 1)
		{
			VisibleCells.transform.localPosition = new Vector3(0, (numberOfCell - visibleCellCount) * CellHeight, 0);
			if (this.scrollMomentum > 1) this.scrollMomentum = 1;
			return;
		}
		
		for (int i = 0; i < VisibleCells.transform.childCount; i++)
		{
			Transform childTransform = VisibleCells.transform.GetChild(i);
			int index = Int32.Parse(childTransform.name);
			if (index < firstVisibleIndex || index > lastVisibleindex)
			{
				childTransform.parent = ReusableCells.transform;
				childTransform.localPosition = Vector3.one;
				// Reparenting removes the child from VisibleCells and shifts the later children
				// down, so the same slot is checked again.
				i--;
			}
		}
		
		for (int index = firstVisibleIndex; index <= lastVisibleindex; index++)
		{
			// Each index in range that has no cell gets one from the pool or a new instance.
			Transform t = UIHelper.SearchChildTransform(VisibleCells.transform, index.ToString());
			
			// 없으면 lazy하게 할당.
			if (t == null)
			{
				BindCell(index);
			}
		}
		UpdateScrollbar();
	}
	
	/// <summary>
	/// Runs after Update has moved the content, so clamping and rebinding see this frame's
	/// movement.
	/// </summary>
	private void LateUpdate()
	{
		if (dragging || scrollMomentum != 0 || scrollTarget >= 0) this.DidScroll();
	}
	
	Vector2 currentInputPosition
	{
		get { return Input.GetTouch(0).position; }
	}
	
	/// <summary>
	/// Scales screen-pixel deltas by 960 over the screen height, e.g. 0.5 on a 1920-high screen; it
	/// is computed once, when the component is created.
	/// </summary>
	float resolutionFacetor = 960f / Screen.height;

	/// <summary>
	/// Reading this also moves prevInputPosition to the current touch, so each read consumes the
	/// movement; read it once per frame.
	/// </summary>
	Vector2 verticalDeltaPosition
	{
		get 
		{
			float dy = 0f;

			Vector2 position = currentInputPosition;
			dy = position.y - prevInputPosition.y;
			
			dy *= resolutionFacetor;
			
			Vector2 delta = new Vector2(0f, dy);
			prevInputPosition = position;
			return delta;
		}
	}
	
	bool pressed
	{
		get 
		{
			if (Input.touchCount > 0)
			{
				TouchPhase phase = Input.GetTouch(0).phase;
				return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
			}
			return false;
		}
	}
	
	/// <summary>
	/// A raycast from the view camera against the background collider, so touches outside the table
	/// don't scroll it.
	/// </summary>
	bool pressedInBound
	{
		get 
		{
			if (!pressed) return false;
			
			Ray ray = viewCamera.ScreenPointToRay(currentInputPosition);
			
			RaycastHit hit;
			return backgroundCollider.Raycast(ray, out hit, 100000000.0f);
		}
	}

	private void Update()
	{
		if(updateNow)
		{
			updateNow = false;
			clippingCamera.viewportRegion = Dimension;
			background.dimensions = new Vector2(Dimension.z, Dimension.w);
		}
		
		// Dimension is applied even when every row fits, but touch handling is not.
		if (!Scrollable) return;
		
		if (pressedInBound) 
		{
			// A touch stops coasting and any ScrollTo animation.
			scrollMomentum = 0f;
			scrollTarget = -1;
			// A new touch is measured from where it begins, not from where the last one ended.
			if (Input.GetTouch(0).phase == TouchPhase.Began) prevInputPosition = currentInputPosition;

			Vector2 verticalDelta = verticalDeltaPosition;
			if (Mathf.Abs(verticalDelta.y) > 0.1f) 
			{
				if (!dragging) 
				{
					// The first move only starts the drag; the content moves from the next frame
					// on.
					WillBeginDragging();
					// The first move starts the drag without moving the content.
					return;
				}
				
				VisibleCells.transform.Translate(verticalDelta);
				// Frames moving less than 20 refresh the sample, so a faster frame keeps an older
				// sample and the release distance is measured from before it.
				if (Mathf.Abs(verticalDelta.y) < 20) momentumPosition = prevInputPosition;

			}			
		}
		else if (dragging) 
		{
			// Release speed: with a factor of 1, a distance of 100 gives 25; 20 gives 5, which
			// drops to 0 so there is no coasting; 400 gives 100, which is capped at 70. A negative
			// distance makes the momentum negative.
			float dy = prevInputPosition.y - momentumPosition.y;
			dy *= resolutionFacetor;
			
			Vector2 verticalDelta = new Vector2(0, dy);
			scrollMomentum = Mathf.Abs(verticalDelta.y);
			scrollMomentum /= 4f;
			
 			if (scrollMomentum < 7f) scrollMomentum = 0;
			else if (scrollMomentum > 70) scrollMomentum = 70;
			if (verticalDelta.y < 0) scrollMomentum = -scrollMomentum;
			DidEndDragging(scrollMomentum != 0);
		}
		else if (scrollMomentum != 0) 
		{
			Vector2 momentum = new Vector2(0, scrollMomentum);
			VisibleCells.transform.Translate(momentum);
			// Each frame removes a deltaTime fraction of the momentum, e.g. 25 at 60 fps drops to
			// about 24.58; once below magnitude 1 it becomes zero.
			if (scrollMomentum > 0) 
				scrollMomentum -= Time.deltaTime * scrollMomentum;
			else 
				scrollMomentum += Time.deltaTime * -scrollMomentum;
			
			if (Mathf.Abs(scrollMomentum) < 1) scrollMomentum = 0;

			if (scrollMomentum == 0) 
			{
				// LateUpdate no longer runs DidScroll, so this last move is pinned and bound here.
				DidScroll();
				DidEndDecelerating();
			}
		}
		else if (scrollTarget >= 0) 
		{
			// Moves at least 70 units per frame toward the target row: from row 2 toward row 5, d
			// is 3, which is raised to 70. When the floored row matches the target, the offset
			// snaps to exactly target × CellHeight.
			int index = (int)Mathf.Floor(VisibleCells.transform.localPosition.y / CellHeight);
			if (index != scrollTarget) 
			{
				float d = scrollTarget - index;
				if (Mathf.Abs(d) < 70) d = d > 0 ? 70 : -70;
				Vector2 delta = new Vector2(0, d);
				VisibleCells.transform.Translate(delta);
			}
			else 
			{
				scrollTarget = -1;
				VisibleCells.transform.localPosition = new Vector3(0, index * CellHeight);
				DidEndDecelerating();
			}
		}
	}
}
