/*
 * Applies one alpha to a set of sprites and text meshes whenever the inspector-exposed alpha field
 * changes, polling it in Update against a cached copy. Applying alpha first zeroes the glow
 * colours of any MenuButtonGlowAnimate on those objects and destroys it. It also enables or
 * disables an external glow animator by comparing alpha with that animator's maxglow.
 */
using UnityEngine;

public class SpritesAlphaControl : MonoBehaviour
{
    public tk2dBaseSprite[] sprites;

    public tk2dTextMesh[] texts;

    public MenuButtonGlowAnimate externalGlow;

    [Range(0f, 1f)]
    public float alpha = 1f;

    private float alpha_;

    void Start()
    {
        // Cached at start, so Update reapplies only after alpha changes later; the initial value
        // itself is never applied here.
        alpha_ = alpha;
    }

    void Update()
    {
        if (this.alpha != this.alpha_)
        {
            alpha_ = alpha;
            ApplyAlpha(alpha_);
        }
    }

    public void ApplyAlpha(float alpha)
    {
        foreach (tk2dBaseSprite sprite in sprites)
        {
            MenuButtonGlowAnimate an = sprite.GetComponent<MenuButtonGlowAnimate>();
            if (an != null)
            {
                if (an.glow != null)
                {
                    an.glow.color = new Color(an.glow.color.r, an.glow.color.g, an.glow.color.b, 0f);
                }
                if (an.spriteglow != null)
                {
                    an.spriteglow.color = new Color(an.spriteglow.color.r, an.spriteglow.color.g, an.spriteglow.color.b, 0f);
                }
                // Removing the animator is permanent: later calls find none, so the glow on these
                // objects stays off.
                Destroy(an);
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }

        foreach (tk2dTextMesh text in texts)
        {
            MenuButtonGlowAnimate an = text.GetComponent<MenuButtonGlowAnimate>();
            if (an != null)
            {
                if (an.glow != null)
                {
                    an.glow.color = new Color(an.glow.color.r, an.glow.color.g, an.glow.color.b, 0f);
                }
                if (an.spriteglow != null)
                {
                    an.spriteglow.color = new Color(an.spriteglow.color.r, an.spriteglow.color.g, an.spriteglow.color.b, 0f);
                }
                Destroy(an);
            }
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
        }

        if (this.externalGlow != null)
        {
            // The external glow turns off when alpha falls below maxglow - 0.95. With maxglow 1.5
            // the threshold is 0.55, so alpha 0.5 disables it and 0.6 enables it.
            if (this.externalGlow.maxglow - 0.95f > alpha)
            {
                if (this.externalGlow.enabled) this.externalGlow.enabled = false;
            }
            else
            {
                if (!this.externalGlow.enabled) this.externalGlow.enabled = true;
            }
        }
    }
}
