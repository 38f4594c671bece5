/*
 * Destroys its object once the attached particle system's duration has passed; without a particle
 * system no timer starts and the object stays.
 */
using UnityEngine;

public class ParticleSystemLifeTime : MonoBehaviour {
	
	ParticleSystem m_System;
	void Awake()
	{
		m_System = GetComponent<ParticleSystem>();
		if(m_System != null)
		{
			MonoBehaviourTimer.StartTimer(this, m_System.duration, OnTimer, 1u);
		}
	}

	void OnTimer()
	{
		Destroy(m_System.gameObject);
		Destroy(this.gameObject);
	}
}
