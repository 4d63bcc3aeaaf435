/*
 * Draws an old-film overlay in front of the GUI camera: a vignette, a flickering noise layer,
 * short-lived dust specks and drifting vertical lines. Start hides it unless the current episode
 * is 5 and device performance is at least 3. Each Update first calls FillReferences, whose setup
 * runs once: it sorts children by name and scales each to the camera's orthographic size. The
 * noise, dust and line updates follow.
 */
using UnityEngine;
using System.Collections.Generic;

public class DustAndScratches : MonoBehaviour
{
	/// <summary>
	/// Pairs a line's transform with its drift speed and hide time. Being a struct, a changed copy
	/// must be written back into the list.
	/// </summary>
	private struct VisibleObject
	{
		public Transform mObject;
		public float mSpeed;
		public float mDeathTime;

		public VisibleObject(Transform obj)
		{
			mSpeed = 0.0f;
			mDeathTime = Time.time;
			mObject = obj;
		}

		public VisibleObject(Transform obj, Vector3 position, bool visible, float deathTime, float speed)
		{
			mObject = obj;
			mObject.localPosition = position;
			mObject.gameObject.active = visible;
			mDeathTime = deathTime;
			mSpeed = speed;
		}
	}

	private List<Transform> m_DustList;
	private List<VisibleObject> m_VerticalLineList;
	private List<Transform> m_VisibleDustList;
	private List<float> m_VerticalLineSpeed;
	private List<Transform> m_VisibleVerticalLineList;
	private Transform m_Vignette;
	private Transform m_Noise;

	public void Start()
	{
		if (InfoManager.GetInstance().m_CurrentEpisode != 5 || InfoManager.GetInstance().m_DevicePerformance < 3)
		{
			GUI_Effects.ActiveTransform(transform, false);
		}
	}

	private void FillReferences()
	{
		// A non-null m_DustList marks the setup as done, so it runs only on the first Update.
		if(m_DustList != null) { return; }
		m_DustList = new List<Transform>();
		m_VerticalLineList = new List<VisibleObject>();
		m_VisibleDustList = new List<Transform>();
		m_VerticalLineSpeed = new List<float>();
		m_VisibleVerticalLineList = new List<Transform>();
		// Parenting to the GUI camera keeps the overlay fixed on screen. Every child is rotated
		// 180° about Y and moved to the GUI_CutScene layer.
		transform.parent = ActionGUIManager.GetInstance().camera.transform;
		transform.localPosition = Vector3.forward * 0.1f;
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if(t.name.Contains("dust"))
			{
				m_DustList.Add(t);
			}
			else if (t.name.Contains("verticalline"))
			{
				m_VerticalLineList.Add(new VisibleObject(t));
			}
			else if (t.name.Contains("noise"))
			{
				m_Noise = t;
			}
			else if (t.name.Contains("vignette"))
			{
				m_Vignette = t;
			}
			// Every child starts hidden. InitVignette and InitNoise show those two again, while
			// dust and lines appear only when the updates pick them.
			t.gameObject.active = false;
			t.transform.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);
			t.gameObject.layer = LayerMask.NameToLayer("GUI_CutScene");
		}

		InitVignette();
		InitNoise();
		InitDust();
		InitVerticalLine();
	}

	private void InitVerticalLine()
	{
		Camera cam = ActionGUIManager.GetInstance().camera;
		m_NextVerticalLineTimeStamp = -1.0f;
		for (int i = 0; i < m_VerticalLineList.Count; i++)
		{
			// The scale is orthographicSize over the bounds' half-height, so a line spans the full
			// view height. With size 5 and extents.y 2.5, the scale is 2.
			m_VerticalLineList[i].mObject.localScale = Vector3.one * cam.orthographicSize / m_VerticalLineList[i].mObject.renderer.bounds.extents.y;
			m_VerticalLineList[i].mObject.gameObject.active = false;
			m_VerticalLineList[i].mObject.localPosition = Vector3.zero;
		}
	}

	private float m_NextDustTimeStamp;

	private void InitDust()
	{
		m_NextDustTimeStamp = -1.0f;
		Camera cam = ActionGUIManager.GetInstance().camera;
		for (int i = 0; i < m_DustList.Count; i++)
		{
			// Dust uses the same fit, reduced to 5% of the view height.
			m_DustList[i].localScale = (Vector3.one * cam.orthographicSize / m_DustList[i].renderer.bounds.extents.y) * 0.05f;
		}
	}

	private void InitNoise()
	{
		Camera cam = ActionGUIManager.GetInstance().camera;
		Vector3 scale = Vector3.one * cam.orthographicSize / m_Noise.renderer.bounds.extents.y;
		m_Noise.localScale = scale;
		m_Noise.gameObject.active = true;
		m_Noise.transform.localPosition = Vector3.back * 0.7f;
	}

	private void UpdateNoise()
	{
		// A new random offset each frame, 0–0.25 across and 0–0.7 down, makes the grain flicker.
		m_Noise.renderer.material.mainTextureOffset = new Vector2(Random.Range(0.0f, 0.25f), Random.Range(0.0f, 0.7f));
	}

	private float m_NextVerticalLineTimeStamp;

	private void UpdateVerticalLine()
	{
		Camera cam = ActionGUIManager.GetInstance().camera;
		// Every 0–1 s one random line is reused, even while it is still shown. It gets an x within
		// ±orthographicSize and lives up to 0.2 s. Its speed is 0 with a 60% chance, otherwise
		// between -0.5 and 0.5.
		if (Time.time > m_NextVerticalLineTimeStamp)
		{
			int index = Random.Range(0, m_VerticalLineList.Count);
			VisibleObject current = m_VerticalLineList[index];

			VisibleObject newly =
				new VisibleObject(current.mObject,
				Vector3.left * Random.Range(-cam.orthographicSize, cam.orthographicSize),
				true,
				Time.time + (Random.value * 0.2f),
				(Random.value > 0.4f) ? 0.0f : (Random.value - 0.5f));

			m_VerticalLineList[index] = newly;

			m_NextVerticalLineTimeStamp = Time.time + Random.value;
		}

		for (int i = 0; i < m_VerticalLineList.Count; i++)
		{
			VisibleObject current = m_VerticalLineList[i];
			if (current.mObject.gameObject.active)
			{
				VisibleObject save = m_VerticalLineList[i];
				save.mObject.localPosition += Vector3.left * m_VerticalLineList[i].mSpeed * Time.deltaTime * 10.0f;
				if (Time.time > m_VerticalLineList[i].mDeathTime)
				{
					m_VerticalLineList[i].mObject.gameObject.active = false;
				}
			}
		}
	}

	private void UpdateDust()
	{
		// A speck appears every 0–0.05 s somewhere in the visible rectangle, ±size·aspect by
		// ±size. The same speck can be listed twice.
		if (Time.time > m_NextDustTimeStamp)
		{
			int index = Random.Range(0, m_DustList.Count);
			m_VisibleDustList.Add(m_DustList[index]);
			m_DustList[index].gameObject.active = true;
			Camera cam = ActionGUIManager.GetInstance().camera;
			m_DustList[index].localPosition =
				new Vector3(Random.Range(-cam.orthographicSize * cam.aspect, cam.orthographicSize * cam.aspect),
				Random.Range(-cam.orthographicSize, cam.orthographicSize), 0.0f);
			m_NextDustTimeStamp = Time.time + Random.Range(0.0f, 0.05f);
		}

		// Each frame the oldest listed speck is hidden with a 50% chance, so specks leave in the
		// order they appeared.
		if (m_VisibleDustList.Count > 0 && Random.value > 0.5f)
		{
			m_VisibleDustList[0].gameObject.active = false;
			m_VisibleDustList.RemoveAt(0);
		}
	}

	private void InitVignette()
	{
		Camera cam = ActionGUIManager.GetInstance().camera;
		Vector3 scale = Vector3.one * cam.orthographicSize / m_Vignette.renderer.bounds.extents.y;
		// The vignette is stretched by the aspect ratio to cover the full width as well as the
		// height.
		scale.x *= cam.aspect;
		m_Vignette.localScale = scale;
		m_Vignette.localPosition = Vector3.zero;
		m_Vignette.gameObject.active = true;
	}

	private void Update()
	{
		FillReferences();
		UpdateNoise();
		UpdateDust();
		UpdateVerticalLine();
	}
}
