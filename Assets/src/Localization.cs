/*
 * Holds the language list received from the server, the current language id, and a table from word
 * index to per-language texts. Lookups fall back to a "default" entry, and for an unregistered
 * index that entry is the index itself. Refresh notifies OnRefresh subscribers so they can reload
 * their texts after the table or language changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X;

public static class Localization {
	public delegate void OnEventDgt();
	
	public static OnEventDgt OnRefresh;
	public class Language {
		public int id;
		public int flag_id;
		public string str_id;
		public string name;
		public bool enabled;
		
		public Language (ISFSObject o) {
			id = o.GetInt("id");
			flag_id = o.GetInt("flag_id");
			str_id = o.GetUtfString("str_id");
			name = o.GetUtfString("name");
			// Any nonzero value counts as enabled.
			enabled = (o.GetInt("enabled")==0)?false:true;
		}
	}

	public static List<Language> languages = new List<Language>();
	public static string currentLanguage = string.Empty; // "default" words until login sets it
	
	private static Dictionary<string, Dictionary<string, string>> words = new Dictionary<string, Dictionary<string, string>>();

	public static void SetupLanguages(ISFSArray langs) {
		languages.Clear();
		for(int i=0; i<langs.Count; i++) {
			ISFSObject o = langs.GetSFSObject(i);
			Language l = new Language(o);
			languages.Add(l);
		}
	}

	public static int FindLanguageID(string lang) {
		foreach(Language l in languages) {
			if(l.str_id==lang)
				return l.id;
		}
		// An unknown language id maps to 1 rather than failing.
		return 1;
	}
	
	public static bool LanguagesLoaded() {
		return (languages.Count>0)?true:false;
	}

	public static Language FindLanguage(string lang) {
		foreach(Language l in languages) {
			if(l.str_id==lang)
				return l;
		}
		return null;
	}
	
	public static void Refresh() {
		if(OnRefresh!=null)
			OnRefresh();
	}
	
	public static void SetupWord(string index) {
		Dictionary<string, string> newDict = new Dictionary<string, string>();
		words[index] = newDict;
	}
	
	/// <summary>
	/// The index must be registered with SetupWord first, since for other indexes GetWord hands
	/// back a new dictionary that is not stored. Literal backslash-n sequences become real line
	/// breaks.
	/// </summary>
	public static bool AddTranslate(string index, string word, string lang) {
		Dictionary<string, string> w = GetWord(index);
		if(w==null)
			return false;
		w[lang] = word.Replace("\\n", "\n");
		return true;
	}
	
	public static Dictionary<string, string> GetWordUnsafe(string index) {
		if(words.ContainsKey(index))
			return words[index];
		return null;
	}
	
	public static Dictionary<string, string> GetWord(string index) {
		if(words.ContainsKey(index))
			return words[index];
		// The fallback dictionary maps "default" to the index itself and is created on each call.
		return new Dictionary<string, string>() { {"default", index} };
	}

	public static string plural(string word, int num) {
		//-Number ENDINGS word_пункт_пункта_пунктов
		var words = word.Split("_"[0]);
		if(words.Length>2) {
			string form;
			if((num%10==1) && (num%100!=11))
				form = words[0];
			else
				if((num%10>=2) && (num%10<=4) && ((num%100<10) || (num%100>=20)))
					form = words[1];
				else
					form = words[2]; // 11, 12, 13,14,15,16,17,18,19
			return form;
		}
		else if(words.Length>1) {
			return ((num%10==1)&&(num%100!=11))?words[0]:words[1];
		}
		else
			return word;
	}

	public static string GetTranslationForWordIndex(string index, int num) {
		return GetTranslationForWord(GetWord(index), num);
	}
	
	public static string GetTranslationForWordIndex(string index) {
		return GetTranslationForWord(GetWord(index));
	}

	public static string GetTranslationForWord(Dictionary<string, string> word, int num) {
		if(word==null) return string.Empty;
		// Unlike the one-argument overload, this has no "default" fallback, so a word lacking the
		// current language gives an empty string.
		if(!word.ContainsKey(Localization.currentLanguage)) return string.Empty;
		return plural(word[currentLanguage], num);
	}

	public static string GetTranslationForWord(Dictionary<string, string> word) {
		return GetTranslationForWordWithLang(word, currentLanguage);
	}

	/// <summary>
	/// Returns the text for the given language, then the "default" entry, then an empty string.
	/// </summary>
	public static string GetTranslationForWordWithLang(Dictionary<string, string> word, string language) {
		if(word==null) return string.Empty;
		if(!word.ContainsKey(language)) {
			if(!word.ContainsKey("default")) return string.Empty;
			return word["default"];
		}
		return word[language];
	}
	
	public static void SetCurrentLanguage(string lang) {
		currentLanguage = lang;
		Debug.Log("Language = "+lang);
	}

	public static void SetCurrentLanguage(int lang) {
		// lang is a position in languages, not a Language.id; an out-of-range position only logs
		// an error and keeps the current language.
		if(lang>=0 && lang<languages.Count) {
			currentLanguage = languages[lang].str_id;
			Debug.Log("Language = "+currentLanguage);
		} else
			Debug.LogError("Invalid language id: "+lang);
	}

	public static string GetCurrentLanguage() {
		return currentLanguage;
	}
}
