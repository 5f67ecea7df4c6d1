/*
 * Moves an orthographic camera over a bounded 2D area. It responds to one-pointer drags with glide
 * after release, two-finger pinch, the mouse wheel and the arrow, Z and X keys. It also re-clamps
 * the camera when the screen size or orientation changes. checkTouch runs a small state machine
 * held in touchType, and every movement path ends in setPosition, which clamps the camera centre
 * so the whole visible rectangle stays inside minPosition..maxPosition. Zoom goes through addZoom,
 * which recomputes viewportHalfDimension before re-clamping, because the allowed centre range
 * depends on how much of the world is visible.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class CameraControlOrtho : MonoBehaviour
{
	#region Public Variables

	[Header("World Dimensions")]
	public Vector2 minPosition = new Vector2(-8.37f, -5.23f);
	public Vector2 maxPosition = new Vector2(8.37f, 5.23f);

	[Header("Pan")]
	public float keyboardPanStep = 5f;
	[Tooltip("Zero means no inertia")]
	public float inertiaPanFactor = 0.5f;
	[Tooltip("Inertia duration in seconds (can be decimal)")]
	public float inertiaDuration = 0.5f;

	[Header("Zoom Limits")]
	public float orthoSizeMin = 1f;
	public float orthoSizeMax = 4f;
	/// <summary>
	/// Size change per pixel of pinch-distance change: fingers spreading by 40 px give 40 * 0.01 =
	/// 0.4 less size, i.e. zoom in.
	/// </summary>
	public float orthoSizeStep = 0.01f;
	/// <summary>
	/// Size change per wheel notch, and per frame while Z or X is held.
	/// </summary>
	public float orthoSizeMouseStep = 0.5f;

	[Header("Screen Changes")]
	public bool checkOrientation = true;
	public bool checkResolution = true;

	#endregion

	#region Private Variables

	Camera mainCamera;

	/// <summary>
	/// STATIONARY means pressed but not yet moved 5 screen pixels, PAN means a one-pointer drag,
	/// and ZOOM means two or more touches.
	/// </summary>
	enum TouchEnum
    {
        NONE,
        STATIONARY,
        PAN,
        ZOOM
    }
	TouchEnum touchType;

	bool isUnderInertia;
	Vector3 lastWorldPosition, lastScreenPosition;
	/// <summary>
	/// Last per-frame pan step in world units; after release it becomes the starting inertia step.
	/// </summary>
	Vector3 lastWorldDelta = Vector3.zero;
	float inertiaTime;

	/// <summary>
	/// Half the visible width and height in world units, read by setPosition; stale after any zoom
	/// or screen change until SetViewportDimension runs again.
	/// </summary>
	Vector2 viewportHalfDimension;

	Vector2[] lastZoomPositions;

	int panHoldingIndex;

	float screenCheckInterval = 0.5f;
	float screenLastCheck;
	DeviceOrientation screenOrientation;
	Vector2 screenResolution;

	#endregion

	#region Monobehaviour Functions

	/// <summary>
	/// Stores the current resolution and orientation so that screenCheck reacts only to later
	/// changes; needs a Camera on the same GameObject.
	/// </summary>
	void Start()
	{
		mainCamera = GetComponent<Camera>();

		screenOrientation = Input.deviceOrientation;
		screenResolution = new Vector2 (Screen.width, Screen.height);

		SetViewportDimension ();
	}

	void Update()
	{
        // Touch handling runs before inertia, so a new press, which clears isUnderInertia, stops
        // the glide in the same frame.
        checkTouch();
        updatePanInertia();
		checkMouseZoomControls();
		checkKeyboardControls ();
		screenCheck ();
    }

	#endregion

	#region Own Functions

	void SetViewportDimension()
	{
		// Corners are projected at depth -transform.position.z, the plane z = 0 for a camera
		// sitting at negative z.
		Vector3 bottomLeft = mainCamera.ViewportToWorldPoint(new Vector3(0f, 0f, -transform.position.z));
		Vector3 bottomRight = mainCamera.ViewportToWorldPoint(new Vector3(1, 0f, -transform.position.z));
		Vector3 topRight = mainCamera.ViewportToWorldPoint(new Vector3(1, 1, - transform.position.z));
		float width = (bottomRight - bottomLeft).magnitude;
		float height = (topRight - bottomRight).magnitude;

		viewportHalfDimension = new Vector2 (width / 2f, height / 2f);
	}

    void checkTouch()
    {
        if (Input.GetMouseButton(0))
        {
			// A press that starts over a UI element is ignored for as long as it lasts, because
			// touchType stays NONE; a drag that has already begun is not stopped by passing over
			// UI.
			if (touchType == TouchEnum.NONE && getGUITouch() != null)
				return;
			
            switch (touchType)
            {
                case TouchEnum.NONE:
                    isUnderInertia = false;
                    if (Input.touchCount >= 2)
                    {
                        startZoom();
                    }
                    else
                    {
                        startTouch();
                    }
                    break;
                case TouchEnum.STATIONARY:
					if (Input.touchCount >= 2)
					{
						startZoom();
					}
					else if (hasMoved(false))
                    {
                        touchType = TouchEnum.PAN;
                        updatePan();
                    }
                    break;
                case TouchEnum.PAN:
                    if (Input.touchCount >= 2)
                    {
                        // Switching to a pinch drops the pan without inertia.
                        endPan(false);
                        startZoom();
                    }
                    else
                    {
                        if (hasMoved(true))
                        {
                            updatePan();
                        }
                        else if (panHoldingIndex++ > 10)
                        {
                            lastWorldDelta = Vector3.zero;
                        }
                    }
                    break;
                case TouchEnum.ZOOM:
                    if (Input.touchCount < 2)
                    {
                        // Lifting a finger re-anchors on the current pointer so the following pan
                        // does not jump.
                        startTouch();
                    }
                    else
                    {
                        updateZoom();
                    }
                    break;
            }
        }
        else {
            switch (touchType)
            {
                case TouchEnum.STATIONARY: break;
                // Only a pan release can start inertia; releasing a tap or a pinch just resets the
                // state.
                case TouchEnum.PAN: endPan(true); break;
            }
            touchType = TouchEnum.NONE;
        }
    }

    void startTouch()
    {
        touchType = TouchEnum.STATIONARY;
        lastWorldPosition = getMousePointerOnWorld();
        lastScreenPosition = Input.mousePosition;
        lastWorldDelta = Vector3.zero;
    }

    void startZoom()
    {
        touchType = TouchEnum.ZOOM;
		lastZoomPositions = new Vector2[] {
			Input.GetTouch(0).position,
			Input.GetTouch(1).position
		};
    }

    void updateZoom()
    {
		Vector2[] newPositions = new Vector2[] {
			Input.GetTouch(0).position,
			Input.GetTouch(1).position
		};

		float newDistance = Vector2.Distance(newPositions[0], newPositions[1]);
		float oldDistance = Vector2.Distance(lastZoomPositions[0], lastZoomPositions[1]);
		float offset = newDistance - oldDistance;
		
		// Changes under 1 pixel return before lastZoomPositions is updated, so a slow pinch
		// accumulates until it passes the threshold.
		if (System.Math.Abs(offset) < 1)
			return;
		
		addTouchZoom(- (offset * orthoSizeStep), newPositions[0], newPositions[1]);
		
		lastZoomPositions = newPositions;
	}

    void updatePan()
    {
		Vector3 currentPosition = getMousePointerOnWorld();
		// Old minus new pointer world position, so the world follows the finger: dragging right
		// moves the camera left.
		lastWorldDelta = lastWorldPosition - currentPosition;
		addPosition(lastWorldDelta);
		
		// Read again after moving, so the anchor is whatever lies under the pointer now, including
		// when clamping stopped the camera short.
		lastWorldPosition = getMousePointerOnWorld();
        lastScreenPosition = Input.mousePosition;

		panHoldingIndex = 0;
    }

    void endPan(bool withInertia)
    {
        isUnderInertia = withInertia && !lastWorldDelta.Equals(Vector3.zero);

		if (!isUnderInertia)
    		return;
    	inertiaTime = 0f;
    	// With the defaults, a last step of 0.2 units becomes 0.1 for the first inertia frame.
    	lastWorldDelta *= inertiaPanFactor;
    }

    void updatePanInertia()
    {
    	if (!isUnderInertia)
    		return;
    	
    	// Linear fade: with inertiaDuration 0.5 and a 0.1 step, the frame step at 0.25 s is 0.05;
    	// once lerpTime reaches 1, a zero step is applied and inertia ends.
    	float lerpTime = inertiaTime / inertiaDuration;
    	addPosition(Vector3.Lerp(lastWorldDelta, Vector3.zero, lerpTime));

    	if (lerpTime >= 1f) {
    		isUnderInertia = false;
        }
    	else {
			inertiaTime += Time.smoothDeltaTime;
        }
    }

	void checkMouseZoomControls()
	{
		float wheelState = Input.GetAxis("Mouse ScrollWheel");
		if (wheelState == 0f)
			return;
		
		// Scrolling down (negative) enlarges the size, which zooms out.
		if (wheelState < 0f)
			addMouseZoom(orthoSizeMouseStep);
		else
			addMouseZoom(-orthoSizeMouseStep);
	}

	void addTouchZoom(float zoom, Vector3 onePosition, Vector3 twoPosition)
	{
		// The world point under the pinch midpoint is measured before and after the zoom, and the
		// camera is shifted by the difference, so that point stays under the fingers unless
		// clamping intervenes.
		Vector3 oldWorld = getCenterTouchOnWorld (onePosition, twoPosition);

		addZoom (zoom);

		Vector3 currentPosition = getCenterTouchOnWorld (onePosition, twoPosition);

		addPosition (oldWorld - currentPosition);
	}

	Vector3 getCenterTouchOnWorld(Vector3 posOne, Vector3 posTwo)
	{
		Vector3 posMiddle = Vector3.Lerp(posOne, posTwo, 0.5f);

		return mainCamera.ScreenToWorldPoint(new Vector3(posMiddle.x, posMiddle.y, - transform.position.z));
	}

	void addMouseZoom(float zoom)
	{
		Vector3 oldWorld = getMousePointerOnWorld ();

		addZoom(zoom);
		
		Vector3 currentPosition = getMousePointerOnWorld ();

		addPosition (oldWorld - currentPosition);
	}

	Vector3 getMousePointerOnWorld()
	{
		return mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, - transform.position.z));
	}

	void addZoom(float zoom)
	{
		float oldZoom = mainCamera.orthographicSize;
		// Rounded to two decimals: 2.004 + 0.5 gives 2.5.
		float newZoom = (float) System.Math.Round (oldZoom + zoom, 2);
		// setZoom may already have assigned the new size before rejecting it on width, so the old
		// size is restored.
		if (!setZoom(newZoom)) {
			mainCamera.orthographicSize = oldZoom;
			return;
		}

		// revalidate position
		SetViewportDimension ();
		// Re-clamps with the new half dimensions, since zooming out can push the view edges past
		// the bounds.
		setPosition(transform.position.x, transform.position.y);
	}

	bool setZoom(float newZoom)
	{
		if (newZoom > orthoSizeMax || newZoom < orthoSizeMin)
		{
			return false;
		}
		mainCamera.orthographicSize = newZoom;

		Vector3 bottomLeft = mainCamera.ViewportToWorldPoint (new Vector3 (0f, 0f, - transform.position.z));
		Vector3 bottomRight = mainCamera.ViewportToWorldPoint (new Vector3 (1f, 0f, - transform.position.z));

		// Rejects a size whose half width exceeds maxPosition.x; with the default 8.37, any view
		// wider than 16.74 units is refused. Only the x bound is tested here.
		float currentWidth = (bottomRight - bottomLeft).magnitude;

		// x is width
		if (currentWidth / 2f > maxPosition.x)
        {
			return false;
		}

		return true;
	}

	void addPosition(Vector3 position)
	{
		float newX = transform.position.x + position.x;
		float newY = transform.position.y + position.y;

		setPosition(newX, newY);
	}

	void setPosition(float x, float y)
	{
		// With minPosition.x -8.37, maxPosition.x 8.37 and a half width of 3, x is clamped to
		// -5.37..5.37.
		x = Mathf.Clamp (x,
			minPosition.x + viewportHalfDimension.x,
			maxPosition.x - viewportHalfDimension.x);
		y = Mathf.Clamp (y,
			minPosition.y + viewportHalfDimension.y,
			maxPosition.y - viewportHalfDimension.y);
		transform.position = new Vector3(x, y, transform.position.z);
	}

	bool hasMoved(bool inMovingMode)
	{
		float minDistance = inMovingMode ? 0.4f : 5;

		return Vector3.Distance (Input.mousePosition, lastScreenPosition) > minDistance;
	}

	Transform getGUITouch()
	{
		EventSystem eventSystem = EventSystem.current;
		if (eventSystem == null) {
			return null;
		}

		// Raycasts the pointer position through every UI raycaster of the current EventSystem; the
		// first hit, if any, is returned.
		PointerEventData eventData = new PointerEventData(eventSystem);
		eventData.position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);

		List<RaycastResult> results = new List<RaycastResult> ();

		eventSystem.RaycastAll (eventData, results);

		if (results.Count > 0) {
			return results [0].gameObject.transform;
		}

		return null;
	}

	void checkKeyboardControls()
	{
        // In the else-if chain only one key acts per frame, in the order right, left, up, down, Z,
        // X; Z zooms out and X zooms in around the camera centre.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            addPosition(new Vector3(keyboardPanStep, 0f, 0f));
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
			addPosition(- new Vector3(keyboardPanStep, 0f, 0f));
		}
		else if (Input.GetKey(KeyCode.UpArrow))
        {
			addPosition(new Vector3(0f, keyboardPanStep, 0f));
		}
		else if (Input.GetKey(KeyCode.DownArrow))
        {
			addPosition(- new Vector3(0f, keyboardPanStep, 0f));
		}
		else if (Input.GetKey(KeyCode.Z))
        {
			addZoom(orthoSizeMouseStep);
        }
		else if (Input.GetKey(KeyCode.X))
        {
			addZoom(- orthoSizeMouseStep);
        }

    }
		
	void screenCheck()
	{
		// realtimeSinceStartup ignores timeScale, so checks continue while the game is paused.
		if (Time.realtimeSinceStartup - screenLastCheck < screenCheckInterval) {
			return;
		}
		if (checkResolution)
		{
			if (screenResolution.x != Screen.width || screenResolution.y != Screen.height)
			{
				screenResolution = new Vector2(Screen.width, Screen.height);

				SetViewportDimension ();

				// A zero move re-clamps the current position against the new half dimensions.
				addPosition(Vector2.zero);
			}
		}
		if (checkOrientation)
		{
			// FaceUp, FaceDown and Unknown are ignored, so laying the device flat does not count
			// as a change.
			switch (Input.deviceOrientation)
			{
				case DeviceOrientation.LandscapeLeft:
				case DeviceOrientation.LandscapeRight:
				case DeviceOrientation.Portrait:
				case DeviceOrientation.PortraitUpsideDown:
				{
					if (screenOrientation != Input.deviceOrientation)
					{
						screenOrientation = Input.deviceOrientation;

						SetViewportDimension ();

						addPosition(Vector2.zero);
					}
				}
				break;
			}
		}
		screenLastCheck = Time.realtimeSinceStartup;
	}
	#endregion
}
