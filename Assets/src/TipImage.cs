/*
 * A coroutine Start loads the named texture from the asset bundle, waits for it, builds a centered
 * sprite from it and then unloads the bundle; with no bundle name it does nothing.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;

// The matchmaking screen's tip picture, from its asset bundle once Matchmaking names one.
public class TipImage : MonoBehaviour
{
	public string assetBundle;
	public string assetName;

	IEnumerator Start()
	{
		if (string.IsNullOrEmpty(assetBundle))
		{
			yield break;
		}
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundle, assetName, typeof(Texture2D));
		yield return StartCoroutine(request);

		tk2dSpriteFromTexture sprite = GetComponent<tk2dSpriteFromTexture>() ?? gameObject.AddComponent<tk2dSpriteFromTexture>();
		sprite.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), request.GetAsset<Texture2D>(), tk2dBaseSprite.Anchor.MiddleCenter);
		// The bundle is released only after the sprite has been made from its texture.
		AssetBundleManager.UnloadAssetBundle(assetBundle);
	}
}
