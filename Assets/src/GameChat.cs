/*
 * Builds the static list of chat words from a byte array of ids plus a fixed grid of booster
 * words, keeps each word's translation in step with the current language, and answers lookups by
 * id or key. Setup fills the list and hooks OnLocalizationRefresh onto Localization.OnRefresh, so
 * each later language refresh reruns Translate over the same words.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public static class GameChat {
	public class Word {
		public int id;
		public string key;
		public string translation;
		public Money.MoneyTypes moneytype;
		public int cost;
		public bool owned;
		public bool installed;
	}

	public static List<GameChat.Word> words = new List<GameChat.Word>();

	public static void Setup(byte[] data) {
		try {
			// Removing the handler first means calling Setup again does not leave it subscribed
			// twice.
			Localization.OnRefresh -= OnLocalizationRefresh;
		} catch { Debug.LogWarning("Delegate setuping error"); };
		words.Clear();
		for(int i=0; i<data.Length; i++) {
			var w = new Word();
			w.id = data[i];
			// The key pads the id to two digits, so byte 7 gives id 7 and key GAMECHAT_07.
			w.key = "GAMECHAT_"+data[i].ToString("D2");
			w.moneytype = Money.MoneyTypes.Dollars;
			w.cost = 0;
			w.owned = true;
			w.installed = true;
			words.Add(w);
		}
		// Adds nine booster words: a=1, b=2 gives id 1000+3+2 = 1005 and key
		// GAMECHAT_BOOSTER_2_VAR_3.
		for(int a=0; a<3; a++)
		for(int b=0; b<3; b++) {
			var w = new Word();
			w.id = 1000+(a*3)+b;
			w.key = "GAMECHAT_BOOSTER_"+(a + 1)+"_VAR_"+(b + 1);
			w.moneytype = Money.MoneyTypes.Dollars;
			w.cost = 0;
			w.owned = true;
			w.installed = true;
			words.Add(w);
		}
		Translate();
		Localization.OnRefresh += OnLocalizationRefresh;
	}

	static private void OnLocalizationRefresh () {
		Translate();
	}

	public static void Translate() {
		// A key with no registered translations gets the fallback entry from Localization.GetWord,
		// so its translation becomes the key text itself.
		foreach(Word w in words)
			w.translation = Localization.GetTranslationForWord(Localization.GetWord(w.key));
	}

	public static Word GetWord(int id) {
		return GetWordViaId(id);
	}
	public static Word GetWord(string key) {
		return GetWordViaKey(key);
	}

	public static List<Word> GetInstalledWords() {
		List<Word> newwords = new List<Word>();
		for(int i=0, s=words.Count; i<s; i++) {
			if(words[i].installed)
				newwords.Add(words[i]);
		}
		int val = 6;
		if(newwords.Count>val)
			Debug.LogWarning("Installed chat words greater "+val);
		return newwords;
	}

	public static List<Word> GetTestWords() {
		List<Word> newwords = new List<Word>();
		for(int i=0, s=6; i<s; i++) {
			var w = new Word();
			w.translation = "Bla bla bla"+UnityEngine.Random.Range(100, 1000000)+UnityEngine.Random.Range(100, 1000000)+UnityEngine.Random.Range(100, 1000000);
			w.id = i;
			newwords.Add(w);
		}
		int val = 6;
		if(newwords.Count>val)
			Debug.LogWarning("Installed chat words greater "+val);
		return newwords;
	}

	/// <summary>
	/// Linear scan that returns the first match, so with duplicate ids in the data the later words
	/// are never found; an unknown id gives null.
	/// </summary>
	private static Word GetWordViaId(int id) {
		foreach(Word w in words) {
			if(w.id==id)
				return w;
		}
		return null;
	}
	private static Word GetWordViaKey(string key) {
		foreach(Word w in words) {
			if(w.key==key)
				return w;
		}
		return null;
	}
}
