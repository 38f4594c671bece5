using UnityEngine;

[ExecuteInEditMode]
public class FastBloomControl : MonoBehaviour {
    public FastBloom fastBloom;
    [Range(0f, 1.5f)]
    public float threshhold = 0.25f;
    [Range(0f, 2.5f)]
    public float intensity = 0.75f;
    [Range(0.25f, 5.5f)]
    public float blurSize = 1f;

    void Awake() {
        SetBloomPropertes();
    }

    void SetBloomPropertes() {
        fastBloom.intensity = intensity;
        fastBloom.threshhold = threshhold;
        fastBloom.blurSize = blurSize;
    }

    void Update() {
        SetBloomPropertes();
    }
}
