using UnityEngine;

// The picture of a shop offer, named after its sku
public class ShopImage : MonoBehaviour
{
	public tk2dSprite image;

	/// <summary>
	/// Write-only: assigning a sprite name swaps the displayed sprite.
	/// </summary>
	public string asset
	{
		set { image.SetSprite(value); }
	}
}
