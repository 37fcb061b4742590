/*
 * Rotates the store player's body about the vertical axis while the panel is dragged. The press
 * stores the viewport position, the release zeroes it, and Update turns the body by the horizontal
 * movement since the last frame. A zero vector means "not pressed", so a press exactly at the
 * viewport origin would not start a drag.
 */
using UnityEngine;

public class MI_StoreRotatePlayer : MonoBehaviour
{
    private float _scrollSpeed = 300f;
    private Vector3 _firstTouchPosition;
    private Vector3 _lastPosition;
    private Player _player;

    // Use this for initialization
    private void Start()
    {
        _player = MI_Menu.Link.Store.Player;
    }

    public void OnClickDownToPanel()
    {
        _firstTouchPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);

        _lastPosition = _firstTouchPosition;
    }

    public void OnClickUpToPanel()
    {
        _firstTouchPosition = Vector3.zero;
    }

    private void Update()
    {
        if (_firstTouchPosition != Vector3.zero)
        {
            var currentPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);

            float parallax = currentPos.x - _lastPosition.x;

            // The target yaw drops by 300 degrees per full screen width, so 0.1 of the width turns
            // 30 degrees. Lerp's factor, deltaTime × 600, is clamped to 1 by Quaternion.Lerp, so
            // below 600 fps the target is reached that frame.
            _player.bodyTransform.rotation =  Quaternion.Lerp(_player.bodyTransform.rotation, Quaternion.Euler(0, _player.bodyTransform.eulerAngles.y - parallax * _scrollSpeed, 0), Time.deltaTime * 2 * _scrollSpeed);

            _lastPosition =  currentPos;
        }
    }
}
