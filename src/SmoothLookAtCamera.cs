/*
 * Adds field-of-view handling to the base look-at behaviour: the camera's starting field of view
 * is saved on awake and restored by Reset.
 */
using UnityEngine;

public class SmoothLookAtCamera : SmoothLookAtTransform
{
  public UnityEngine.Camera m_camera;
  private float m_originalFov = 0.0f;
  
  // Camera accessor.
  public UnityEngine.Camera Camera{ get { return m_camera; } }
  
  public override void OnAwake()
  {
    base.OnAwake();
    m_originalFov = m_camera.fieldOfView;
  }
  
  public override void OnLateUpdate()
  {
    base.OnLateUpdate();
  }
  
  public override void Reset()
  {
    m_camera.fieldOfView = m_originalFov;
  }
}
