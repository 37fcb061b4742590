/*
 * Spins this object about its local Z axis each frame, frame-rate independent.
 */
using UnityEngine;

public class UIRotating : MonoBehaviour {
    /// <summary>
    /// Degrees per second; negative values reverse the spin.
    /// </summary>
    public int Speed = 10;
    void Start () {
		
	}
	
	void Update () {
        transform.Rotate(Vector3.forward, Time.deltaTime * Speed);
    }
}
