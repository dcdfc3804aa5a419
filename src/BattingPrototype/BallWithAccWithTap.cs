/*
 * Drives one pitched ball in a batting prototype. It listens to GameEventManager for throw and
 * swing events, steers an aiming reticule from calibrated accelerometer tilt, and turns a
 * press-and-release swipe into a hit coordinate. ThrowBall launches the rigidbody, Swing stores
 * where and how far the swing was, and Update calls HitBall once the ball passes the near edge of
 * the hit zone; HitBall sets the velocity from a yaw and a pitch band. Any collision scores a
 * target hit if there is one and starts a timer, after which Reset restores the flags, the ball,
 * the target and the labels for the next pitch.
 */
using System;
using UnityEngine;

namespace BattingPrototype
{
    public class BallWithAccWithTap : MonoBehaviour
    {        
        /// <summary>
        /// Inspector-tuned values, scene references and several public per-pitch flags kept in one
        /// serializable block; Reset clears the flags between pitches.
        /// </summary>
        public Tweakables tweakables;
        
        [System.Serializable]
        public class Tweakables
        {
            /// <summary>
            /// Applied with ForceMode.VelocityChange in ThrowBall, so it is added straight to the
            /// velocity, whatever the rigidbody's mass.
            /// </summary>
            public Vector3 m_vFastballForce;
            public float m_grounderPitch;
            public float m_grounderMagnitude;
            public float m_straighDrivePitch;
            public float m_straighDriveMagnitude;
            public float m_sweetSpotPitch;
            public float m_sweetSpotMagnitude;
            public float m_popFlyPitch;
            public float m_popFlyMagnitude;
            /// <summary>
            /// Fractions of the ball's start z; Start multiplies them into m_hitZoneMinDistance and
            /// m_hitZoneMaxDistance.
            /// </summary>
            public float m_hitZoneMinThreshold;
            public float m_hitZoneMaxThreshold;    
            /// <summary>
            /// The four min/max pairs below are half-open bands [min, max) for the hit point;
            /// HitBall tests them in a fixed order and the first match wins.
            /// </summary>
            public float m_grounderMaxThreshold;
            public float m_grounderMinThreshold;
            public float m_straightDriveMaxThreshold;
            public float m_straightDriveMinThreshold;
            public float m_sweetSpotMaxThreshold;
            public float m_sweetSpotMinThreshold;
            public float m_popFlyMaxThreshold;
            public float m_popFlyMinThreshold;
            public float m_maxHitYaw;
            /// <summary>
            /// Seconds that Update waits after the first collision before calling Reset.
            /// </summary>
            public float m_resetOnCollideTime;
            public float m_hitZoneMinDistance;
            public float m_hitZoneMaxDistance;
            public float m_speedOfReticule;
            public float m_yaw;
            /// <summary>
            /// Set by Reset when a press was still held at reset time, so Update treats the next
            /// frame as a fresh press and records a new swipe start.
            /// </summary>
            public bool m_touchingWhileReset;
            public bool m_swinged;
            public bool m_swingIsHit;
            public bool m_forceAppliedToBall;
            public bool m_ballHit;
            public bool m_gotEnterHitAreaBool;
            public bool m_gotExitHitAreaBool;
            public bool m_hitCoorSend;
            /// <summary>
            /// Result of the swipe-angle mapping in Update; it is written once per pitch, guarded
            /// by m_hitCoorSend.
            /// </summary>
            public float m_hitCoor;
            public Transform m_ballShadowTransform;
            public ParticleEmitter m_smokeParticle;
            public UILabel m_timingFeedback;
            public UILabel m_distanceFeedback;
            public UILabel m_hitFeedback;
            public UILabel m_pointsFeedback;
            public UILabel m_multipliarFeedback;
            public GameObject m_strikeZone;
            public GameObject m_topRightHorizontalZone;
            public GameObject m_topRightVerticalZone;
            public GameObject m_topLeftHorizontalZone;
            public GameObject m_topLeftVerticalZone;
            public GameObject m_bottomRightHorizontalZone;
            public GameObject m_bottomRightVerticalZone;
            public GameObject m_bottomLeftHorizontalZone;
            public GameObject m_bottomLeftVerticalZone;
            public GameObject m_ball;
            public GameObject m_hitTarget;
            public GameObject m_batter;
            public GameObject m_reticule;
            public GameObject m_reticuleInvisible;
            public Camera camera1;    
        }
        
        /// <summary>
        /// Per-pitch state machine: thrown, then swinging (possibly a miss), then hit, then a reset
        /// timer after a collision; Reset clears all of it.
        /// </summary>
        private bool m_bIsHit = false;
        private bool m_bIsThrown = false;
        private bool m_bReset = false;
        private bool m_bIsSwinging = false;
        /// <summary>
        /// Set when Swing reports a distance beyond the hit zone; it blocks both HitBall and the
        /// distance readout for this pitch.
        /// </summary>
        private bool m_missSwinging = false;
        private bool m_touching = false;
        private bool m_targetHit = false;
        private bool m_timeSet = false;
        private float m_bElapsedResetTime = 0.0f;
        private float m_hitPoint = 0.0f;        
        private float m_hitDistance = 0.0f;
        private float m_swingTime = 0.0f;
        private float m_screenHeight = 0.0f;
        /// <summary>
        /// Largest whole distance the ball has reached from the z = 0 plane during this swing, for
        /// the distance label.
        /// </summary>
        private int m_maxDistance = 0;
        private int m_frameCounter = 0;
        private int m_points = 0;
        private Vector3 m_vStartPos = new Vector3(0f, 0f, 0f);
        private Vector3 m_vFastballForceFirstInput;
        private Vector3 m_tempPos = new Vector3(0f, 0f, 0f);
        private Vector3 m_mousePosition = new Vector3(0f, 0f, 0f);
        private Vector3 m_deltaPos = new Vector3(0f, 0f, 0f);
        private Vector3 m_oldPos = new Vector3(0f, 0f, 0f);
        private Vector3 m_zeroVector = new Vector3(0f, 0f, 0f);
        private Vector3 m_reticuleTempVector = new Vector3(0f, 0f, 0f);
        private Vector3 m_reticuleInvisibleTempVector = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Reticule's starting local position, restored by every Reset.
        /// </summary>
        private Vector3 m_reticuleOriginalLocalVector;
        private Vector3 m_direction = new Vector3(0f, 0f, 0f);
        private Vector3 m_startDirection = new Vector3(0f, 0f, 0f);
        private Vector3 m_enterHitArea = new Vector3(0f, 0f, 0f);
        private Vector3 m_exitHitArea = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Inverse of the device tilt captured at calibration; getAccelerometer uses it to express
        /// later readings relative to that pose.
        /// </summary>
        private Matrix4x4 m_calibrationMatrix;
        private Vector3 m_userVect = new Vector3(0f, 0f, 0f);
        private Vector3 m_hitTargetVect = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// True until the first release of a press; reticule steering in Update only runs while it
        /// is true, so the aim freezes after release until Reset.
        /// </summary>
        private bool m_firstTouch = true;
        private bool m_leftToRightSwipe = true;    
        /// <summary>
        /// Score multiplier; it grows with each target hit and drops back to 1 in Reset when the
        /// last pitch did not hit the target.
        /// </summary>
        private int m_consecutiveHit = 1;
        private PlayerAnimation playerAnim;

        private void Start()
        {
            // playerAnim must be assigned before the Reset call at the end of Start, because Reset
            // calls playerAnim.Reset.
            playerAnim = tweakables.m_batter.GetComponent<PlayerAnimation>();
            m_screenHeight = Screen.height;
            m_vStartPos = transform.position;    
            // Example: start z 60, thresholds 0.1 and 0.3 give a hit zone from 6 to 18 units of z.
            tweakables.m_hitZoneMinDistance = tweakables.m_hitZoneMinThreshold * m_vStartPos.z;
            tweakables.m_hitZoneMaxDistance = tweakables.m_hitZoneMaxThreshold * m_vStartPos.z;    
            m_zeroVector.Set(0f, 0f, 0f);
            m_oldPos.Set(0f, 0f, 0f);    
            // The z = 0 plane is the reference for the ball's distance in the hit-zone test, the
            // distance readout and the HitBall trigger point.
            m_userVect.z = 0f;
            NGUITools.SetActive(tweakables.m_hitTarget, true);
            m_reticuleOriginalLocalVector = tweakables.m_reticule.transform.localPosition;
            m_reticuleTempVector.z = tweakables.m_reticule.transform.position.z;
            // Integer overload of Random.Range, so the target x is a whole number from -20 to 19;
            // Reset uses a wider -50 to 49 range.
            m_hitTargetVect.x = UnityEngine.Random.Range(-20, 20);
            m_hitTargetVect.y = tweakables.m_hitTarget.transform.position.y;
            m_hitTargetVect.z = tweakables.m_hitTarget.transform.position.z;
            tweakables.m_hitTarget.transform.position = m_hitTargetVect;
                
            //Calibrate the accelerometer value
            calibrateAccelerometer();
    
            // Example with a starting alpha of 1: the reticule becomes 0.4, the eight zone bars
            // 0.6 and the invisible reticule 0.
            Color tempcolor = tweakables.m_reticule.renderer.material.color;
            
            tempcolor.a = tempcolor.a - 0.6f;
            
            tweakables.m_reticule.renderer.material.color = tempcolor;
            
            tempcolor.a = tempcolor.a + 0.2f;
            
            tweakables.m_topRightHorizontalZone.renderer.material.color = tempcolor;
            tweakables.m_topRightVerticalZone.renderer.material.color = tempcolor;
            tweakables.m_topLeftHorizontalZone.renderer.material.color = tempcolor;
            tweakables.m_topLeftVerticalZone.renderer.material.color = tempcolor;
            tweakables.m_bottomRightHorizontalZone.renderer.material.color = tempcolor;
            tweakables.m_bottomRightVerticalZone.renderer.material.color = tempcolor;
            tweakables.m_bottomLeftHorizontalZone.renderer.material.color = tempcolor;
            tweakables.m_bottomLeftVerticalZone.renderer.material.color = tempcolor;        
            tempcolor.a = 0f;
            
            tweakables.m_reticuleInvisible.renderer.material.color = tempcolor;
            
            // Subscribed here and removed in OnDestroy, so the handlers stop once this object is
            // destroyed.
            GameEventManager.Swing += Swing;
            GameEventManager.ThrowBall += ThrowBall;
            GameEventManager.CanThrowBall += CanThrowBall;
            GameEventManager.CanSwing += CanSwing;
            // Reset runs last so that the first pitch starts from the same state as every later
            // one.
            Reset();
        }
        
        private void OnDestroy()
        {
            GameEventManager.Swing -= Swing;
            GameEventManager.ThrowBall -= ThrowBall;
            GameEventManager.CanThrowBall -= CanThrowBall;
            GameEventManager.CanSwing -= CanSwing;
        }
        
        private void Update()
        {
            ++m_frameCounter;        
            m_mousePosition = Input.mousePosition;
            // Gives the mouse position a depth equal to the reticule's distance from the main
            // camera along z.
            m_mousePosition.z = tweakables.m_reticule.transform.position.z - Camera.main.transform.position.z;            
            // A press or a hold carried through Reset starts touching and records the swipe start
            // only once per pitch.
            if (Input.GetMouseButtonDown(0) || tweakables.m_touchingWhileReset == true)
            {            
                tweakables.m_touchingWhileReset = false;
                m_touching = true;
                
                if (tweakables.m_gotEnterHitAreaBool == false)
                {
                    tweakables.m_gotEnterHitAreaBool = true;
                    m_enterHitArea = m_mousePosition;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {            
                m_touching = false;
                m_firstTouch = false;
                tweakables.m_touchingWhileReset = false;
                if (tweakables.m_gotExitHitAreaBool == false)
                {
                    tweakables.m_gotExitHitAreaBool = true;
                    m_exitHitArea = m_mousePosition;
                }
            }
            
            // A purely vertical swipe (equal x) counts as left to right.
            if (tweakables.m_gotExitHitAreaBool == true)
            {
                if (m_exitHitArea.x >= m_enterHitArea.x)
                {
                    m_leftToRightSwipe = true;
                }
                else
                {
                    m_leftToRightSwipe = false;
                }            
            }
            
            // Converts the swipe angle to degrees and mirrors right-to-left swipes into the
            // -90..90 range, so an upward swipe in either direction gives the same input. Example:
            // enter (100,300), exit (300,500) gives 45; exit (-100,500) gives atan2 135, mirrored
            // to 180 - 135 = 45; a downward right-to-left angle of -135 becomes -180 + 135 = -45.
            if (tweakables.m_gotExitHitAreaBool == true && tweakables.m_hitCoorSend == false)
            {        
                if (m_leftToRightSwipe == true)
                {
                    // The angle goes to Utilities.Remap with -90..90 as the input range and the
                    // grounder max and pop-fly min thresholds as the output ends.
                    tweakables.m_hitCoor = Utilities.Remap(Mathf.Atan2(m_exitHitArea.y - m_enterHitArea.y, m_exitHitArea.x - m_enterHitArea.x) * 180/Mathf.PI,
                        -90f,
                        90f,
                        tweakables.m_grounderMaxThreshold,
                        tweakables.m_popFlyMinThreshold);
                }
                else if (Mathf.Atan2(m_exitHitArea.y - m_enterHitArea.y, m_exitHitArea.x - m_enterHitArea.x) * 180/Mathf.PI >= 0)
                {
                tweakables.m_hitCoor = Utilities.Remap(180 - (Mathf.Atan2(m_exitHitArea.y - m_enterHitArea.y, m_exitHitArea.x - m_enterHitArea.x) * 180/Mathf.PI),
                    -90f,
                    90f,
                    tweakables.m_grounderMaxThreshold,
                    tweakables.m_popFlyMinThreshold);
                }
                else
                {
                    tweakables.m_hitCoor = Utilities.Remap(-180 - (Mathf.Atan2(m_exitHitArea.y - m_enterHitArea.y, m_exitHitArea.x - m_enterHitArea.x) * 180/Mathf.PI),
                        -90f,
                        90f,
                        tweakables.m_grounderMaxThreshold,
                        tweakables.m_popFlyMinThreshold);
                }
                
                tweakables.m_hitCoorSend = true;
            }                
            
            
            // Tilt relative to the calibrated pose, negated and scaled down by 3; at the
            // calibration pose its x and y are about zero.
            m_direction = -1 * getAccelerometer(Input.acceleration)/3;
                
            // The reticule only follows the tilt before the first release and while no swing is in
            // progress.
            if (m_firstTouch && CanSwing())
            {
                // Horizontal step uses -m_direction.y. If the moved reticule, padded by its own
                // half-width and the bar's, stays between the two vertical bars it moves;
                // otherwise it is pinned against the bar it would cross. Example: bar at x 3,
                // extents 0.5 and 0.1, reticule at 2.3, step 0.2 gives 3.1 > 3, so x = 3 - 0.5 -
                // 0.1 = 2.4.
                if (tweakables.m_reticule.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_topRightVerticalZone.renderer.bounds.extents.x - m_direction.y <=
                    tweakables.m_topRightVerticalZone.transform.position.x &&
                    tweakables.m_reticule.transform.position.x - tweakables.m_reticule.renderer.bounds.extents.x - tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x - m_direction.y >=
                    tweakables.m_bottomLeftVerticalZone.transform.position.x)
                {
                    m_reticuleTempVector.x = tweakables.m_reticule.transform.position.x;
                    m_reticuleTempVector.x += -m_direction.y;
                }
                else if (tweakables.m_reticule.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_topRightVerticalZone.renderer.bounds.extents.x + -m_direction.y >
                         tweakables.m_topRightVerticalZone.transform.position.x)
                {
                    m_reticuleTempVector.x = tweakables.m_topRightVerticalZone.transform.position.x - tweakables.m_reticule.renderer.bounds.extents.x - tweakables.m_topRightVerticalZone.renderer.bounds.extents.x;
                    
                }
                else
                {
                    m_reticuleTempVector.x = tweakables.m_bottomLeftVerticalZone.transform.position.x + tweakables.m_reticule.renderer.bounds.extents.x + tweakables.m_bottomLeftVerticalZone.renderer.bounds.extents.x;
                }
                
                
                // Vertical step uses +m_direction.x and is clamped against the horizontal bars in
                // the same way.
                if (tweakables.m_reticule.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y + m_direction.x <=
                    tweakables.m_topRightHorizontalZone.transform.position.y &&
                    tweakables.m_reticule.transform.position.y - tweakables.m_reticule.renderer.bounds.extents.y - tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y + m_direction.x >=
                    tweakables.m_bottomLeftHorizontalZone.transform.position.y)
                {
                    m_reticuleTempVector.y = tweakables.m_reticule.transform.position.y;
                    m_reticuleTempVector.y += m_direction.x;
                }
                else if (tweakables.m_reticule.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y + m_direction.x >
                         tweakables.m_topRightHorizontalZone.transform.position.y)
                {
                    m_reticuleTempVector.y = tweakables.m_topRightHorizontalZone.transform.position.y - tweakables.m_reticule.renderer.bounds.extents.y - tweakables.m_topRightHorizontalZone.renderer.bounds.extents.y;
                }
                else
                {
                    m_reticuleTempVector.y = tweakables.m_bottomLeftHorizontalZone.transform.position.y + tweakables.m_reticule.renderer.bounds.extents.y + tweakables.m_bottomLeftHorizontalZone.renderer.bounds.extents.y;
                }
                
                m_direction *= Time.deltaTime;
                tweakables.m_reticule.transform.Translate(m_direction * 10);
                
                tweakables.m_reticule.transform.position = m_reticuleTempVector;        
                
                // The invisible reticule shares the visible one's x and y and only follows the
                // ball's z while the ball is inside the hit zone, so the ReticuleInvisible trigger
                // in OnTriggerEnter can catch it there.
                m_reticuleInvisibleTempVector = m_reticuleTempVector;
                
                if (tweakables.m_ball.transform.position.z - m_userVect.z < tweakables.m_hitZoneMaxDistance && 
                    tweakables.m_ball.transform.position.z - m_userVect.z > tweakables.m_hitZoneMinDistance)
                {
                    m_reticuleInvisibleTempVector.z = tweakables.m_ball.transform.position.z;
                }
                else
                {
                    m_reticuleInvisibleTempVector.z = tweakables.m_reticuleInvisible.transform.localPosition.z;
                }
                
                tweakables.m_reticuleInvisible.transform.position = m_reticuleInvisibleTempVector;
            }            
            
            // Runs every frame but only changes the label once a swing is flagged.
            SwingFeedback(tweakables.m_yaw);        
            
            // Records the swing start once per pitch; m_timeSet is cleared in Reset.
            if (tweakables.m_swinged == true && m_timeSet == false)
            {
                m_swingTime = Time.time;
                m_timeSet = true;
            }
            
            // Half a second after the swing the reticule and strike zone are hidden; Reset shows
            // them again.
            if (m_swingTime + 0.5 < Time.time && tweakables.m_swinged == true)
            {
                NGUITools.SetActive(tweakables.m_reticule, false);
                NGUITools.SetActive(tweakables.m_strikeZone, false);
            }
            
            
            if (m_bIsSwinging && !m_missSwinging)
            {
                // Truncating to int drops the fraction, so 17.9 units shows as 17.
                if (m_maxDistance < Mathf.Abs(m_userVect.z - tweakables.m_ball.transform.position.z))
                {
                    m_maxDistance = (int)Mathf.Abs(m_userVect.z - tweakables.m_ball.transform.position.z);    
                }
                    
                tweakables.m_distanceFeedback.text = m_maxDistance.ToString() + " f";
            }
            
            
            // Pins the shadow's rotation every frame, so it stays flat whatever the ball's
            // rotation does.
            tweakables.m_ballShadowTransform.rotation = Quaternion.Euler(90f, 0f, 0f);
            
            // After a collision the reset timer counts up; once it reaches m_resetOnCollideTime,
            // Reset prepares the next pitch.
            if (m_bReset)
            {
                m_bElapsedResetTime += Time.deltaTime;
                if (m_bElapsedResetTime >= tweakables.m_resetOnCollideTime)
                {
                    Reset();
                }
            }
            else if (m_bIsThrown && !m_bIsHit && m_bIsSwinging && !m_missSwinging)
            {
                if (transform.position.z < tweakables.m_hitZoneMinDistance)
                {
                    HitBall(m_hitPoint, m_hitDistance);
                }        
            }
        }
            
        /// <summary>
        /// Handler for the CanThrowBall event: true only while no ball is in flight for this pitch.
        /// </summary>
        private bool CanThrowBall()
        {
            return m_bIsThrown == false;
        }
        
        
        public bool CanSwing()
        {
            return m_bIsSwinging == false;
        }
    
    
        /// <summary>
        /// Ignored while a pitch is already thrown; the ball restarts from the start position
        /// before the velocity change.
        /// </summary>
        private void ThrowBall()
        {
            if (!m_bIsThrown && tweakables.m_ball != null)
            {
                m_bIsThrown = true;
                transform.position = m_vStartPos;
                rigidbody.AddForce(tweakables.m_vFastballForce, ForceMode.VelocityChange);
            }
        }
    
        /// <summary>
        /// Only records the swing; the hit itself waits for the ball to reach the hit zone in
        /// Update. A distance above the max hit-zone distance marks a miss, while a distance equal
        /// to it passes here but gets no velocity in HitBall.
        /// </summary>
        private void Swing(float hitPoint, float distance)
        {
            if (distance > tweakables.m_hitZoneMaxDistance)
                m_missSwinging = true;
            m_bIsSwinging = true;
            m_hitPoint = hitPoint;
            m_hitDistance = distance;
        }
        
        private void HitBall(float hitPoint, float distance)
        {
            m_bIsHit = true;
            
            // Distance in the hit zone is passed to Remap with the zone's min and max as input and
            // +maxHitYaw and -maxHitYaw as output ends, so the input and output ranges run in
            // opposite directions.
            float yaw = Utilities.Remap(distance, tweakables.m_hitZoneMinDistance, tweakables.m_hitZoneMaxDistance, tweakables.m_maxHitYaw, -tweakables.m_maxHitYaw);
            float pitch = 0f;
            // Fallback when the hit point is in no band: pitch 0 and magnitude 100.
            float magnitude = 100f;                        
            
            TimingFeedback(yaw);
    
            Vector3 direction = Vector3.forward;        
            
            // Bands are tested in order grounder, straight drive, sweet spot, pop fly; if they
            // overlap, the earlier one wins.
            if (hitPoint >= tweakables.m_grounderMinThreshold && hitPoint < tweakables.m_grounderMaxThreshold)
            {
                pitch = tweakables.m_grounderPitch;
                magnitude = tweakables.m_grounderMagnitude;
            }
            else if (hitPoint >= tweakables.m_straightDriveMinThreshold && hitPoint < tweakables.m_straightDriveMaxThreshold)
            {
                pitch = tweakables.m_straighDrivePitch;
                magnitude = tweakables.m_straighDriveMagnitude;
            }
            else if (hitPoint >= tweakables.m_sweetSpotMinThreshold && hitPoint < tweakables.m_sweetSpotMaxThreshold)
            {
                pitch = tweakables.m_sweetSpotPitch;
                magnitude = tweakables.m_sweetSpotMagnitude;
                // Smoke is turned on only for the sweet-spot band and turned off in Reset.
                tweakables.m_smokeParticle.particleEmitter.enabled = true;
            }
            else if (hitPoint >= tweakables.m_popFlyMinThreshold && hitPoint < tweakables.m_popFlyMaxThreshold)
            {
                pitch = tweakables.m_popFlyPitch;
                magnitude = tweakables.m_popFlyMagnitude;
            }            
                            
            if (distance < tweakables.m_hitZoneMaxDistance)
            {
                // Euler(pitch, yaw, 0) rotates forward; a positive pitch tilts it down. Example:
                // magnitude 30, pitch -30, yaw 0 gives a velocity of about (0, 15, 26).
                direction = magnitude * (Quaternion.Euler(pitch, yaw, 0f) * direction);
                rigidbody.velocity = direction;
            }
        }
    
        //Use trigger to check the range of hitting for the ball
        private void OnTriggerEnter(Collider collider)
        {
            // Matches by object name, so the check depends on that name in the scene.
            if (collider.gameObject.name == "ReticuleInvisible")
            {
                tweakables.m_ballHit = true;
            }
        }
    
        /// <summary>
        /// A target hit scores 1000 times the multiplier and then raises it: 1000, then 2000 (total
        /// 3000) on the next consecutive hit.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.name == "HitTarget")
            {
                m_targetHit = true;
                
                NGUITools.SetActive(tweakables.m_hitTarget, false);
                
                m_points += 1000 * m_consecutiveHit;
                tweakables.m_pointsFeedback.text = m_points.ToString();
                
                m_consecutiveHit++;
                tweakables.m_multipliarFeedback.text = "x " + (m_consecutiveHit - 1).ToString();    
            }
            
            // Only the first collision starts the reset timer; later bounces do not restart it.
            if (!m_bReset)
            {
                m_bReset = true;
                m_bElapsedResetTime = 0.0f;
            }
        }
    
        /// <summary>
        /// Bands by yaw in degrees: -25 to 25 inclusive is perfect, strictly between 25 and 45 on
        /// either side is good, and 45 or beyond, including exactly ±45, is bad.
        /// </summary>
        private void TimingFeedback(float yaw)
        {
            tweakables.m_timingFeedback.enabled = true;

            if (yaw >= -25 && yaw <= 25)
            {
                tweakables.m_timingFeedback.color = Color.green;
                tweakables.m_timingFeedback.text = "Perfect Timing";
            }
            else if ((yaw > -45 && yaw < -25) || (yaw < 45 && yaw > 25))
            {
                tweakables.m_timingFeedback.color = Color.yellow;
                tweakables.m_timingFeedback.text = "Good Timing";
            }
            else
            {
                tweakables.m_timingFeedback.color = Color.red;
                tweakables.m_timingFeedback.text = "Bad Timing";
            }
        }
    
        /// <summary>
        /// Compares tweakables.m_yaw against the hit-zone distance bounds: at or above the max
        /// reads early, at or below the min reads late, otherwise it asks for aim unless the
        /// trigger saw the ball.
        /// </summary>
        private void SwingFeedback(float yaw)
        {
            if (tweakables.m_swinged == true)
            {
                tweakables.m_hitFeedback.enabled = true;
                
                if (yaw >= tweakables.m_hitZoneMaxDistance)
                {
                    tweakables.m_hitFeedback.text = "Early Swing";            
                }
                else if (yaw <= tweakables.m_hitZoneMinDistance)
                {
                    tweakables.m_hitFeedback.text = "Late Swing";
                }
                else if (tweakables.m_ballHit == false)
                {
                    tweakables.m_hitFeedback.text = "Aim For The Ball";
                }
                else
                {
                    tweakables.m_hitFeedback.text = string.Empty;
                }
            }
        }
        
        /// <summary>
        /// FromToRotation maps (0,0,-1) onto the current reading; storing its inverse makes a later
        /// reading at the same pose come out along (0,0,-1), so its x and y measure tilt from this
        /// pose.
        /// </summary>
        private void calibrateAccelerometer()
        {
            Vector3 accelerator = Input.acceleration;
            Quaternion rotateQuaternion = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, -1.0f), accelerator);
            Matrix4x4 matrix4x4 = Matrix4x4.TRS(Vector3.zero, rotateQuaternion, new Vector3(1.0f, 1.0f, 1.0f));
            m_calibrationMatrix = matrix4x4.inverse;
        }
        
        private Vector3 getAccelerometer(Vector3 accelerator)
        {
            Vector3 accel = m_calibrationMatrix.MultiplyVector(accelerator);
            return accel;
        }        
    
        /// <summary>
        /// Restores everything for the next pitch; it also recalibrates the tilt to the current
        /// pose, so each pitch aims from how the device is held at reset.
        /// </summary>
        public void Reset()
        {
            playerAnim.Reset();
            m_bIsHit = false;
            m_bReset = false;
            m_bIsThrown = false;
            m_bIsSwinging = false;        
            m_missSwinging = false;
            m_hitPoint = 0.0f;
            m_hitDistance = 0.0f;
            
            m_direction.x = 0f;
            m_direction.y = 0f;
        
            m_maxDistance = 0;    
            // Only the y of the swipe points is reset, to mid-screen; x keeps the last pitch's
            // values until the next press and release overwrite them.
            m_enterHitArea.y = m_screenHeight/2f;
            m_exitHitArea.y = m_screenHeight/2f;
            NGUITools.SetActive(tweakables.m_hitTarget, true);
            m_hitTargetVect.x = UnityEngine.Random.Range(-50, 50);
            m_hitTargetVect.y = tweakables.m_hitTarget.transform.position.y;
            m_hitTargetVect.z = tweakables.m_hitTarget.transform.position.z;
            tweakables.m_hitTarget.transform.position = m_hitTargetVect;
            tweakables.m_reticule.transform.localPosition = m_reticuleOriginalLocalVector;
            
            // The multiplier survives only if the previous pitch hit the target; m_targetHit is
            // cleared further down, after this check.
            if (m_targetHit == false)
            {
                m_consecutiveHit = 1;
            }
            
            tweakables.m_multipliarFeedback.text = "x " + (m_consecutiveHit - 1).ToString();    
            
            // A press still held at the first touch is carried into the next pitch through
            // m_touchingWhileReset.
            if (m_touching == true && m_firstTouch == true)
            {
                tweakables.m_touchingWhileReset = true;
            }
            else
            {
                tweakables.m_touchingWhileReset = false;
            }
                
            //Calibrate the accelerometer value
            calibrateAccelerometer();
                
            m_bElapsedResetTime = 0.0f;    
            
            m_oldPos.y = 0f;        
            tweakables.m_swinged = false;
            tweakables.m_swingIsHit = false;
            tweakables.m_forceAppliedToBall = false;        
            
            tweakables.m_timingFeedback.enabled = false;
            tweakables.m_hitFeedback.enabled = false;
            
            m_targetHit = false;
            m_firstTouch = true;
            tweakables.m_ballHit = false;
            NGUITools.SetActive(tweakables.m_reticule, true);            
            m_timeSet = false;    
            
            tweakables.m_hitCoorSend = false;
            
            tweakables.m_gotEnterHitAreaBool = false;
            tweakables.m_gotExitHitAreaBool = false;
            
            NGUITools.SetActive(tweakables.m_strikeZone, true);            
            
            // The ball is moved back and its rigidbody put to sleep so it waits at the start until
            // the next ThrowBall.
            transform.position = m_vStartPos;
            transform.rotation = Quaternion.identity;    
            
            tweakables.m_smokeParticle.particleEmitter.enabled = false;
            
            rigidbody.Sleep();
            
        }    
    }
}
