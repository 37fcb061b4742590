/*
 * Move picks a random flat unit direction, then each frame Update takes height from the curve at
 * elapsed time and pushes x and z outward, stopping after 1.15 seconds.
 */
using UnityEngine;

public class MoveObjectOnArc : MonoBehaviour {
    public float step = .25f;
    public AnimationCurve curve;
    bool isMove;
    Vector3 direction;
    float time;
    Transform _transform;

    void Start () {
        _transform = this.transform;
    }
    void Update () {
        if (isMove) {
            // Per-frame drift is direction*time*step, so it grows each frame: at time 0.5 with
            // step 0.25, x shifts 0.125*direction.x.
            _transform.localPosition = new Vector3(_transform.localPosition.x +  direction.x  * time * step,
                curve.Evaluate(time),
                _transform.localPosition.z + direction.z * time * step);
        time += Time.deltaTime;
            if (time > 1.15f) {
                isMove = false;
                time = 0;
            }
        }
    }
   public void Move() {
        time = 0;
        isMove = true;
        direction =  new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized;
    }

}
