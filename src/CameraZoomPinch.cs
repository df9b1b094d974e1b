/*
 * Zooms an orthographic camera with the mouse scroll wheel, and switches itself off in Start
 * unless canPinch is set.
 */
using UnityEngine;

public class CameraZoomPinch : MonoBehaviour
{
    public bool canPinch = false;
    public int speed = 4;
    public Camera selectedCamera;


    void Start()
    {
        // Start replaces any camera assigned in the inspector with the Camera on this same
        // GameObject.
        selectedCamera = GetComponent<Camera>();

        if (!canPinch)
        {
            this.enabled = false;
        }
    }

    void Update()
    {


        // The axis is negated so scrolling up lowers orthographicSize, which zooms in; with speed
        // 4 a scroll value of 0.1 shrinks the size by 0.4, and the next line keeps it between 8
        // and 20.
        float delta = Input.GetAxis("Mouse ScrollWheel") * -1;
        selectedCamera.orthographicSize += (delta * speed);
        selectedCamera.orthographicSize = Mathf.Clamp(selectedCamera.orthographicSize, 8, 20);
    }
}
