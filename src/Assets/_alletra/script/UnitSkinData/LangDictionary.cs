/*
 * Stores one language's localized words in an asset as a serialized list of id/word pairs and
 * turns the list into a lookup on demand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LangDictionary : ScriptableObject
{
    [System.Serializable]
    public class Pair {
        public string id;
        public string word;
        public Pair(string id , string word) {
            this.id = id;
            this.word = word;
        }
    }
	[SerializeField]
	SystemLanguage lang;

	[SerializeField]
	List<Pair> Words = new List<Pair>();

    /// <summary>
    /// Write-only: the language can be set but not read back through this class.
    /// </summary>
    public SystemLanguage Lang {
        set {
            lang = value;
        }
    }

    public void Add( string id , string word) {
        Words.Add(new Pair(id, word));
    }

	public IDictionary<string,string> CreateDictionary( ){

		IDictionary<string,string> dic = new Dictionary<string, string>();

		foreach( var pair in Words ){
            // A repeated id overwrites the earlier entry, so the last pair in the list wins.
            if (dic.ContainsKey(pair.id))
            {
                dic[pair.id] = pair.word;
            }
            else
            {
                dic.Add(pair.id, pair.word);
            }

        }

		return dic;

	}


}
