using UnityEngine;

// Marks the header text of a preview block
public class PreviewMenuHeader : MonoBehaviour
{
}
