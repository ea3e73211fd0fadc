/*
 * Spins the object's local Euler angles by rotation degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
	
	private Transform m_transform;
	public Vector3 rotation;

	void Start () {
		m_transform = transform;
	}

	void Update () {
		m_transform.localEulerAngles += rotation * Time.deltaTime;
	}
}
