/*
 * Removes this object once it leaves a box around the world origin: above cullAbove, or beyond
 * plus or minus cullSide in x or cullForwardBack in z. When isSpawned is set, the object goes back
 * to the Buildings pool; otherwise it is destroyed.
 */
using UnityEngine;
using PathologicalGames;

public class DespawnBehindCamera : MonoBehaviour
{
  private Transform m_transform;
  private Transform m_camTransform;

  public float cullAbove = 800f;
  public float cullSide = 800f;
  public float cullForwardBack = 800f;

  public bool isSpawned;
  
  void OnEnable ()
  {
    m_transform = transform;
    m_camTransform = Camera.main.transform;
  }

  /// <summary>
  /// Fills any cached reference that is still empty when the pool spawns the object.
  /// </summary>
  void OnSpawned ()
  {
    if(m_transform == null)
      m_transform = transform;

    if(m_camTransform == null)
      m_camTransform = Camera.main.transform;
  }

  private void Destroy()
  {
    if (isSpawned)
    {
      PoolManager.Pools["Buildings"].Despawn( m_transform );
    } else
    {
      GameObject.Destroy( this.gameObject );
    }
  }

  private Vector3 m_pos;

  void Update()
  {
    m_pos = m_transform.position;
    // There is no lower y bound, so objects far below the origin are kept.
    if( m_pos.y > cullAbove ||
        m_pos.x > cullSide ||
        m_pos.x < -cullSide ||
        m_pos.z > cullForwardBack ||
        m_pos.z < -cullForwardBack
      )
    {
      this.Destroy();
      return;
    }
  }
}
