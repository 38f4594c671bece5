/*
 * Makes a target that plays a particle effect at its own position and deactivates itself when
 * GameShoot reports a hit on this exact object. It subscribes in Start and unsubscribes in
 * OnDestroy, so a deactivated deer stays subscribed and ignores hits on other objects.
 */
using UnityEngine;

public class MapSantaDeer : MonoBehaviour
{
    private static Vector3 DESTROY_EFFECT_OFFSET = new Vector3(0, 0, 0);

    [SerializeField]
    private ParticleSystem m_DestroyEffect;

    private void Start()
    {
        GameShoot.OnTargetHit += Hit;
    }

    private void Hit(GameObject go)
    {
        if (go != null && go == this.gameObject)
        {
            PlayDestroyEffect();
            this.gameObject.SetActive(false);
        }
    }

    void PlayDestroyEffect()
    {
        if (m_DestroyEffect != null)
        {
            ParticleSystem effect = (ParticleSystem)Instantiate(m_DestroyEffect, transform.position + DESTROY_EFFECT_OFFSET, transform.rotation);
            effect.gameObject.AddComponent<ParticleSystemLifeTime>();
        }
    }

    private void OnDestroy()
    {
        GameShoot.OnTargetHit -= Hit;
    }
}
