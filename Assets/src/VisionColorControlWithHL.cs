using UnityEngine;

// A scope sprite in the HUD's colours (vision mode too), red while an enemy is spotted in the scope.
public class VisionColorControlWithHL : MonoBehaviour
{
    public bool spot;

    void Update()
    {
        // Colours are read every frame, so a palette or vision-mode change shows at once.
        GameBooster.Colors colors = GameBooster.GetColors();
        GetComponent<tk2dBaseSprite>().color = spot ? colors.red : colors.white;
    }
}
