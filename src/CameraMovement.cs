/*
 * Each unpaused frame eases the camera toward a target pose chosen from the player's state. While
 * the player is attached to a building, the target sits near the attached window lanes and looks
 * down their up axis. Otherwise it uses a default spot, shifted against the player's horizontal
 * velocity. Both targets lean sideways along the player's side vector and partly turn to face the
 * player.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
  private Transform m_transform;
  private Player m_player;

  public float positionLerp = 0.25f;
  public float rotationSlerp = 0.25f;

  public float inheritVelocity = 0.01f;

  public float aimAtPlayer = 0.5f;

  public float attachedSideOffset = 2f;
  public float attachedAimAtPlayer = 0.2f;

  public Vector3 defaultPosition;
  public Vector3 attachedPosition;

  private Quaternion m_defaultRotation;

  private Vector3 toPosition;
  private Quaternion toRotation;

  public float shake = 0.2f;

  void Start ()
  {
    m_transform = transform;
    m_player = Player.Instance;
    // The camera looks straight down with world forward as screen-up, and the unattached target
    // blends from this rotation.
    m_defaultRotation = Quaternion.LookRotation( Vector3.down, Vector3.forward );
  }

  public void Reset()
  {
    toPosition = this.defaultPosition;
    toRotation = m_defaultRotation;
  }
	
  void Update ()
  {
    if (Game.Instance.isPaused) return;

    if(m_player.state == Player.State.AttachedToBuilding)
    {
      WindowLanes lanes = m_player.m_attachedLanes;

      float x = lanes.position.x;
      float z = lanes.position.z;

      toPosition = attachedPosition + new Vector3( x, 0f, z ) + m_player.sideVector * attachedSideOffset;
      // Slerp at 0.2 keeps the rotation 80% on the lane view and turns 20% toward the player.
      toRotation = Quaternion.Slerp( Quaternion.LookRotation( -lanes.m_transform.up, Vector3.forward ), Quaternion.LookRotation( m_player.position - m_transform.position, Vector3.forward ), attachedAimAtPlayer );
    }
    else
    {
      toPosition = defaultPosition + m_player.sideVector * attachedSideOffset;
      // With velocity.x at 100 and inheritVelocity at 0.01, the target x drops by 1.
      toPosition.x -= m_player.velocity.x * inheritVelocity;
      toPosition.z -= m_player.velocity.z * inheritVelocity;
      toRotation = Quaternion.Slerp( m_defaultRotation, Quaternion.LookRotation( m_player.position - m_transform.position, Vector3.forward ), aimAtPlayer );
    }

    // The fractions apply per frame, not per second: at 0.25, each frame closes a quarter of the
    // remaining gap.
    m_transform.position = Vector3.Lerp( m_transform.position, toPosition, positionLerp );
    m_transform.rotation = Quaternion.Slerp( m_transform.rotation, toRotation, rotationSlerp );
  }
}
