/*
 * Keeps the active language's id-to-text table in a static dictionary loaded from a LangDictionary
 * asset in Resources. The language comes from PlayerPrefs and defaults to Japanese; any language
 * other than Japanese is loaded as English, and that coerced choice is written back. Extra assets
 * can be merged on top, overriding matching ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public static class LocalizeManager {
	public const string prefsKey = "LANG";

	static IDictionary<string,string> langDictionary = new Dictionary<string,string>();


	public static bool Initialize() {

		return LoadDictionary( GetCurrentLang());

    }

    public static string Text(string id)
    {
        if (langDictionary.ContainsKey(id))
        {
            string ret = langDictionary[id];
            // Stored text holds a literal backslash-n, which becomes a real line break here; a
            // missing id yields a visible message instead of an exception.
            return ret.Replace("\\n","\n");
        }
        else {
            return "ID doesn't exist :" + id;
        }
    }

    public static string ReplaceText(string str, string oldValue, string newValue) {
        string _str = str;
        // Repeats Replace until oldValue no longer occurs, e.g. replacing aa with a turns aaa into
        // aa and then a.
        while (true) {
            if (_str.IndexOf(oldValue) != -1)
            {
                _str = _str.Replace(oldValue, newValue);
            }
            else {
                break;
            }
        }
        return _str;

    }

    public static string ReplaceIdText(string id, string oldValue, string newValue)
    {
        string _str = Text(id);
        return ReplaceText(_str,oldValue,newValue);

    }

	public static SystemLanguage GetCurrentLang() {

		SystemLanguage defaultLang = SystemLanguage.Japanese;

		int key = PlayerPrefs.GetInt( prefsKey , (int)defaultLang  );

		return (SystemLanguage)key;
		


	}

	public static bool LoadDictionary( SystemLanguage lang ){

		if( lang != SystemLanguage.Japanese) {
			lang = SystemLanguage.English;
		}

		
		// The coerced value is what gets stored, so a saved French setting becomes English.
		PlayerPrefs.SetInt ( prefsKey , (int)lang );


		string assetPath = "Common/LocalizeData/"+lang.ToString();
		langDictionary = LoadLangDictionary( assetPath );

		return langDictionary != null;
	}

	static IDictionary<string,string>  LoadLangDictionary( string assetPath ){ 
		
		var targetAsset = Resources.Load<LangDictionary>( assetPath );

        if (targetAsset == null) {           
            return null;
        }

        return targetAsset.CreateDictionary ();

	}

	public static bool LoadAdditionalLangDictionary( LangDictionary dic ) {

		foreach( var pair in dic.CreateDictionary() ){

			langDictionary[pair.Key] = pair.Value;
		}
		return true;

	}

}
