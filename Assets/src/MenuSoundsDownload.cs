/*
 * Loads menu audio and starts the menu music, downloading the sound bundle first when no clips are
 * cached yet.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSoundsDownload : MonoBehaviour
{
	public LoadingBundle soundsLoading;

	private void Awake()
	{
		soundsLoading.OnDownloadedAC += OnDownloadedAC;

		// A null or empty clip list triggers a download. Otherwise the cached clips are reused and
		// the music starts at once.
		if (Sounds.menu.sounds == null)
			DownloadSounds();
		else
			if (Sounds.menu.sounds.Count == 0)
				DownloadSounds();
			else
				Sounds.menu.PlayMusic("menu_music", 0.4f);
	}

	private void DownloadSounds()
	{
		soundsLoading.formData = "sounds/menu_sounds";
		// The bundle version is the manifest hash for this path.
		soundsLoading.version = ManifestDownloader.Instance.GetHash(soundsLoading.formData);
		soundsLoading.Download();
	}

	private void OnDownloadedAC(List<AudioClip> audioClips)
	{
		Sounds.menu.sounds = audioClips;
		Sounds.menu.PlayMusic("menu_music", 0.4f);
	}

	private void OnDestroy()
	{
		// Unsubscribing keeps the bundle loader from calling back into a destroyed component.
		if (soundsLoading != null)
			soundsLoading.OnDownloadedAC -= OnDownloadedAC;
	}
}
