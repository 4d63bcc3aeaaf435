/*
 * Each frame, moves an overlay item toward a target and eases its scale and alpha. The target is
 * the parent item's position, or BuzzManager's position mapped into overlay space when there is no
 * parent item. Offsets are added for running, floating and the visible or selected state. Init or
 * ResetHierarchy must run first; both read transform.parent, so the item needs a parent. Select,
 * Hide and Show only set flags that the next Update turns into motion, scale and alpha.
 */
using UnityEngine;

public class ActionGUIItem : MonoBehaviour {

	private Vector3 m_TargetPosition;
	private Vector3 m_BuzzOffset;
	private float m_SelectedTimeStamp;
	private bool m_SelectedEffectTrigged = false;
	private Vector3 m_BuzzHiddenOffset;
	private Vector3 m_BuzzSelectedOffset;
	private Vector3 m_BuzzActualOffset;
	private Vector3 m_BuzzRealOffset;
	private float m_InterpolationTimeStamp;
	bool m_InitPositionDirty = true;
	
	private ActionGUIItem m_Parent;
	public Vector3 m_BasicScale { get; private set; }
	private Vector3 m_TargetScale;
	private Vector3 m_ActualScale;
		
	public bool m_Visible { get; private set; }
	public bool m_Selected { get; private set; }
	public int m_Index { get; private set; }
	
	public ActionGUIItem()
		: base()
	{
		m_InterpolationTimeStamp = Time.time;
		m_Visible = true;
		m_Selected = false;
	}

	// Use this for initialization
	void Start () {
	}
	
	void ApplyRunningVector(float runningSpeed)
	{
		// target position
		if (m_Parent)
		{		
			m_TargetPosition = m_Parent.transform.position;
		}
		else
		{
			m_TargetPosition = WorldToOrtho(BuzzManager.GetInstance().GetPosition());
			m_TargetPosition.x += runningSpeed * -0.5f;	// offset : show next buttons in advance...
		}
		
		// Without a parent, the two x shifts add up to -0.1 times the speed. With a parent, only
		// this +0.4 applies, so speed 2 puts the child 0.8 to the right of its parent.
		m_TargetPosition.x += runningSpeed * 0.4f;	// offset : always buzz is at right hand
	}
	
	const float HIDE_DISTANCE = 5.0f;
	
	void Update()
	{
		float v = BuzzManager.GetInstance().GetRunningSpeed();
		ApplyRunningVector(v);
		
		// target scale
		m_TargetScale = m_BasicScale * 0.95f;
		
		// target offset
		m_BuzzActualOffset = m_BuzzOffset + 
			(m_Selected ? m_BuzzSelectedOffset : (m_Visible ? Vector3.zero : m_BuzzHiddenOffset));
		
		// if parent exists, we have to do some extra work
		if (m_Parent)
		{
			// A child is anchored to its parent's eased position, which already holds the parent's
			// hidden or selected shift. Subtracting that shift stops the child being moved by it a
			// second time.
			if (!m_Parent.m_Visible)	// in action mode
			{
				m_BuzzActualOffset -= m_Parent.m_BuzzHiddenOffset;
			}
			else if (m_Parent.m_Selected)	// in debate mode
			{
				m_BuzzActualOffset -= m_Parent.m_BuzzSelectedOffset;
			}
		}
		
		m_BuzzRealOffset = m_BuzzActualOffset;
		
		// if running, add running vectors to target position
		if (v != 0)
		{
			// Running pulls x back by the item's own x offset times 0.3·|speed|; for example,
			// offset x 2 at speed 1 moves it 0.6 left.
			m_TargetPosition.x -= m_BuzzRealOffset.x * Mathf.Abs(v) * 0.3f;
			
			// extra running offsets
			Vector3 extraRunningOffset = Vector3.down * Mathf.Sin(m_Index*3.0f*(Time.time - m_InterpolationTimeStamp)) * (m_Index*0.02f - 0.5f) * 0.1f * Mathf.Abs(v);
			// The sines run on time since running began, so every term starts at zero. At index 0
			// every sine argument is 0, so no wobble is added.
			m_TargetPosition = m_TargetPosition + extraRunningOffset;
			
			extraRunningOffset = Vector3.down * Mathf.Sin(m_Index*5.7f*(Time.time - m_InterpolationTimeStamp)) * (m_Index*0.005f) * Mathf.Abs(v) * 0.2f;
			m_TargetPosition = m_TargetPosition + extraRunningOffset;
			
			extraRunningOffset = Vector3.down * Mathf.Sin(m_Index*14.9f*(Time.time - m_InterpolationTimeStamp)) * (m_Index*0.007f) * Mathf.Abs(v) * 0.2f;
			m_TargetPosition = m_TargetPosition + extraRunningOffset;
			
			extraRunningOffset = Vector3.left * Mathf.Sin(m_Index*2.0f*(Time.time - m_InterpolationTimeStamp)) * (m_Index*0.07f) * Mathf.Abs(v) * 0.2f;
			m_TargetPosition = m_TargetPosition + extraRunningOffset;
		}
		else
		{
			// Resetting this stamp while stopped makes the wobble restart from phase zero when
			// running resumes.
			m_InterpolationTimeStamp = Time.time;
		}
		
		// include sine-floating offset
		Vector3 floatingOffset = Vector3.down * Mathf.Sin(m_Index*1.5f + Time.time*2.0f) * 0.05f;
		m_TargetPosition += floatingOffset;
		
		// include buzz offset
		m_TargetPosition += m_BuzzRealOffset;
		
		if (transform.position != m_TargetPosition)
		{
			// The first Update snaps straight to the target rather than sliding in from the spawn
			// point.
			if (m_InitPositionDirty)
			{
				m_InitPositionDirty = false;
				transform.position = m_TargetPosition;
			}
			
			Vector3 lastPosition = transform.position;
			// Each frame covers 20·deltaTime of the remaining gap, about a third of it at 60 fps.
			transform.position += (m_TargetPosition-transform.position)*20.0f*Time.deltaTime;
			Vector3 direction1 = (m_TargetPosition - lastPosition);
			// A dot above 0.9 means the step went past the target in the original direction, as
			// happens when deltaTime exceeds 0.05; the item then snaps to the target.
			float result = Vector3.Dot(direction1.normalized, ((transform.position-m_TargetPosition).normalized));
			if(result > 0.9f)
				transform.position = m_TargetPosition;
		}
		
		if (m_ActualScale != m_TargetScale)
		{
			Vector3 lastScale = m_ActualScale;
			// Scale moves a fixed 0.02 per second toward the target rather than a fraction of the
			// gap, and snaps on overshoot the same way.
			m_ActualScale += (m_TargetScale-m_ActualScale).normalized * Time.deltaTime * 0.02f;
			Vector3 directionS = m_TargetScale - lastScale;
			float result = Vector3.Dot(directionS.normalized, ((m_ActualScale-m_TargetScale).normalized));
			if(result > 0.9f)
				m_ActualScale = m_TargetScale;			
		}
		
		
		// Selected alpha starts at 1.3 and falls by 4 per second: 0.5 after 0.2 s and 0 after
		// 0.325 s. Crossing 0.5 zeroes the target scale once per Select call.
		float newMaxAlpha = m_Selected ? (1.3f - 4.0f*(Time.time - m_SelectedTimeStamp)) : 1.0f;
		if (newMaxAlpha < 0.5f && !m_SelectedEffectTrigged)
		{
			m_TargetScale = m_TargetScale * 0.0f ;
			m_SelectedEffectTrigged = true;
		}
		Color newColor = new Color(1, 1, 1, newMaxAlpha);
		renderer.material.color = newColor;
		
		transform.localScale = m_ActualScale;
	}
	
	public void Select()
	{
		m_SelectedTimeStamp = Time.time;
		m_Selected = true;
		m_SelectedEffectTrigged = false;
	}
	
	public void Hide()
	{
		m_Visible = false;
		m_Selected = false;
	}
	
	public void Show()
	{
		m_Visible = true;
		m_Selected = false;
	}
	
	public void ResetHierarchy(Vector3 localScale, int newIndex, Vector3 newBasicOffset)
	{
		// m_Parent stays null when the parent has no ActionGUIItem; the item then follows the
		// mapped BuzzManager position.
		m_Parent = transform.parent.GetComponent<ActionGUIItem>();

		m_BasicScale = m_ActualScale = localScale;
		transform.localScale = localScale;
		
		m_Index = newIndex;
		
		m_BuzzOffset = m_BuzzActualOffset = newBasicOffset;
		
		m_BuzzHiddenOffset = new Vector3(0,-HIDE_DISTANCE,0);
		m_BuzzSelectedOffset = -m_BuzzOffset;
		m_BuzzSelectedOffset.y += 1.3f;
		m_BuzzSelectedOffset.x -= 1.0f;
	}
	
	public void Init(Vector3 buzzOffset, int index)
	{
		m_Index = index;
		
		m_BuzzOffset = m_BuzzActualOffset = m_BuzzRealOffset = buzzOffset;
		
		m_BuzzHiddenOffset = new Vector3(0,-HIDE_DISTANCE,0);
		// The selected offset cancels the base offset, so every selected item sits at (-1, 1.3, 0)
		// from its anchor. For example, base (2,0,0) gives a selected offset of (-3,1.3,0), which
		// sums to (-1,1.3,0).
		m_BuzzSelectedOffset = -m_BuzzOffset;
		m_BuzzSelectedOffset.y += 1.3f;
		m_BuzzSelectedOffset.x -= 1.0f;
		
		// init position
		transform.position = WorldToOrtho(BuzzManager.GetInstance().GetPosition());
		
		// init hierarchy
		m_Parent = transform.parent.GetComponent<ActionGUIItem>();
		
		m_BasicScale = transform.localScale;
		m_TargetScale = m_ActualScale = m_BasicScale;
	}
	
	Vector3 WorldToOrtho(Vector3 worldPos)
	{
		// Maps a world point into the overlay camera's space through shared viewport coordinates;
		// Update adds the offsets, the base one among them.
		return (ActionGUIManager.GetInstance().camera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(worldPos)));
	}
}
