using UnityEngine;

/// <summary>
/// While enabled, moves this camera through the viewpoints, one every SwitchInterval seconds,
/// copying each one's position and rotation.
/// </summary>
public class CameraSwitcher : MonoBehaviour
{
	public Transform[] Viewpoints = new Transform[0];
	public float SwitchInterval = 3f;

	int m_index = -1;
	float m_nextSwitchTime;

	void OnEnable()
	{
		m_nextSwitchTime = Time.time;
	}

	void Update()
	{
		if (Viewpoints.Length == 0 || Time.time < m_nextSwitchTime)
		{
			return;
		}
		m_nextSwitchTime = Time.time + SwitchInterval;
		m_index = (m_index + 1) % Viewpoints.Length;
		Transform view = Viewpoints[m_index];
		if (view != null)
		{
			transform.position = view.position;
			transform.rotation = view.rotation;
		}
	}
}
