using UnityEngine;

/// <summary>
/// Pans the camera by screen-edge mouse, arrow keys or a one-finger drag, then clamps x and z every
/// frame to the box between bountyStart and bountyEnd.
/// </summary>
public class CameraControl : MonoBehaviour
{

	private GameManager _manager;
	private UserInterface _userInterface;
	private GameManager.InputStyleType _inputType;
	private Vector2 posStarted;
	private Vector3 positionOfMe;
	private bool startMissed;
	private bool cancelCameraMovement;

	public float scrollSpeed = 5f;
	public float damping = 2f;
	public Transform bountyStart;
	public Transform bountyEnd;

	//LayerMask
	public LayerMask layerToWalk;

	void Awake ()
	{
		_manager = GameObject.FindWithTag ("GameController").GetComponent<GameManager> ();
		_userInterface = _manager.gameObject.GetComponent<UserInterface> ();
		// Read once here, so later changes to the manager's inputType do not reach this camera.
		_inputType = _manager.inputType;
	}
	
	void Update ()
	{

		Vector3 targetPos = transform.position;

		switch (_inputType) {
		//input for desktop
		case GameManager.InputStyleType.desktop:
			if (Input.GetMouseButton (0)) {
				// Holding the left button stops desktop panning, and the early return also skips
				// the bounds clamp for that frame.
				return;
			}

			//mouse position
			Vector3 mousePos = Input.mousePosition;
			//coordinate change y
			mousePos.y = Screen.height - mousePos.y;

			// Scrolling starts within 3 pixels of a screen edge.
			float desktopMarginMove = 3f;

			//test if arrows key is pressed
			if (Input.GetButton ("Horizontal") || Input.GetButton ("Vertical")) {
				// Horizontal input is inverted and drives z while vertical drives x, because the
				// view is rotated against the world axes. With damping 2 at 60 fps, t is about
				// 0.067, so a full key press moves about 5 × 0.067 ≈ 0.33 units per frame.
				float horizontal = Input.GetAxis ("Horizontal") * -1;
				targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z + (scrollSpeed * horizontal), (damping * 2) * Time.deltaTime);
				targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x + (scrollSpeed * Input.GetAxis ("Vertical")), (damping * 2) * Time.deltaTime);
			} else {

				//screen bounderies clamp - do not move out of the screen
				mousePos.x = Mathf.Clamp (mousePos.x, 0, Screen.width);
				mousePos.y = Mathf.Clamp (mousePos.y, 0, Screen.height);

				//lower left corner
				if (mousePos.x == 0 && mousePos.y == 0) {
					// Exact corners are tested before the edges because a corner also passes the
					// edge tests. Corners move along one world axis, while edges move diagonally
					// in x and z.
					targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z + scrollSpeed, damping * Time.deltaTime);

				//upper right corner
				} else if (mousePos.x == Screen.width && mousePos.y == Screen.height) {
					targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z - scrollSpeed, damping * Time.deltaTime);
				
				//lower right corner
				} else if (mousePos.x == Screen.width && mousePos.y == 0) {
					targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x + scrollSpeed, damping * Time.deltaTime);

				//upper left corner
				} else if (mousePos.x == 0 && mousePos.y == Screen.height) {
					targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x - scrollSpeed, damping * Time.deltaTime);

				//right
				} else if (mousePos.x > Screen.width - desktopMarginMove) {
					targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x + scrollSpeed, damping * Time.deltaTime);
					targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z - scrollSpeed, damping * Time.deltaTime);

				//left
				} else if (mousePos.x < desktopMarginMove) {
					targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x - scrollSpeed, damping * Time.deltaTime);
					targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z + scrollSpeed, damping * Time.deltaTime);

				//top
				} else if (mousePos.y < desktopMarginMove) {
					targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x + scrollSpeed, damping * Time.deltaTime);
					targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z + scrollSpeed, damping * Time.deltaTime);

				//bottom
				} else if (mousePos.y > Screen.height - desktopMarginMove) {
					targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x - scrollSpeed, damping * Time.deltaTime);
					targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z - scrollSpeed, damping * Time.deltaTime);
				}
			}
			//update position
			transform.position = targetPos;
			break;

		//input for mobile
		case GameManager.InputStyleType.mobile:
			// Only a single touch pans the camera. Two or more fingers set the cancel flag below.
			if (Input.touchCount == 1) {

				Touch touchPass = Input.GetTouch (0);

				//find the point were camera will be move
				if (touchPass.phase == TouchPhase.Began) {
					// Records where the drag began and which ground point sat under the finger.
					posStarted = touchPass.position;
					cancelCameraMovement = false;
					//find position
					RaycastHit hit;
					Ray ray = GetComponent<Camera> ().ScreenPointToRay (new Vector3 (posStarted.x, posStarted.y, 0));
					if (Physics.Raycast (ray, out hit, 100, layerToWalk)) {
						positionOfMe = hit.point;
						startMissed = false;
					} else {
						// A missed ground ray leaves the start to the first ground point the drag
						// reaches.
						startMissed = true;
						return;
					}
				}

				// After a second finger has touched, the drag stays cancelled until a new touch
				// begins.
				if (!cancelCameraMovement) {
					//move the camera, not building
					if (touchPass.phase == TouchPhase.Moved || touchPass.phase == TouchPhase.Stationary) {

						//screen is not for player construction
						if (_manager.playerStatus != GameManager.PlayerStatusType.building) {
							//test if can move the camera, only if screen blocking for events
							if (!_userInterface.mouseOrTouchPermission ()) {
								// This return also skips the bounds clamp below.
								return;
							}

							Vector3 dist = Vector3.zero;
							//find distance for camera, reach from center
							RaycastHit hit;
							Ray ray = GetComponent<Camera> ().ScreenPointToRay (new Vector3 (touchPass.position.x, touchPass.position.y, 0));
							if (Physics.Raycast (ray, out hit, 100, layerToWalk)) {
								dist = hit.point;
								if (startMissed) {
									positionOfMe = dist;
									startMissed = false;
								}
							}  else {
								return;
							}
							// Shifts the camera by the start point minus the current point so the
							// same ground point stays under the finger. Example: start hit x = 10,
							// current hit x = 12, so the camera x moves by −2.
							dist = transform.position + (positionOfMe - dist);
							transform.position = dist;

						//screen is for player construction
						} else if (_manager.playerStatus == GameManager.PlayerStatusType.building) {
							//test if can move the camera, only if screen blocking for events
							if (!_userInterface.mouseOrTouchPermission ()) {
								return;
							}

							//finger position
							Vector2 fingerPos = new Vector2 (touchPass.position.x, touchPass.position.y);
							//correct for unity width, which is +40px, and -40 orientation y
							fingerPos.y = Screen.height - fingerPos.y;
							//camera marges for move
							float margeTouchMove = _userInterface.eW (40);
							// The menu bar's y value takes the place of the screen height as the
							// lower limit of the building-mode pan area.
							float menuBar = _userInterface.rectMenuBarGroup.y;

							//lower left corner
							if (fingerPos.x == 0 && fingerPos.y == 0) {
								targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z + scrollSpeed, damping * Time.deltaTime);
							
							//upper right corner
							} else if (fingerPos.x == Screen.width && fingerPos.y == menuBar) {
								targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z - scrollSpeed, damping * Time.deltaTime);
						
							//lower right corner
							} else if (fingerPos.x == Screen.width && fingerPos.y == 0) {
								targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x + scrollSpeed, damping * Time.deltaTime);
							
							//upper left corner
							} else if (fingerPos.x == 0 && fingerPos.y == menuBar) {
								targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x - scrollSpeed, damping * Time.deltaTime);
							
							//right
							} else if (fingerPos.x > Screen.width - margeTouchMove) {
								targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x + scrollSpeed, damping * Time.deltaTime);
								targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z - scrollSpeed, damping * Time.deltaTime);
							
							//left
							} else if (fingerPos.x < margeTouchMove) {
								targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x - scrollSpeed, damping * Time.deltaTime);
								targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z + scrollSpeed, damping * Time.deltaTime);
							
							//top
							} else if (fingerPos.y < margeTouchMove) {
								targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x + scrollSpeed, damping * Time.deltaTime);
								targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z + scrollSpeed, damping * Time.deltaTime);
							
							//bottom
							} else if (fingerPos.y > menuBar - margeTouchMove) {
								targetPos.x = Mathf.Lerp (targetPos.x, targetPos.x - scrollSpeed, damping * Time.deltaTime);
								targetPos.z = Mathf.Lerp (targetPos.z, targetPos.z - scrollSpeed, damping * Time.deltaTime);
							}

							//update position
							transform.position = targetPos;

						}
					}
				}
			//use two fingers, then cancel movement
			} else if (Input.touchCount >= 2) {
				// The flag stays set until the next TouchPhase.Began.
				cancelCameraMovement = true;
			}
			break;
		}

		//bountys limit
		Vector3 pos = transform.position;
		// Assumes bountyStart's x and z are not greater than bountyEnd's.
		pos.x = Mathf.Clamp (pos.x, (bountyStart.position.x), (bountyEnd.position.x));
		pos.z = Mathf.Clamp (pos.z, (bountyStart.position.z), (bountyEnd.position.z));

		transform.position = pos;
	}
}
