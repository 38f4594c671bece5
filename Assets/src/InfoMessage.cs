/*
 * Builds a server message from an SFS object, keeping its text only for languages in
 * Localization.languages, and returns the text for the current language or an empty string.
 */
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

public class InfoMessage {
	public int id;
	private Dictionary<string, string> _text;
	public int start;
	public int end;
	
	public InfoMessage(ISFSObject o) {
		string[] a = o.GetKeys();
		id = o.GetInt("id");
		// start and end arrive as longs and are narrowed to int.
		start = (int)o.GetLong("start");
		end = (int)o.GetLong("end");
		_text = new Dictionary<string, string>();
		foreach(Localization.Language l in Localization.languages) {
			// Texts are read from keys like text_ plus the upper-case language id but stored under
			// the id as given.
			if(o.ContainsKey("text_"+l.str_id.ToUpper()))
				_text.Add(l.str_id, o.GetUtfString("text_"+l.str_id.ToUpper()));
		}
	}

	public string text {
		get {
			if(_text.ContainsKey(Localization.currentLanguage))
				return _text[Localization.GetCurrentLanguage()];
			return string.Empty;
		}
	}
}
