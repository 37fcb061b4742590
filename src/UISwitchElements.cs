/*
 * Lets a drag slide the first element sideways. Once it passes −10 it slides by itself 10 units
 * per frame until it passes −450. While it slides by itself, drag input is ignored, and the speed
 * depends on frame rate. A zero vector means "not pressed".
 */
using UnityEngine;

public class UISwitchElements : MonoBehaviour
{
    public GameObject[] Elements;

    private static float _scrollSpeed = 50f;
    private static float AutoMovingOffset = 10f;

    private Vector3 _firstTouchPosition;
    private Vector3 _lastPosition;

    private bool isAutoMoving = false;

    public void OnClickDownToPanel()
    {
        _firstTouchPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);

        _lastPosition = _firstTouchPosition;
    }

    public void OnClickUpToPanel()
    {
        _firstTouchPosition = Vector3.zero;
    }

    void Update()
    {
        // Only the first element moves, so the array must hold at least one entry.
        Transform pTransform = Elements[0].transform;

        if (_firstTouchPosition != Vector3.zero && !isAutoMoving)
        {
            var currentPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);

            // A drag of 0.1 of the viewport width moves the element 5 local units.
            float parallax = (currentPos.x - _lastPosition.x) * _scrollSpeed;

            pTransform.localPosition = new Vector3(pTransform.localPosition.x + parallax, pTransform.localPosition.y, pTransform.localPosition.z);

            _lastPosition = currentPos;

            if (pTransform.localPosition.x < -10f)
            {
                isAutoMoving = true;
            }
        }


        if (isAutoMoving)
        {
            pTransform.localPosition = new Vector3(pTransform.localPosition.x - AutoMovingOffset, pTransform.localPosition.y, pTransform.localPosition.z);

            // Once past −450 the auto slide stops and dragging works again, starting from that far
            // position.
            if (pTransform.localPosition.x < -450f)
            {
                isAutoMoving = false;
            }
        }

        
    }
}
