/*
 * Base class for components that switch visuals between normal and disabled. Both methods do
 * nothing unless a subclass overrides them.
 */
using UnityEngine;

public class UIStates : MonoBehaviour
{
    public virtual void SetNormal()
    {

    }

    public virtual void SetDisabled()
    {

    }
}
