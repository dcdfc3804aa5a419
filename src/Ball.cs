using UnityEngine;

/*!
@brief Ball class represents all the behavior of the ball in Swing.
*/
public class Ball : MonoBehaviour 
{
	// Public Events
	public event EventHandler BallFirstBounce;
	public event EventHandler StrikeZoneEntered;
	public event EventHandler StrikeZoneExited;
	// Public Delegates
	public delegate void EventHandler();
	// Private Variables
	private Vector3 m_vStartPos;
	private TrailRenderer m_trailRenderer;
	private Collider m_strikeZone;
	private bool m_bFirstBounce = true;
	public float ShadowScale {
		// A y scale of zero flattens the shadow onto the ground plane.
		set {m_ballShadow.transform.localScale = new Vector3(value, 0, value);}
	}
	// Public variables
	public Vector3 BallPosition{ get {return transform.position;}}
	public GameObject m_physicalObject;
	public GameObject m_ballShadow;
	public GameObject PhysicalBall {get {return m_physicalObject;}}
	public Collider StrikeZone { get {return m_strikeZone;} set {m_strikeZone = value;}}

	/*!
	Called by Unity when object enters the scene.
	*/
	void Start () 
	{
		m_trailRenderer = GetComponentInChildren<TrailRenderer>();
		// The start position is captured before Reset, which returns the ball here.
		m_vStartPos = transform.position;

		Reset();
		PhysicsSleep();
	}
	
	/*!
	Apply a velocity to the ball. Makes sure the iTween values are all stopped before adding velocity.
	\param vForce The velocity vector you would like applied.
	*/
	public void HitBall(Vector3 vForce)
	{
		// Tweens on this object and its children are stopped so the arc tweens on the physical
		// child cannot keep moving it while physics takes over.
		iTween.Stop(this.gameObject, true);
		m_physicalObject.rigidbody.isKinematic = false;
		m_physicalObject.rigidbody.velocity = Vector3.zero;
		// Clearing spin means a hit never inherits rotation from an earlier throw.
		m_physicalObject.rigidbody.angularVelocity = Vector3.zero;
		m_physicalObject.rigidbody.velocity = vForce;
	}
 
	/*!
	Use scripted values to tween the position of the ball during the animation.
	\param vTarget Target position vector
	\param arcHeight Height of the arc during the flight of the ball.
	\param throwTime Duration of the throw (animation).
	\param callBackObject Object you would like to recieve the callback.
	*/
	public void TweenToPositionArc(Vector3 vTarget, float arcHeight, float throwTime, GameObject callBackObject)
	{
		m_physicalObject.rigidbody.isKinematic = true;
		// Without a callback object, this ball receives TweenToPositionComplete and raises
		// BallFirstBounce itself.
		if(callBackObject == null)
		{
			callBackObject = this.gameObject;
		}
		// The child rises by arcHeight over the first half of throwTime and falls by the same
		// amount over the second half. Meanwhile the parent moves straight to vTarget, so the
		// child ends level with it. For example, throwTime 1.0 and arcHeight 2 give a 2-unit rise
		// over 0.5 s and a fall delayed by 0.5 s.
		iTween.MoveBy(m_physicalObject, iTween.Hash("y", arcHeight,
		                                            "time", throwTime/2f, 
		                                                "easeType", iTween.EaseType.easeOutQuad));
		iTween.MoveBy(m_physicalObject, iTween.Hash("y", -arcHeight, 
		                                            "time", throwTime/2f,
		                                                "delay", throwTime/2f, 
		                                                    "easeType", iTween.EaseType.easeInCubic));
		// Only this tween carries the completion callback, because it spans the full throwTime and
		// ends with both arc halves.
		iTween.MoveTo(this.gameObject, iTween.Hash("position", vTarget,
		                                            "time", throwTime,
		                                                    "easeType", iTween.EaseType.linear,
		                                                        "onComplete","TweenToPositionComplete",
		                                                        "onCompleteTarget",callBackObject));
	}
	
	/*!
	Use an iTween Path in the scene to tween this object.
	\param pathName Name of the iTween Path
	\param throwTime Duration of the animation.
	\param easeType an iTween EaseType parameter.
	\param callBackObject Object you would like to recieve the callback.
	*/
	public void TweenToPositionPath(string pathName, float throwTime, iTween.EaseType easeType, GameObject callBackObject)
	{
		m_physicalObject.rigidbody.isKinematic = true;
		if(callBackObject == null)
		{
			callBackObject = this.gameObject;
		}
		iTween.MoveTo(this.gameObject, iTween.Hash("path", iTweenPath.GetPath(pathName),
		                                            "time", throwTime,
		                                                    "easetype", easeType,
		                                                        "onComplete","TweenToPositionComplete",
		                                                        "onCompleteTarget",callBackObject));
	}
	
	/*!
	Called when a Tween (scripted animation) completes.
	*/
	public void TweenToPositionComplete()
	{
		// This fires at most once per Reset. If nothing is subscribed, the flag stays set and a
		// later completion can still raise it.
		if(m_bFirstBounce && BallFirstBounce != null)
		{
			m_bFirstBounce = false;
			BallFirstBounce();
		}
	}
	
	/*!
	Stops an Tween (scripted animation) in progress.
	*/
	public void StopTweenToPosition()
	{
		iTween.Stop(this.gameObject, true);
	}
	
   /*!
 	Called when the Unity collider trigger has been evaluated to true
    \param collider Collider that has been tiggered.
    */
  	public void HandleTriggerEnter(Collider collider)
	{
		// Only the assigned strike zone raises events. While StrikeZone is unset, no collider
		// matches.
		if(StrikeZoneEntered != null && collider == m_strikeZone)
		{
			StrikeZoneEntered();
		}
	}

   /*!
 	Called when the Unity collider trigger has been evaluated to false
    \param collider Collider that has been tiggered.
    */
	public void HandleTriggerExit(Collider collider)
	{
		if(StrikeZoneExited != null && collider == m_strikeZone)
		{
			StrikeZoneExited();
		}
	}
	
	/*!
	Manually sets the position of the object. This also zeros out the localPosition of the child physical object.
	\param vPos Position vector you would like the object to set to.
	*/
	public void SetPosition(Vector3 vPos)
	{
		transform.position = vPos;
		// Zeroing the child drops any offset left by a previous arc or hit, so the next throw
		// starts level with the parent.
		m_physicalObject.transform.localPosition = Vector3.zero;
	}
	
	/*!
	Manually sets the rotation of the object. This also sets the localRotation of the child physical object.
	\param qRot Rotation you would like the object to set to.
	*/
	public void SetRotation(Quaternion qRot)
	{
		transform.rotation = qRot;
		m_physicalObject.transform.localRotation = qRot;
	}
	
	/*!
	Sleeps the rigid body by making it kinematic and calling the Sleep function.
	*/
	public void PhysicsSleep()
	{
		m_physicalObject.rigidbody.isKinematic = true;
		m_physicalObject.rigidbody.Sleep();
	}
	
	/*!
	Turns the trail effect on and off for the rigid body. Very useful for throwing as physics
	trail effect calculation is super heavy. So the trail only works during the throw.
	\param bEnabled Turns the trail effect on and off.
	*/
	public void SetBallTrailEnabled(bool bEnabled)
	{
		m_trailRenderer.enabled = bEnabled;
	}

	/*!
	Returns the ball, the object, and the physics object to their starting positions. This also
	fully stops physics and turns off the trail feader. Very useful for knowing you are in the right
	state to start throwing the ball again. Or restting strike counts (and state).
	*/
	public void Reset()
	{
		// Tweens must stop before repositioning, or a running tween would move the ball away from
		// the start position again.
		iTween.Stop(this.gameObject, true);
		m_bFirstBounce = true;
		SetPosition(m_vStartPos);
		SetRotation(Quaternion.identity);
		m_physicalObject.rigidbody.isKinematic = true;
		m_trailRenderer.enabled = false;
		m_ballShadow.renderer.enabled = false;
	}
	
	/*!
	Enables ball visibility (for instance on a miss).
	*/
	public void Show()
	{
    	m_physicalObject.renderer.enabled = true;
		m_ballShadow.renderer.enabled = true;
	}
    	
	/*!
	Hides the visibility (for instance on a hit).
	*/
	public void Hide()
	{
		m_trailRenderer.enabled = false;
    	// Show does not turn the trail back on. Call SetBallTrailEnabled for that.
    	m_physicalObject.renderer.enabled = false;
		m_ballShadow.renderer.enabled = false;
	}
}
