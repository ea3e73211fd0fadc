/*
 * While the game is unpaused, this object trails the parent transform, easing toward its position,
 * its rotation and, if scale is set, its scale by the lerp fraction each frame.
 */
using UnityEngine;

public class DelayedParent : MonoBehaviour {

	private Transform m_transform;

	public Transform parent;
	public bool position = true;
	public bool rotation = true;
	public bool scale;

	public float lerp;

	void Start () {
		m_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (Game.Instance.isPaused)
			return;

		// A lerp of 0 never moves the object, and a lerp of 1 copies the parent exactly.
		if(position)
			m_transform.position = Vector3.Lerp (m_transform.position, parent.position, lerp);
		if (rotation)
			m_transform.rotation = Quaternion.Slerp (m_transform.rotation, parent.rotation, lerp);
		if (scale)
			m_transform.localScale = Vector3.Lerp (m_transform.localScale, parent.localScale, lerp);
	}
}
