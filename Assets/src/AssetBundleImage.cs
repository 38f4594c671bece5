/*
 * Loads a Texture2D by bundle and asset name at startup and turns it into a tk2d sprite on this
 * object. It then unloads the bundle and only after that shows the renderer.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
using AssetBundles;

[UnityEngine.RequireComponent(typeof(UnityEngine.Renderer))]
public class AssetBundleImage : UnityEngine.MonoBehaviour
{
	public string bundle;

	public string asset;

	private IEnumerator Start()
	{
		GetComponent<UnityEngine.Renderer>().enabled = false;

		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(bundle, asset, typeof(UnityEngine.Texture2D));
		if (request == null)
			yield break;
		yield return StartCoroutine(request);

		UnityEngine.Texture2D texture = request.GetAsset<UnityEngine.Texture2D>();

		if (GetComponent<tk2dSpriteFromTexture>() == null)
		{
			gameObject.AddComponent<tk2dSpriteFromTexture>();
		}
			
		GetComponent<tk2dSpriteFromTexture>().Create(tk2dSpriteCollectionSize.ForTk2dCamera(), texture, tk2dBaseSprite.Anchor.MiddleCenter);
		
		// Runs after Create has already used the texture.
		AssetBundleManager.UnloadAssetBundle(bundle);
		
		GetComponent<UnityEngine.Renderer>().enabled = true;
	}
}
