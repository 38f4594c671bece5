/*
 * Each frame, sets local x to the width of the parent sprite renderer's bounds, which is twice the
 * centre-to-right-edge distance (0.75 gives 1.5), and keeps y and z.
 */
using UnityEngine;

public class GUIAlign : MonoBehaviour
{
	[SerializeField]
	tk2dBaseSprite m_Parent;

	Transform m_Transform;
	Renderer m_Renderer;

	void Start()
	{
		m_Transform = transform;
		m_Renderer = m_Parent.GetComponent<Renderer>();
	}

	void Update()
	{
		if (m_Renderer != null)
			m_Transform.localPosition = new Vector3(Mathf.Abs(m_Renderer.bounds.center.x - m_Renderer.bounds.max.x) * 2.0f, m_Transform.localPosition.y, m_Transform.localPosition.z);
	}
}
