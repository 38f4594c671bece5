/*
 * Keeps this object's tk2dUIMask a copy of the example mask. It copies size, depth, anchor and
 * collider flag and rebuilds at Start and whenever example rebuilds, and it follows example's
 * local position every frame.
 */
using UnityEngine;

public class MaskDublicator : MonoBehaviour
{
    public tk2dUIMask example;

    tk2dUIMask selfmask;

    void Start()
    {
        this.selfmask = GetComponent<tk2dUIMask>();
        UpdateParams();
        example.OnMaskBuild += UpdateParams;
    }

    void Update()
    {
        transform.localPosition = example.transform.localPosition;
    }

    void UpdateParams()
    {
        this.selfmask.size = example.size;
        this.selfmask.depth = example.depth;
        this.selfmask.anchor = example.anchor;
        this.selfmask.createBoxCollider = example.createBoxCollider;

        this.selfmask.Build();
    }

    void OnDestroy()
    {
        example.OnMaskBuild -= UpdateParams;
    }
}
