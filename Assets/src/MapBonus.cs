/*
 * Defines a pickup placed on the map and a serializable record of a bonus's type, count and reward
 * amount. MapBonus subscribes to nothing itself. When its Hit method receives this exact
 * GameObject, it fires OnBonusHit, spawns a destroy effect and destroys itself. OnDestroy fires
 * OnBonusDestroy and then clears both events, so no handler outlives the object.
 */
using UnityEngine;
using System;

/// <summary>
/// Данные для уведомления сервера о поднятии бонуса
/// </summary>
[Serializable]
public class BonusData
{
    [SerializeField]
    private MapBonus.MapBonusType m_Type;
    [SerializeField]
    private int m_Count;
    [SerializeField]
    private float m_RewardAmount;
    
    public BonusData(MapBonus.MapBonusType type, int count, float rewardAmount)
    {
        m_Type = type;
        m_Count = count;
        m_RewardAmount = rewardAmount;
    }

    public MapBonus.MapBonusType BonusType
    {
        get
        {
            return m_Type;
        }
        private set
        {
            m_Type = value;
        }
    }

    public int Count
    {
        get
        {
            return m_Count;
        }
    }

    public float RewardAmount
    {
        get
        {
            return m_RewardAmount;
        }
    }
}

public class MapBonus : MonoBehaviour
{
    /// <summary>
    /// Places the effect one unit above the bonus's pivot.
    /// </summary>
    private static Vector3 DESTROY_EFFECT_OFFSET = new Vector3(0, 1f, 0);

    /// <summary>
    /// Values start at 0 and MapBonusSpawner casts server integers straight to this type, so
    /// reordering entries changes which type an incoming integer selects.
    /// </summary>
    public enum MapBonusType
    { 
        Stamina = 0, 
        Dollars01, 
        Dollars02,
        Crystals, 
        Health, 
        Battery, 
        Adrenaline, 
        Bullet, 
        Assistant,
        Pumpkin
    }

    [SerializeField]
    private MapBonusType m_BonusType;
    
    [SerializeField]
    private ParticleSystem m_DestroyEffect;

    public event Action<GameObject> OnBonusHit;
    public event Action OnBonusDestroy;

    public int spawnid;
    public Transform shootpoint;

    public MapBonusType BonusType
    {
        get
        {
            return m_BonusType;
        }
        set
        {
            m_BonusType = value;
        }
    }

    public void Hit(GameObject go)
    {
        // The hit event carries any target, so only a hit on this exact GameObject counts.
        if (go != null && go == this.gameObject)
        {
            if (OnBonusHit != null) OnBonusHit(gameObject);
            PlayDestroyEffect();
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (OnBonusDestroy != null) OnBonusDestroy();
        // Both events are cleared after the destroy notice, which releases the subscribers'
        // handlers.
        OnBonusDestroy = null;
        OnBonusHit = null;
    }

    public void PlayDestroyEffect()
    {
        if (m_DestroyEffect != null)
        {
            ParticleSystem effect = (ParticleSystem)Instantiate(m_DestroyEffect, transform.position + DESTROY_EFFECT_OFFSET, transform.rotation);
            // The effect is instantiated without a parent, so it survives the bonus being
            // destroyed, and ParticleSystemLifeTime is attached to the copy.
            effect.gameObject.AddComponent<ParticleSystemLifeTime>();
        }
    }
}
