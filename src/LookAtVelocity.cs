/*
 * Each frame, turns this object toward the world point given by the player's velocity vector, or
 * its negation when inverted.
 */
using UnityEngine;

public class LookAtVelocity : MonoBehaviour
{
	public bool inverted;

	Transform m_transform;
	void Start()
	{
		m_transform = transform;
	}

	void Update ()
	{
		if (inverted)
			m_transform.LookAt(-Player.Instance.velocity, Vector3.forward);
		else
			m_transform.LookAt(Player.Instance.velocity, Vector3.forward);
	}
}
