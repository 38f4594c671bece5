/*
 * Holds at most one child object at a spawn point: SetChild destroys any previous child and
 * reparents the new one here at zero local offset, and IsFree reports whether the slot is empty.
 */
using UnityEngine;

public class MapBonusSpawnPoint : MonoBehaviour
{
    public int m_ID;
    private GameObject m_Child;

    public void SetChild(GameObject child)
    {
        if (m_Child != null)
        {
            Destroy(m_Child);
        }
        m_Child = child;
        m_Child.transform.parent = transform;
        m_Child.transform.localPosition = Vector3.zero;
    }

    public bool IsFree()
    {
        // In Unity a destroyed child compares equal to null, so the point becomes free again once
        // its bonus is destroyed.
        return m_Child == null;
    }
}
