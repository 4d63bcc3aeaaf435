/*
 * Drives one thrown ball from the hand to its removal. Init and CreateBall park the ball
 * kinematically at the hand. Shoot then launches it with a physics impulse, while Strike makes it
 * follow a 50-point path. UpdateBall runs each tick: it steps the ball along that path, raycasts
 * ahead and calls SetDynamic to hand over to physics on contact or near the path's end. Action
 * triggers the type-specific special (Puff, Impact or Dissolve), whose progress is kept in
 * m_ActionPhase. ThisIsTheEnd and DeleteAssets spawn a disappear effect and destroy the objects.
 */
using System;
using UnityEngine;

public class Ball : MonoBehaviour
{
	/// <summary>
	/// Used to enlarge the ball itself by 1.5 when Shoot or Strike launches it, and also as a
	/// factor in the shadow scale in Init and in the puffer shadow in UpdateBall.
	/// </summary>
	private const float BALL_SHADOW_SCALE_MULTY = 1.5f;

	/// <summary>
	/// Only sets the state; Init refuses to run unless the state is still STATE_UNINITALIZED.
	/// </summary>
	public Ball()
	{
		m_BallState = BallState.STATE_UNINITALIZED;
	}

	//------------
	private Vector3 m_FireAngle;
	/// <summary>
	/// Fixed-time stamp refreshed at the start of every UpdateBall; IsStationary and GetAnimFrame
	/// measure against it.
	/// </summary>
	private float m_CurrentTime;
	private float m_InitTime;
	/// <summary>
	/// 0 means moving; otherwise it is the fixed time when speed first dropped to 0.1 or below.
	/// </summary>
	private float m_StationaryTime;
	private float m_Velocity;
	/// <summary>
	/// m_DefaultLocalPos keeps the hand-parent's local position from CreateBall; m_LocalPos is the
	/// same position plus a small fixed offset.
	/// </summary>
	public Vector3 m_LocalPos, m_DefaultLocalPos;
	/// <summary>
	/// Collision sounds are suppressed until 0.2 s after this time; a ground bounce pushes it 2.5 s
	/// further ahead.
	/// </summary>
	private float m_LastFloorBounce;
	
	/// <summary>
	/// While non-null, UpdateBall positions the kinematic ball along these 50 points; SetDynamic
	/// sets it to null to hand the ball over to physics.
	/// </summary>
	private Vector3[] m_StrikePath;
	private GameObject m_TargetObject;
	private float m_StrikeBeginTime;
	/// <summary>
	/// Position before the latest path step; SetDynamic launches along the direction from here to
	/// the current position.
	/// </summary>
	private Vector3 m_LastActualPos;
	private Vector3 m_lastVelocity;
	/// <summary>
	/// Four rays cast around the current path point toward the next one; OnDrawGizmos reuses them
	/// for drawing.
	/// </summary>
	private Ray[] m_DebugRay;

	/// <summary>
	/// 0 means no special used yet, 1 means the special is starting (bomb blast, puffer inflating),
	/// 2 means it is running (impact launched, puffer rising), and 3 means an impact ball went
	/// physical before its special was used.
	/// </summary>
	public int m_ActionPhase;
	private float m_ActionInitTimeStamp;
	/// <summary>
	/// Randomly chosen in Init within 1.3 to 3.3; only the path speed of bomb-cluster balls uses
	/// it.
	/// </summary>
	private float m_SpeedMultiplier = 1f;
	
	private GameObject m_Shadow;
	
	/// <summary>
	/// Launch point recorded by Shoot; once the ball is 0.12 away, UpdateBall enables the collider
	/// and resets this to zero, which means no pending check.
	/// </summary>
	private Vector3 m_PipeOutDelay = Vector3.zero;
	/// <summary>
	/// Set by Puff when the ball is still within 0.7 of Buzz; UpdateBall fires ForcedPuff once that
	/// distance is exceeded.
	/// </summary>
	private bool m_DelayedAction;
	/// <summary>
	/// -1 means not armed; the first ground hit of a puffer sets it 4 s ahead, and the ball ends
	/// then if its special is still unused.
	/// </summary>
	private float m_PufferBallSlopingFloorEndTime = -1; 
	
	/// <summary>
	/// Shared by all balls; each Init takes the next value as m_MyId.
	/// </summary>
	private static int m_BallCnt;
	private int m_MyId;
	/// <summary>
	/// Stays true until an ice ball has played its impact effect once; DeleteAssets skips the
	/// disappear effect after that.
	/// </summary>
	private bool m_IceBallInpactSound = true;
	
	/// <summary>
	/// Lifecycle: Init gives INITIALIZED, CreateBall gives PENDING (in hand), Shoot, Strike and
	/// Enable give SHOT, Disable gives DISABLED and DeleteAssets gives RELEASED. IsStationary also
	/// drops back to PENDING.
	/// </summary>
	public enum BallState
	{
		STATE_UNINITALIZED,
		STATE_INITIALIZED,
		STATE_PENDING,
		STATE_SHOT,
		STATE_DISABLED,
		STATE_RELEASED
	}
	/// <summary>
	/// Set only when DeleteAssets really destroyed the objects, so a bomb that merely started
	/// exploding can still be ended later.
	/// </summary>
	private bool m_IWasTerminatedOnce = false;
	/// <summary>
	/// 0 means no scheduled end; TerminateThis sets it only while it is still 0, so the first
	/// request wins.
	/// </summary>
	private float m_TerminateBallAt = 0;
	
	public InfoManager.BallType m_BallType {get;private set;}
	public BallState m_BallState {get;private set;}
	/// <summary>
	/// Player-triggered special, accepted only while the ball is SHOT; types without a special
	/// return false. On success the action button visibility is reduced.
	/// </summary>
	public bool Action()
	{
		if (m_BallState != BallState.STATE_SHOT)
			return false;
		
		bool result = false;
		switch (m_BallType)
		{
		case InfoManager.BallType.TYPE_PufferBall:
			GUI_BallCounter.GetInstance().IngameActivity(3f);
			result = Puff();
			if (result)
				SfxManager.GetInstance().Play(SfxManager.Sounds.TS_PufferFloat_1a, addPitch:0.8f);
			break;
		
		case InfoManager.BallType.TYPE_ImpactBall:
			GUI_BallCounter.GetInstance().IngameActivity(3f);
			result = Impact();
			if (result)
			{
				AlienManager.GetInstance().SetAliensVulneable();
				SfxManager.GetInstance().Play(SfxManager.Sounds.TS_ChopperAccel_1a, addPitch:0.8f);
			}
			break;
		
		case InfoManager.BallType.TYPE_BombBall:
			GUI_BallCounter.GetInstance().IngameActivity(3f);
			result = Dissolve();
			break;
		}
		
		if (result)
			ActionGUIManager.GetInstance().DecreaseActionButtonVisibility();
		
		return result;
	}
	
	/// <summary>
	/// Places the shadow on the floor plane (y = 0.01) under the ball on every UpdateBall. Before
	/// any special, alpha is 1 for a puffer and 0.8 otherwise. After a special starts, alpha comes
	/// from the child's scale and height: a child scale magnitude of 10 at y = 1 gives 10 * 1^0.7 *
	/// 0.01 = 0.1. Alpha is clamped to 0 to 1.
	/// </summary>
	private void SetShadowPosition()
	{	
		Vector3 pos_shadow = this.transform.position;
		
		if (!m_Shadow.renderer.enabled)
			m_Shadow.renderer.enabled = true;
			
		float alpha;
		
		if (m_ActionPhase < 1)
			alpha = m_BallType == InfoManager.BallType.TYPE_PufferBall ? 1f : 0.8f;
		else
		{
			alpha = 0;
			if (m_BallState == BallState.STATE_SHOT)
				alpha = transform.GetChild(0).localScale.magnitude*Mathf.Pow(2f-transform.position.y,0.7f)*0.01f;
			alpha = Mathf.Clamp(alpha, 0f, 1f);
		}	

		m_Shadow.renderer.material.SetColor("_TintColor",new Vector4(0.5f,0.31640625f,0.03125f,alpha));  //shadow colour
		pos_shadow.y = 0.01f;
		// Sets a fixed world rotation so the ball's spin, inherited through parenting, does not
		// turn the shadow.
		m_Shadow.transform.rotation = Quaternion.AngleAxis(90f, Vector3.left);
		
		if (m_BallType == InfoManager.BallType.TYPE_PufferBall){
			// Moves the puffer shadow 0.1 horizontally toward the camera.
			Vector3 add = (Camera.main.transform.position - pos_shadow).normalized;
			add.y = 0f;
			pos_shadow += add*0.1f;
		}
		m_Shadow.transform.position = pos_shadow;
	}
	
	/// <summary>
	/// One-time setup that returns early once run. The shadow is scaled by 1.8 divided by the
	/// ball's own scale magnitude; for a localScale of (1,1,1), the magnitude is about 1.732,
	/// giving about 1.04. The rigidbody stays kinematic so the ball rides the hand.
	/// </summary>
	public void Init(InfoManager.BallType type)
	{
		if (m_BallState != BallState.STATE_UNINITALIZED)
			return;

		m_MyId=m_BallCnt++;

		m_DebugRay = new Ray[4];
		
		m_Shadow = (GameObject)Instantiate(Resources.Load("Prefabs/Game_Logic/Ball_shadow", typeof(GameObject)));
		m_Shadow.transform.parent = this.transform;
		m_Shadow.transform.localScale = Vector3.one* (type == InfoManager.BallType.TYPE_PufferBall ? 1f : 1f) / transform.localScale.magnitude
			*1.2f*BALL_SHADOW_SCALE_MULTY;
		m_Shadow.renderer.material.color = new Vector4(1,1,1,0);
		m_Shadow.renderer.enabled = false;
		
		m_BallType = type;
		m_ActionPhase = 0;
		
		this.SetVisibility(true);	
		
		rigidbody.isKinematic = true;
		// CreateBall only proceeds in STATE_INITIALIZED, so this must come before the call below.
		m_BallState = BallState.STATE_INITIALIZED;
		
		m_SpeedMultiplier = UnityEngine.Random.value*2f+1.3f;
			
		CreateBall();		
	}
	
	/// <summary>
	/// Physics launch without path steering. It detaches the hand parent and sets the position to
	/// pos. Power comes from GetDynamicPower (which may swap colliders), or from 0.01 times the
	/// spacing between path points 1 and 2 when a path exists. With power 10 and force 1, the
	/// velocity change is 10 along direction plus 0.5 upward.
	/// </summary>
	public void Shoot(Vector3 pos, Vector3 direction, float force = 1.0f)
	{
		m_BallState = BallState.STATE_SHOT;
		
		SfxManager.GetInstance().Play(SfxManager.Sounds.TS_BallFly_1a, addPitch:0.8f);
		
		transform.parent.parent = null;
		transform.localPosition = Vector3.zero;
		transform.position = pos;
		
		// Starts the 0.2 s window in which collision sounds stay silent.
		m_LastFloorBounce = Time.time;
		
		rigidbody.isKinematic = false;
		float power = GetDynamicPower(tag);
		if (m_StrikePath != null)
			power = (m_StrikePath[2] - m_StrikePath[1]).magnitude*0.01f;
		else
		{
			m_PipeOutDelay = transform.position;
		}	
		Vector3 pod = direction.normalized * power * force +
			Vector3.up*0.05f*power*force;
		transform.localScale = transform.localScale * (BALL_SHADOW_SCALE_MULTY);	
		
		gameObject.transform.rigidbody.AddForce(pod, ForceMode.VelocityChange);	
	}
	
	void Start ()
	{
	}
	
	/// <summary>
	/// Runs only in STATE_INITIALIZED and moves the state to PENDING. It zeroes the parent and ball
	/// transforms before parenting to the hand, so the ball sits exactly at the hand position plus
	/// the offset below. The parent's rotation depends on the ball type.
	/// </summary>
	private void CreateBall()
	{
		if (m_BallState != BallState.STATE_INITIALIZED)
			return;
		
		m_InitTime = Time.fixedTime;
		m_StationaryTime = 0;
		
		m_BallState = BallState.STATE_PENDING;
		
		transform.parent.position = Vector3.zero;
		transform.parent.rotation = Quaternion.identity;
		transform.rotation = Quaternion.identity;
		transform.position = Vector3.zero;	
		transform.parent.position = BuzzManager.GetInstance().GetHandPos();
		transform.parent.parent = BuzzManager.GetInstance().GetHandParent();
		m_DefaultLocalPos = m_LocalPos = transform.parent.localPosition;
		
		m_LocalPos += new Vector3(-0.01918f, +0.04223f, 0.00714f);
		transform.parent.localPosition = m_LocalPos;
		
		switch (m_BallType)
		{
		case InfoManager.BallType.TYPE_ImpactBall:
			transform.parent.localRotation = Quaternion.Euler(new Vector3(300f,0f,289f));
			break;
		case InfoManager.BallType.TYPE_BombBall:
			transform.parent.localRotation = Quaternion.AngleAxis(297, Vector3.up);
			break;
		default:
			transform.parent.localRotation = Quaternion.AngleAxis(120f, new Vector3(0.6f,0.6f,0f));
			break;
		}
		
	}
	
	/// <summary>
	/// Rewrites the rest of the path after an impact special. It pushes the current point deeper
	/// into the screen, by the fraction of the path left times the path length times 0.3. From
	/// there the path continues in a straight line, extrapolated up to about 10 times that shift.
	/// If GetElementSize returns 50, last is 48; at offset 12.6, index 12 is used, n = 35, and
	/// points 12 to 46 are replaced.
	/// </summary>
	private void ModifyCurveForImpact()
	{
		if (m_StrikePath == null)
			return;
		

		// The heavier mass stays in effect once SetDynamic turns the ball physical.
		rigidbody.mass = 150f;
		
		float center = GetCurveOffset() + 1f;
		Vector3 position = m_StrikePath[(int)center];
		
		Vector3 screenspace = Camera.main.WorldToScreenPoint(position);
		int last = SlingManager.GetInstance().GetElementSize()-2;
		
		float dz = ((last-center)/last) *(m_StrikePath[last]-m_StrikePath[0]).magnitude*1f;
		dz*=0.3f;
		screenspace.z+=dz;
		
		
		Vector3 newpos = Camera.main.ScreenToWorldPoint(screenspace);
		
		int n = (int)(last-center);
		for(int i=0;i<n;++i)
		{
			float w = (float)i/(float)n;
			w*= 10f;
			Vector3 endpoint = w*(newpos-position)+position;
			// Keeps the rewritten path at least 0.2 above the floor.
			if (endpoint.y < 0.2f)
				endpoint.y = 0.2f;
				
			m_StrikePath[i + (int)center] = endpoint;
		}
	}
	
	/// <summary>
	/// Interpolates linearly between neighbouring path points, lifted by 0.05. Offset 3.25 lies 25%
	/// of the way from point 3 to point 4. The index is capped at size-2 so that rounded+1 stays
	/// valid; with size 50, offset 60.5 gives the midpoint of points 48 and 49.
	/// </summary>
	private Vector3 GetPointOnCurve(float offset)
	{
		int rounded = (int)offset;
		offset-=rounded;
		
		if (rounded > SlingManager.GetInstance().GetElementSize()-2)
			rounded = SlingManager.GetInstance().GetElementSize()-2;
	
		return  m_StrikePath[rounded] + (m_StrikePath[rounded+1]-m_StrikePath[rounded])*offset + 
				Vector3.up*0.05f;
	}
	
	/// <summary>
	/// Speed for the switch to physics: 10 by default, 7 for an impact ball unless its phase is 2,
	/// 2.5 for a cluster and 5 for a puffer. As a side effect, it moves collision to the child
	/// collider for normal and ice balls hitting ground, and for puffers always.
	/// </summary>
	public float GetDynamicPower(string alttag)
	{
		
		float power = 10f;
		switch (m_BallType)
		{
		case InfoManager.BallType.TYPE_Normal:			
			if(alttag =="GroundTag" && transform.GetChild(0).collider != null)
			{
				transform.GetChild(0).collider.enabled=true;
				gameObject.collider.enabled = false;
			}
			break;
		case InfoManager.BallType.TYPE_IceBall:			
			if(alttag =="GroundTag" && transform.GetChild(0).collider != null)
			{
				transform.GetChild(0).collider.enabled=true;
				gameObject.collider.enabled = false;
				Debug.Log(" *IceBall* GetDynamicPower("+alttag+"); at:"+Time.time);
			}
			break;
		case InfoManager.BallType.TYPE_ImpactBall:
			if (m_ActionPhase!=2)
				power = 7f;
			break;
		case InfoManager.BallType.TYPE_BombCluster:
			power = 2.5f;
			break;
		case InfoManager.BallType.TYPE_PufferBall:
			power = 5f;
			if(transform.GetChild(0).collider != null)
			{
				transform.GetChild(0).collider.enabled=true;
				gameObject.collider.enabled=false;
			}
			break;
		}
		
		return power;
	}
	
	/// <summary>
	/// Hands the ball from path or hand to physics. It returns early if the ball is already
	/// physical with no path, so repeated contacts add no further impulse. The impulse is 80% of
	/// power along the last path step plus 5% upward.
	/// </summary>
	public void SetDynamic(string tag="")
	{
		if (!rigidbody.isKinematic && m_StrikePath == null)
			return;
		
		m_StrikePath = null;
			
		float power = GetDynamicPower(tag);
		
		Vector3 pod = (transform.position - m_LastActualPos).normalized * power +  
			Vector3.up*0.05f*power;
		
		if (m_BallType == InfoManager.BallType.TYPE_ImpactBall)
		{
			transform.Find("FX_ImpactBall").gameObject.active = false;
			// An impact ball that goes physical before its special is used forfeits it (phase 3).
			if(m_ActionPhase==0)
			{
				m_ActionPhase = 3;
				ActionGUIManager.GetInstance().DecreaseActionButtonVisibility();
			}
		}		
		
		if (rigidbody.isKinematic && !(m_BallType == InfoManager.BallType.TYPE_PufferBall && m_ActionPhase!=0))
		{
			// The constant upward force offsets 70% of the puffer's weight while its special is
			// unused.
			if (m_BallType == InfoManager.BallType.TYPE_PufferBall && m_ActionPhase==0)
			{	
				gameObject.AddComponent<ConstantForce>();
				constantForce.force = Vector3.up *Physics.gravity.magnitude*rigidbody.mass*0.7f;
				
			}
			rigidbody.isKinematic = false;
			gameObject.transform.rigidbody.AddForce(pod*0.8f, ForceMode.VelocityChange);
		}
		else
		{
			if (m_BallType != InfoManager.BallType.TYPE_ImpactBall)
				rigidbody.isKinematic = false;
		}
	}
	
	/// <summary>
	/// Converts time since Strike into a path index at one point per 0.04 s, scaled by type. For
	/// example, 1 s after a bomb strike gives 25 * 0.4 = 10.
	/// </summary>
	public float GetCurveOffset()
	{
		float center = (Time.time - m_StrikeBeginTime)/0.04f;
		
		switch (m_BallType)
		{
		case InfoManager.BallType.TYPE_BombBall:
			center *= 0.4f;
			break;
		case InfoManager.BallType.TYPE_BombCluster:
			center *= m_SpeedMultiplier;
			break;
		case InfoManager.BallType.TYPE_PufferBall:
			center *= 0.32f;
			break;
		case InfoManager.BallType.TYPE_ImpactBall:
			center *= 0.4f;
			break;
		}
		
		return center;
	}

	/// <summary>
	/// Per-tick driver. It returns false once the ball has been ended, otherwise true, including
	/// when the ball is not SHOT. Each exit check runs before the path step, so an ended ball is
	/// never moved again.
	/// </summary>
	public bool UpdateBall()
	{
		m_CurrentTime = Time.fixedTime;
		if (m_BallState != BallState.STATE_SHOT)
			return true;
		
		if (m_DelayedAction)
		{
			Vector3 buzzToBall = this.transform.position - BuzzManager.GetInstance().transform.position;
			if (buzzToBall.magnitude > 0.7f)
			{
				m_DelayedAction = false;
				ForcedPuff();
			}
		}
		
		// Ends any ball that is more than 15 from Buzz or below y = -0.2.
		if ((this.transform.position - BuzzManager.GetInstance().transform.position).magnitude  > 15f  || 
			this.transform.position.y<-0.2f)
		{
			if (m_BallType== InfoManager.BallType.TYPE_IceBall)
				InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.FREEZE_BREEZE,1f);
			ThisIsTheEnd();
			return false;
		}
		
		if (m_PufferBallSlopingFloorEndTime>0)
		{
			if (m_PufferBallSlopingFloorEndTime<Time.time && m_ActionPhase==0)
			{
				ThisIsTheEnd();
				return false;
			}
		}
		if (m_TerminateBallAt> 0)
		{
			if (m_TerminateBallAt<Time.time)
			{
				Debug.Log(" Terminate ball at: "+ Time.time);
				ThisIsTheEnd();
				return false;
			}
		}
		
		if (m_PipeOutDelay != Vector3.zero)
		{
			float distance = (m_PipeOutDelay - transform.position).magnitude;
			if (distance >= 0.12f)
			{
				gameObject.collider.enabled = true;
				m_PipeOutDelay = Vector3.zero;
			}
		}
			
		// A puffer pops 2 s after its special began, measured from the start of phase 1.
		if (m_BallType == InfoManager.BallType.TYPE_PufferBall && m_ActionPhase >= 2 && Time.time - m_ActionInitTimeStamp > 2f)
		{
			ThisIsTheEnd();
			if (ScoreManager.GetInstance().m_DoIngameSfx)
				SfxManager.GetInstance().Play(SfxManager.Sounds.TS_PufferPop_1a, addPitch:0.8f);
			return false;
		}
		
		// Phase 1 lasts 0.18 s. A puffer's child grows from scale 14.04 at the start to 35.1 at
		// the end, since 3 * 1.3 * 1.2 = 4.68.
		if (m_ActionPhase == 1)
		{	
			if (Time.time-m_ActionInitTimeStamp < 0.18f)
			{
				switch (m_BallType)
				{	
				
				case InfoManager.BallType.TYPE_PufferBall:
				{
					float delta = (Time.time-m_ActionInitTimeStamp)/0.18f;
					float scale = (30f*delta*0.15f+3f)*3f*1.3f*1.2f;
					transform.GetChild(0).transform.localScale = new Vector3(scale, scale, scale*1.2f);
					transform.GetChild(0).transform.rotation = Quaternion.AngleAxis(90f, Vector3.left);
					break;
				}
				}
			}	
			else
			{
				// After 0.18 s, a bomb ends, so its blast trigger exists only during that window.
				// A puffer gets an upward force of 2.8 times its weight and rises.
				m_ActionPhase = 2;
				switch (m_BallType)
				{
				case InfoManager.BallType.TYPE_BombBall:
					ThisIsTheEnd();
					return false;
				
				case InfoManager.BallType.TYPE_PufferBall:
					gameObject.AddComponent<ConstantForce>();
					constantForce.force = Vector3.up*Physics.gravity.magnitude*rigidbody.mass*2.8f;
					constantForce.torque = Vector3.forward*Physics.gravity.magnitude*rigidbody.mass*0.001f;
					break;
				}
			}
		}
		
		if (m_ActionPhase > 0 && m_BallType == InfoManager.BallType.TYPE_PufferBall)
		{
			// The puffer shadow grows with the child's scale and shrinks with height, capped at
			// 50.
			float scale = Mathf.Min(transform.GetChild(0).localScale.magnitude*Mathf.Pow(3f-transform.position.y,1.3f)*0.1f* BALL_SHADOW_SCALE_MULTY, 50);
			
			m_Shadow.transform.localScale = Vector3.one * scale;

		}
		
		transform.parent.parent = null;
		if (m_StrikePath != null)
		{			
			float center = GetCurveOffset();
		
			// Kept before moving so SetDynamic can derive the launch direction.
			m_LastActualPos = transform.position;
			
			Vector3 replacement;
			if(m_BallType == InfoManager.BallType.TYPE_ImpactBall && m_ActionPhase==2)
				replacement = GetPointOnCurve(center);
			else
				replacement = GetPointOnCurve(center);

			if (m_BallType == InfoManager.BallType.TYPE_ImpactBall)
			{			
					transform.rotation = Camera.main.transform.rotation*
					Quaternion.AngleAxis(90f,Vector3.right);
			}
			else
				transform.rotation = Quaternion.AngleAxis(
					(Time.time - m_StrikeBeginTime)*400, 
					(Camera.main.transform.up-Camera.main.transform.right));
				
			// Four rays are cast, offset 0.05 up, down, left and right, each 0.8 long, against the
			// listed layers. The loop stops at the first hit, so later entries stay empty.
			RaycastHit[] hits = new RaycastHit[4];
			
			Quaternion rot = Quaternion.LookRotation(GetPointOnCurve(center) , GetPointOnCurve(center+1));
			m_DebugRay[0] = new Ray(replacement + rot*Vector3.up*0.05f, GetPointOnCurve(center+1) - replacement);
			m_DebugRay[1] = new Ray(replacement + rot*Vector3.down*0.05f, GetPointOnCurve(center+1) - replacement);
			m_DebugRay[2] = new Ray(replacement + rot*Vector3.left*0.05f, GetPointOnCurve(center+1) - replacement);
			m_DebugRay[3] = new Ray(replacement + rot*Vector3.right*0.05f, GetPointOnCurve(center+1) - replacement);
			
			transform.position = replacement;
			
			bool[] collided = new bool[4];
			for(int i=0;i<4;i++)
			{
				collided[i] = Physics.Raycast(m_DebugRay[i], out hits[i], 0.8f, 
					(1 << LayerMask.NameToLayer("Focus") |
					1 << LayerMask.NameToLayer("PHX_Active") |
					1 << LayerMask.NameToLayer("PHX_BallGround") |
					1 << LayerMask.NameToLayer("PHX_Static")));
				if (collided[i])
					break;
			}
			
			// Switches to physics on a ray hit while kinematic, or when the offset passes size-3
			// and the path is nearly used up.
			if (
				(collider.rigidbody.isKinematic && (collided [0] || collided [1] || collided [2] || collided [3])) || 
				center>SlingManager.GetInstance().GetElementSize() - 3
				)
			{
				// The index of the first hit, or 3 when nothing was hit; that entry's collider is
				// then null, and SetDynamic gets an empty tag.
				int assumed_hit = (collided[0])?0:((collided[1])?1:((collided[2])?2:3) );
				
				if (hits[assumed_hit].collider != null)
				{
					// Static and ball-ground hits pass GroundTag, which triggers the collider
					// swap. An impact ball with an active special only turns physical on kinematic
					// or hinged bodies.
					if (hits[assumed_hit].collider.gameObject.layer == LayerMask.NameToLayer("PHX_Static") ||
						hits[assumed_hit].collider.gameObject.layer == LayerMask.NameToLayer("PHX_BallGround")
						)
					{
						SetDynamic("GroundTag");
					}
					else if (!(m_BallType == InfoManager.BallType.TYPE_ImpactBall && m_ActionPhase!=0) ||
						((hits[assumed_hit].collider.rigidbody != null && hits[assumed_hit].collider.rigidbody.isKinematic)||
						 (hits[assumed_hit].collider.transform.hingeJoint != null) ||
						 (hits[assumed_hit].collider.transform.parent != null && hits[assumed_hit].collider.transform.parent.hingeJoint != null))
						)
						SetDynamic(hits[assumed_hit].collider.tag);
				}
				else
				{
					SetDynamic(string.Empty);
				}

				// Aliens are not notified by an impact ball in phase 1 or 2.
				if (m_ActionPhase == 0 || (m_ActionPhase == 3 && m_BallType == InfoManager.BallType.TYPE_ImpactBall) ||
					m_BallType != InfoManager.BallType.TYPE_ImpactBall)
				{
					//inform objects:
					for(int i=0;i<4;i++)
					{
					if (hits[i].collider == null)
						continue;
					
					AlienTrigger at = hits[i].collider.gameObject.GetComponent<AlienTrigger>();
					if (at)
						at.ShootedBallNotify();
					
					Alien a = hits[i].collider.gameObject.GetComponent<Alien>();
					if (a)
						a.ShootedBallNotify();
					}
				}
				
				
				if (hits[assumed_hit].collider)
				{
					Block b = hits[assumed_hit].collider.gameObject.GetComponent<Block>();
					if (b)
					{
						// Blocks are told only about a plain hit or a forfeited impact ball;
						// trains always.
						if (m_ActionPhase == 0 || (m_BallType == InfoManager.BallType.TYPE_ImpactBall && m_ActionPhase==3))
							b.ShootedBallNotify(m_BallType);
					}
					Train t = hits[assumed_hit].collider.gameObject.GetComponent<Train>();
					if (t)
						t.ShootedBallNotify();
				}
			}	
		}
		
		m_lastVelocity = rigidbody.velocity;
		
		m_Velocity = gameObject.transform.rigidbody.velocity.magnitude;  
		// The first physical tick at speed 0.1 or below stamps the time; any faster tick clears
		// it.
		if (!rigidbody.isKinematic && m_Velocity <= 0.1f && m_StationaryTime == 0.0f)
		{
			m_StationaryTime = m_CurrentTime;
		}
		else if (m_Velocity > 0.1f && m_StationaryTime != 0.0f)
		{
			m_StationaryTime = 0.0f;
		}
		
		SetShadowPosition();
		return true;
	}
	
	/// <summary>
	/// Returns the cached velocity, or the live rigidbody velocity when the cache is zero (for
	/// example after Disable).
	/// </summary>
	public Vector3 GetLastVelocity()
	{
		if(m_lastVelocity != Vector3.zero)
		{
			return m_lastVelocity;
		}
		else
		{
			Debug.Log("; V1= "+m_lastVelocity);
			return rigidbody.velocity;
		}
	}

	public Vector3 GetPosition()
	{
		return gameObject.transform.position;
	}
	
	/// <summary>
	/// True after more than 1 s of fixed time at rest. It also drops the state to PENDING, so
	/// UpdateBall stops processing the ball.
	/// </summary>
	public bool IsStationary()
	{
		if (m_StationaryTime != 0.0f && m_CurrentTime - m_StationaryTime > 1.0f)
		{
			m_BallState = BallState.STATE_PENDING;
			rigidbody.angularDrag = 100;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Path-following launch. It copies the first 50 points, so path must hold at least that many,
	/// and GetCurveOffset starts counting from the Strike time. An impact ball swaps its first and
	/// second inner model.
	/// </summary>
	public void Strike(Vector3[] path, Vector3 targetpos, GameObject target)
	{
		m_BallState = BallState.STATE_SHOT;
		
		switch (m_BallType)
		{
		case InfoManager.BallType.TYPE_IceBall:
			break;
		case InfoManager.BallType.TYPE_PufferBall:
			SfxManager.GetInstance().Play(SfxManager.Sounds.TS_PufferThrow_1a, addPitch:0.8f);
			break;
		case InfoManager.BallType.TYPE_ImpactBall:
			SfxManager.GetInstance().Play(SfxManager.Sounds.TS_ChopperThrow_1a, addPitch:0.8f);
			transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject.active = false;
			transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject.active = true;
			break;
		case InfoManager.BallType.TYPE_BombBall:
			SfxManager.GetInstance().Play(SfxManager.Sounds.TS_BombThrow_1a, addPitch:0.8f);
			SfxManager.GetInstance().PlayDelayedSound(
				SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_BombsAway_1a_en),0.5f);
			break;
		default:
			SfxManager.GetInstance().Play(SfxManager.Sounds.TS_BallFly_1a, addPitch:0.8f);
			break;
		}
		transform.localScale = transform.localScale * (BALL_SHADOW_SCALE_MULTY);
		
		m_StrikePath = new Vector3[50];
		for(int i=0;i<50;++i)		
			m_StrikePath[i] = path[i];
		m_TargetObject = target;
		m_StrikeBeginTime = Time.time;

		BallManager.GetInstance().SetAllPhysics(transform, true);
	}
	
	/// <summary>
	/// Unregisters the ball, then deletes it. For an unexploded bomb, DeleteAssets starts the blast
	/// and returns false, so the guard stays open and the call from UpdateBall when phase 1 ends
	/// destroys the ball.
	/// </summary>
	public void ThisIsTheEnd()
	{
		if (m_IWasTerminatedOnce)
		{
			Debug.Log("this("+this.gameObject.name+") ball was allready terminated once; at:"+Time.time);
			return;
		}
		BallManager.GetInstance().Forgot(this);
		m_IWasTerminatedOnce = DeleteAssets();
	}
	
	/// <summary>
	/// Schedules the end _sec from now; UpdateBall acts only once the time is strictly past it. An
	/// ice ball plays its impact effect only once.
	/// </summary>
	public void TerminateThis(float _sec = 0)
	{
		if (m_TerminateBallAt == 0)
		{
			m_TerminateBallAt = Time.time + _sec;
		}
		if (m_BallType == InfoManager.BallType.TYPE_IceBall && m_IceBallInpactSound)
		{
			SfxManager.GetInstance().Play(SfxManager.Sounds.TS_FreezeImpact_1a, addPitch:0.8f);
			m_IceBallInpactSound = false;
			IceBallImpact(false);
		}
	}
	
	/// <summary>
	/// byPipe skips reducing the button. An unexploded bomb is detonated instead of removed. The
	/// effect depends on the state: SHOT balls get a puffer, normal or no effect (for ice after
	/// impact), and any other state gets the hand effect. Unity's Destroy takes effect later, so
	/// setting the state afterward still works.
	/// </summary>
	public bool DeleteAssets(bool byPipe = false)
	{
		if (!byPipe && m_ActionPhase==0 && m_BallType!= InfoManager.BallType.TYPE_Normal 
			&& m_BallType!= InfoManager.BallType.TYPE_IceBall)
			ActionGUIManager.GetInstance().DecreaseActionButtonVisibility();
			
		if (m_BallType == InfoManager.BallType.TYPE_BombBall && m_ActionPhase==0)
		{
			Dissolve();
			return false;
		}
		
		ActionGUIManager.GetInstance().ShowAimingTutorial();
		SfxManager.GetInstance().Stop(SfxManager.Sounds.TS_BallFly_1a);	
		
		if (m_BallState == BallState.STATE_SHOT)
		{
			if (m_BallType == InfoManager.BallType.TYPE_IceBall && !m_IceBallInpactSound)
			{
			}
			else if (m_BallType == InfoManager.BallType.TYPE_PufferBall && m_ActionPhase >= 2)
				Instantiate(
					(GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_PufferBallDissapear", typeof(GameObject)), 
					gameObject.transform.position, 
					Quaternion.identity);
			else
				Instantiate(
					(GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_BallDisappear", typeof(GameObject)), 
					gameObject.transform.position, 
					Quaternion.identity);
		}
		else
		{
			Instantiate(
				(GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_BallDisappearHand", typeof(GameObject)), 
				gameObject.transform.position, 
				Quaternion.identity);
		}

		Destroy(transform.parent.gameObject);
		Destroy(this);
		Destroy(gameObject);
		m_BallState = BallState.STATE_RELEASED;
			
		return true;
	}
	
	/// <summary>
	/// The impact ball additionally hides its alternate model and its FX object, whatever state is
	/// given.
	/// </summary>
	public void SetVisibility(bool state)
	{
		SetVisibility(transform, state);
				
		if (m_BallType == InfoManager.BallType.TYPE_ImpactBall)
		{
			transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject.active = false;	
			transform.Find("FX_ImpactBall").gameObject.active = false;
		}
	}
	
	/// <summary>
	/// Depth-first over the hierarchy; only objects carrying a mesh or particle renderer are
	/// toggled.
	/// </summary>
	private void SetVisibility(Transform what, bool state)
	{
		for (int i=0; i<what.childCount; i++)
			SetVisibility(what.GetChild(i), state);
		
		if (what.GetComponent<MeshRenderer>() != null || what.GetComponent<ParticleRenderer>() != null)
			what.gameObject.active = state;
	}
	
	/// <summary>
	/// Hides the ball, and the DISABLED state makes UpdateBall skip it.
	/// </summary>
	public void Disable()
	{	
		rigidbody.inertiaTensor = Vector3.one*0.000001f;
		rigidbody.inertiaTensorRotation = Quaternion.identity;
		
		if (m_BallType==InfoManager.BallType.TYPE_ImpactBall)
			transform.GetChild(0).GetChild(0).gameObject.GetComponent<MeshRenderer>().enabled = false;	
		else
			transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().enabled = false;	
		
		SetVisibility(false);
		
		m_BallState = BallState.STATE_DISABLED;
		m_lastVelocity = Vector3.zero;
	}
	
	/// <summary>
	/// Shows the main mesh again and returns to SHOT; renderers hidden through SetVisibility are
	/// not restored here.
	/// </summary>
	public void Enable()
	{
		if (m_BallType==InfoManager.BallType.TYPE_ImpactBall)
			transform.GetChild(0).GetChild(0).gameObject.GetComponent<MeshRenderer>().enabled = true;	
		else
			transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().enabled = true;
		
		m_BallState = BallState.STATE_SHOT;	
		
		Transform mesh_transform = transform.GetChild(0);
		if (mesh_transform != null)
			mesh_transform.gameObject.active = true;
	}
	
	/// <summary>
	/// An ice ball entering INITIALIZED loses its shadow.
	/// </summary>
	public void SetState( BallState state )
	{
		m_BallState = state; 
		switch(m_BallState)
		{
		case (BallState.STATE_INITIALIZED):
			if (m_BallType == InfoManager.BallType.TYPE_IceBall)
			{	
				if (m_Shadow != null)
					m_Shadow.active = false;
			}
			break;
		}
	}
	
	/// <summary>
	/// Starts the bomb blast once: phase 1, hidden child renderers, BombTag, and the collider
	/// turned into a trigger plus an added 0.45 sphere trigger. UpdateBall ends the ball 0.18 s
	/// later.
	/// </summary>
	public bool Dissolve()
	{
		if (m_ActionPhase == 0)
		{
			GUI_BallCounter.GetInstance().IngameActivity(0f);
			m_ActionPhase = 1;
			m_ActionInitTimeStamp = Time.time;
			SfxManager.GetInstance().Play(SfxManager.Sounds.TS_BombExplosion_1a, addPitch:0.8f);
			Instantiate(
				(GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_ExplosionStreaks", typeof(GameObject)), 
				gameObject.transform.position, 
				Quaternion.identity);
			
			transform.GetChild(0).renderer.enabled = false;
			transform.GetChild(1).renderer.enabled = false;
			tag = "BombTag";

			collider.isTrigger = true;
			gameObject.AddComponent<SphereCollider>();
			gameObject.GetComponent<SphereCollider>().enabled = true;
			gameObject.GetComponent<SphereCollider>().isTrigger = true;
			GetComponent<SphereCollider>().radius = 0.45f;
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// A ground hit spawns a splash; any other hit spawns a snowflake burst and glow.
	/// </summary>
	private void IceBallImpact(bool _ground)
	{
		if (_ground)
		{
			GameObject snow_flake_splash = (GameObject)Instantiate(Resources.Load("Prefabs/Game_logic/SnowFlakeBubbleWater", typeof(GameObject)));
			snow_flake_splash.transform.position = transform.position;
		}
		else
		{
			GameObject snow_flake_explosion = (GameObject)Instantiate(Resources.Load("Prefabs/Game_logic/Effects/FX_SnowFlake", typeof(GameObject)));
			snow_flake_explosion.transform.position = transform.position;
			
			GameObject snow_flake_explosion_glow = (GameObject)Instantiate(Resources.Load("Prefabs/Game_logic/Effects/FX_SnowFlakeGlow", typeof(GameObject)));
			snow_flake_explosion_glow.transform.position = transform.position;	
		}
	}
	
	/// <summary>
	/// Jumps straight to phase 2, shows the FX, reshapes the envelope capsule and bends the
	/// remaining path; a second call returns false.
	/// </summary>
	private bool Impact()
	{
		if (m_ActionPhase == 0)
		{
			m_ActionPhase = 2;
			
			GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Game_Logic/Effects/FX_ImpactBallOneShot", typeof(GameObject)));
			go.transform.position = transform.position;
			transform.Find("FX_ImpactBall").gameObject.active = true;
			transform.Find("Ball_Envelope").GetComponent<CapsuleCollider>().radius = 0.1f;
			transform.Find("Ball_Envelope").GetComponent<CapsuleCollider>().center = Vector3.up*-0.45f;
			transform.Find("Ball_Envelope").GetComponent<CapsuleCollider>().height = 1f;
			ModifyCurveForImpact();
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Phase 1 is set before SetDynamic, so the puffer skips the phase-0 float force and impulse
	/// there and only turns physical. Its inner model shrinks and shifts by 35% of its vertical
	/// bounds half-size.
	/// </summary>
	private void ForcedPuff()
	{
		m_ActionInitTimeStamp = Time.time;
		this.rigidbody.mass = 10f;
		this.rigidbody.drag = 20f;
		transform.GetChild(0).GetChild(0).transform.localScale *= 0.2f;
		
		transform.GetChild(0).GetChild(0).transform.localPosition -= 
			Vector3.forward*transform.GetChild(0).GetChild(0).renderer.bounds.extents.y*0.35f;
		
		m_ActionPhase = 1;
		SetDynamic();
	}
	
	/// <summary>
	/// Returns true even when deferred, so Action counts the special as used.
	/// </summary>
	private bool Puff()
	{	
		if (m_ActionPhase == 0 && m_BallState == BallState.STATE_SHOT)
		{
			if ((this.transform.position - BuzzManager.GetInstance().transform.position).magnitude < 0.7f)
			{
				m_DelayedAction = true;
				return true;
			}
			
			ForcedPuff();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Spawns four cluster balls. Each path steps along the camera's right axis, rotated by -95,
	/// -85, -75 and -65 degrees about up, with an upward part of 0.5 to 1, scaled 0.02 to 0.05 per
	/// point. Each point drops by a power of j/50 with exponent 3 to 3.8.
	/// </summary>
	private bool FlakBomb()
	{	
		if (m_ActionPhase == 0 && m_BallState == BallState.STATE_SHOT )
		{
			m_ActionInitTimeStamp = Time.time;
			m_ActionPhase = 1;
			
			Vector3[][] targets = new Vector3[4][];
			for(int j = 0; j<4; ++j)
					targets[j] = new Vector3[50];
			
			for (int i=0; i<4; i++)
			{
				Ball bc = BallManager.GetInstance().AddBall(InfoManager.BallType.TYPE_BombCluster, false);
				
				Vector3 dir_n = (Quaternion.AngleAxis(10*i-95, Vector3.up)*Camera.main.transform.right + 
					Vector3.up*(0.5f+UnityEngine.Random.value*0.5f)  ) * 
					(0.02f + UnityEngine.Random.value*0.03f);
				float gravitymultiy = UnityEngine.Random.value*0.8f;
				float gravmultipow = UnityEngine.Random.value*0.5f;
				
				
				for(int j = 0; j<50; ++j)
				{
					targets[i][j] = dir_n*(float)j + gameObject.transform.position;
					targets[i][j].y-=(0.5f+gravmultipow)*Physics.gravity.magnitude*Mathf.Pow((float)j/50f,3f+gravitymultiy);
				}
				
				bc.Strike(targets[i], targets[i][15], null);
			}
			BallManager.GetInstance().EnterObject(this); //potential loop, be carefull
			return true;
		}
		return false;
	}

	/// <summary>
	/// A cluster ball explodes on contact more than 0.2 s after CreateBall. Otherwise an impact
	/// ball with an unused special forfeits it, and a puffer's first ground hit arms the 4 s floor
	/// timer.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		if (m_BallType == InfoManager.BallType.TYPE_BombCluster && (Time.time-m_InitTime)>0.2f)
		{
			Debug.Log("flak "+ Time.time);
			Dissolve();
			return;
		}
		rigidbody.interpolation = RigidbodyInterpolation.None;
		
		SfxManager.GetInstance().Stop(SfxManager.Sounds.TS_BallFly_1a);
		if (m_BallType == InfoManager.BallType.TYPE_ImpactBall)
		{
			if(m_ActionPhase==0)
			{
				ActionGUIManager.GetInstance().DecreaseActionButtonVisibility();
				SetDynamic();
			}
		}
		else if (m_BallType == InfoManager.BallType.TYPE_PufferBall && collision.collider.tag == "GroundTag" && 
			m_PufferBallSlopingFloorEndTime<=0)
		{
			m_PufferBallSlopingFloorEndTime = Time.time + 4f;
		}
		
		float extraSilence = 0;
		// No sound is played when the hit object reports its own ball-impact sound, or inside the
		// suppression window.
		if (collision.collider.GetComponent<ObjectSfx>() != null && collision.collider.GetComponent<ObjectSfx>().IsBallImpactSfx())
		{}
		else
		if (Time.time - m_LastFloorBounce > 0.2f)
		{
			if (ScoreManager.GetInstance().m_DoIngameSfx)
				switch(m_BallType){
				case InfoManager.BallType.TYPE_IceBall:
					if (m_IceBallInpactSound)
					{
						SfxManager.GetInstance().Play(SfxManager.Sounds.TS_FreezeImpact_1a, addPitch:0.8f);
						m_IceBallInpactSound = false;
						IceBallImpact(false);
					}
					break;
				case InfoManager.BallType.TYPE_PufferBall:
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_PufferBounce_1a, addPitch:0.8f);
					break;
				case InfoManager.BallType.TYPE_ImpactBall:
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_ChopperBounce_1a, addPitch:0.8f);
					break;
				default:
					switch (collision.collider.tag)
					{
					case "Block_Wood_Light":
						SfxManager.GetInstance().Play(SfxManager.Sounds.TS_PaperImpact_1a, addPitch:0.8f);
						break;
					case "Block_Wood":
					case "Block_DynWood":
						
						SfxManager.GetInstance().Play(SfxManager.Sounds.TS_WoodImpact_1a, addPitch:0.8f);
						break;
					case "Block_Wood_Heavy":
					case "Block_Metal":
					case "Block_MetalDynamic":
						SfxManager.GetInstance().Play(SfxManager.Sounds.TS_MetalImpact_1a, addPitch:0.8f);
						break;
					case "Block_Glass":
						SfxManager.GetInstance().Play(SfxManager.Sounds.TS_GlassImpact_1a, addPitch:0.8f);
						break;
					case "GroundTag":
						extraSilence = 2.5f;
						SfxManager.GetInstance().Play(SfxManager.Sounds.TS_BallBounce_1a, addPitch:0.8f);
						break;
					default:
						if (collision.collider.GetComponent<Pipe>() != null)
						{
							SfxManager.GetInstance().Play(SfxManager.Sounds.TS_HitPipe_1a, addPitch:0.8f);
						}	
						else
							SfxManager.GetInstance().Play(SfxManager.Sounds.TS_BallBounce_1a, addPitch:0.8f);
						break;
					}
					break;
				}
		}

		// The next sound is allowed 0.2 s from now, or 2.7 s after a ground bounce.
		m_LastFloorBounce = Time.time + extraSilence;
		
		// An ice ball ends on any collision; a ground hit also counts an achievement and spawns
		// the splash.
		if (m_BallType == InfoManager.BallType.TYPE_IceBall)
		{
			if (collision.collider.tag == "GroundTag")
			{
				InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.SLIPPERY_FLOOR,1f);
				m_IceBallInpactSound = false;
				IceBallImpact(true);
			}
			ThisIsTheEnd();
		}
		else
			if (gameObject.collider != null && gameObject.collider.enabled)
				if (m_BallType != InfoManager.BallType.TYPE_Normal && m_BallType != InfoManager.BallType.TYPE_IceBall 
					&& m_BallType != InfoManager.BallType.TYPE_ImpactBall && m_BallType != InfoManager.BallType.TYPE_BombBall)
		{
			// For the remaining types, such as the puffer, the body sleeps and collision moves to
			// the child collider.
			rigidbody.Sleep();
			gameObject.collider.enabled = false;
			if (transform.GetChild(0).collider != null)
			{
				transform.GetChild(0).collider.enabled = true;
			}				
		}
	}
	
	/// <summary>
	/// Loops over 16 frames at 15 per second; 2.0 s gives 30 % 16 = 14.
	/// </summary>
	private int GetAnimFrame()
	{
		return (int)((m_CurrentTime - m_InitTime) * 15) % 16;
	}
	/// <summary>
	/// Draws the four path rays in green.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawRay(m_DebugRay[0]);
		Gizmos.DrawRay(m_DebugRay[1]);
		Gizmos.DrawRay(m_DebugRay[2]);
		Gizmos.DrawRay(m_DebugRay[3]);
	}
}
