/*
 * Loads the translations XML resource once into a static table of keys to per-language strings,
 * and looks strings up in the player's language. That language comes from the saved "language"
 * pref, or else from the system language, which is then saved. A key with no entry for that
 * language falls back to English.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;

public class Translations : MonoBehaviour
{
    //make us a singleton please
    private static Translations _instance = null;

    public void Awake()
    {

	}
    
    //store our words here
    private static Dictionary<string, Dictionary<LanguageId, string>> _messages;
    public static Dictionary<string, Dictionary<LanguageId, string>> messages
    {
        get
        {
            // _messages is set only when read parses the XML, so if the resource is missing or
            // unreadable it stays null and each access tries the load again.
            if ( _messages == null )
            {
                TextAsset table = Resources.Load("translations") as TextAsset;
                read(ref table);
            }
            return _messages;
        }
    }

	//return our singleton
	public static Translations Instance
	{
		get 
		{
			if(_instance == null)
			{
				// Awake does not set _instance, so a Translations already in the scene is not
				// found here and a new object is made.
				_instance = new GameObject("Translations").AddComponent<Translations>();
			}
			return _instance;
		}
	}

	//take from systemLanguage to language
	private static LanguageId langfix( string lang )
	{
		switch ( lang )
		{
		case "English":
			return LanguageId.en;
		case "French":
			return LanguageId.fr;
		case "Italian":
			return LanguageId.it;
		case "German":
			return LanguageId.de;
		case "Spanish":
			return LanguageId.es;
		case "Japanese":
			return LanguageId.jp;           
		case "Russian":
			return LanguageId.ru;                  
		case "Indonesian":
			return LanguageId.id;
		case "Thai":
			return LanguageId.th;
		case "Portuguese":
			return LanguageId.pt;
		case "Korean":
			return LanguageId.kp;
		case "Chinese":
			return LanguageId.cn;
		case "Klingon":
			return LanguageId.kl;
		// Any system language not listed maps to English.
		default:
			return LanguageId.en;
		}
	}

	public static string LanguageName
	{
		get
		{
			LanguageId lang = PlayerPrefs.HasKey("language") ? (LanguageId)System.Enum.Parse(typeof(LanguageId), PlayerPrefs.GetString("language")) : langfix(Application.systemLanguage.ToString());
			return Translations._messages["langname"][lang];
		}
	}
	
	public static LanguageId Language
	{
		get
		{
			String l = PlayerPrefs.GetString("language");
			// IsDefined matches the stored string against member names, so a saved value that is
			// not a member is replaced from the system language.
			if ( PlayerPrefs.HasKey("language") && Enum.IsDefined(typeof(LanguageId), l ) )
			{
				return (LanguageId)System.Enum.Parse(typeof(LanguageId), l );
			}
			
			String sl = Application.systemLanguage.ToString();
			// The setter saves the mapped value, so this second read takes the first branch; a
			// French device stores "fr" and returns LanguageId.fr.
			Language = langfix(sl);
			return Language;
		}
		set
		{
			PlayerPrefs.SetString("language", value.ToString() );
			PlayerPrefs.Save();
		}
	}
	
	public static String Xlat(String key)
	{
		if ( messages != null && messages.ContainsKey(key) )
		{
			Dictionary<LanguageId, string> e = messages[key];
			
			if ( e.ContainsKey(Language) )
			{
				return e[Language];
			}
			
			// Reached when the key exists but lacks the current language, so such a key needs an
			// en attribute.
			return e[LanguageId.en];
		}
		
		// Returned for unknown keys and when no table could be loaded.
		return "missing";
	}
	
	public static Dictionary<string, Dictionary<LanguageId, string>> read(ref TextAsset fid)
	{
		Dictionary<string, Dictionary<LanguageId, string>> messages = new Dictionary<string, Dictionary<LanguageId, string>>();
		
		if ( fid == null )
		{
			return messages;
		}
		
		System.IO.MemoryStream stream = new System.IO.MemoryStream(fid.bytes);
		XmlReader reader = XmlReader.Create(stream);
		
		if ( reader == null )
		{
			return messages;
		}
		
		XmlDocument document = new XmlDocument();
		
		try
		{
			document.Load(reader);
		}
		catch
		{
			return messages;
		}
		
		var mnodes = document.GetElementsByTagName("message");
		
		foreach ( XmlNode l in mnodes )
		{
			// The "named" attribute may come anywhere: the loop below skips it and treats every
			// other attribute as a language code.
			string key = l.Attributes["named"].Value;
			Dictionary<LanguageId, string> wordlist = new Dictionary<LanguageId, string>();
			
			for(int i = 0; i < l.Attributes.Count; i++)
			{
				if ( l.Attributes[i].Name == "named" )
				{
					continue;
				}
				string message = l.Attributes[i].Value;
				// Each attribute other than named must be spelled as a LanguageId member, such as
				// en or fr.
				LanguageId lang = (LanguageId) System.Enum.Parse(typeof(LanguageId), l.Attributes[i].Name);
				
				wordlist.Add(lang, message);
			}
			
			try
			{
				// A repeated key keeps its first entry; later messages with that name are dropped.
				messages.Add(key, wordlist);
			}
			catch { }
		}
		Translations._messages = messages;
		return messages;
	}
}
