/*
 * One offerwall entry whose internal fields can be written only within this assembly, each exposed
 * unchanged by a public getter; unset, the strings and link are null and the texture type is
 * UNKNOWN.
 */
using System;

namespace adsystem.impl
{
	public sealed class DortarexOfferwallAd {
		internal string gameTitle = null;
		internal string gameDescription = null;
		internal string texturePath = null;

		internal ETextureTypes textureType = ETextureTypes.UNKNOWN;
		internal Uri link = null;

		public string GetTitle() {
			return gameTitle;
		}

		public string GetDescription() {
			return gameDescription;
		}

		public string GetPath() {
			return texturePath;
		}

		public ETextureTypes GetTextureType() {
			return textureType;
		}

		public Uri GetLink() {
			return link;
		}
	}
}
