/*
 * Swaps each baked far lightmap for a solid 4x4 texture of a given colour and removes light
 * probes, keeping the originals so EnableLightmaps can restore them. Restoring uses the arrays
 * saved by the most recent DisableLightmaps call, so that call must come first.
 */
using UnityEngine;

public class LightmapsBehaviour : MonoBehaviour {
	private LightmapData[] lightmaps;
	private LightProbes lightprobes;

	/// <summary>
	/// Apply uploads the filled pixels to the GPU.
	/// </summary>
	private Texture2D getTexture(Color color) {
		int width = 4;
		int height = 4;
		Texture2D texture = new Texture2D(width,height);
		for(int y = 0; y < height; ++y) {
			for(int x = 0; x < width; ++x) {
				texture.SetPixel(x,y,color);
			}
		}
		texture.Apply();
		return texture;
	}

	public void DisableLightmaps(Color color) {
		lightmaps = LightmapSettings.lightmaps;
		lightprobes = LightmapSettings.lightProbes;

		LightmapData[] newLightmaps = new LightmapData[lightmaps.Length];
		for(int i = 0; i < lightmaps.Length; ++i) {
			LightmapData data = new LightmapData();
			// Each lightmap gets its own new texture; near lightmaps are kept unchanged.
			data.lightmapFar = getTexture(color);
			data.lightmapNear = lightmaps[i].lightmapNear;
			newLightmaps[i] = data;
		}

		LightmapSettings.lightmaps = newLightmaps;
		LightmapSettings.lightProbes = null;
	}

	public void EnableLightmaps() {
		LightmapSettings.lightmaps = lightmaps;
		LightmapSettings.lightProbes = lightprobes;
	}
}
