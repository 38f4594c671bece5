// Stand-in for Unity's Standard Assets image effects (absent): camera effects that hold their settings and draw nothing.
using UnityEngine;

public class Blur : MonoBehaviour { public float blurSize = 3; }
public class FastBloom : MonoBehaviour { public float threshhold = 0.25f, intensity = 0.75f, blurSize = 1; }
public class MotionBlur : MonoBehaviour { }
public class SunShafts : MonoBehaviour { }
