/*
 * Each frame moves this object by the player's velocity reversed, scaled by frame time.
 */
using UnityEngine;

public class Building : MonoBehaviour {
	
	private Player m_player;
	private Transform m_transform;
	
	void Awake () {
		m_player = Player.Instance;
		m_transform = transform;
	}
	
	void Update () {
		m_transform.position -= m_player.velocity * Time.deltaTime;
	}
}
