/*
 * Loads localized strings from tab-separated text assets under Resources/Localize into two static
 * tables and serves them by key. LoadLanguageFile(bool) first picks the language. It tries the
 * editor test language on the MUI component of the object named System, then the Language
 * PlayerPref, then the system language. It then fills textTable through the private overload, sets
 * footerMulti and fills textTableMulti. footerMulti must be set before the multi load because it
 * selects that table's column. Values then have <%key%> placeholders replaced from both tables,
 * and GetText checks the multi table before textTable.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class Localize : MonoBehaviour
{
	/// <summary>
	/// Column indexes into a tab-split line, where column 0 holds the key; LoadAdditionalText reads
	/// one field to the left of these.
	/// </summary>
	public const int LANGUAGE_JAPANESE = 1;
	public const int LANGUAGE_ENGLISH = 2;
	public const int LANGUAGE_SPANISH = 3;
	public const int LANGUAGE_INDONESIAN = 4;
	public const int LANGUAGE_CHINESE_CN = 5;
	public const int LANGUAGE_CHINESE_TW = 6;
	public const int LANGUAGE_KOREAN = 7;
	public const int LANGUAGE_FRENCH = 8;
	public const int LANGUAGE_GERMAN = 9;
	
	static Hashtable	textTable;
	static Hashtable	textTableMulti;
	public static string	footer;
	public static string	footerMulti;
	public static SystemLanguage		language;
	static private Localize m_instance = null;
	
	
	static bool initialized = false;
	private Localize() { }
	/// <summary>
	/// On first use, creates a GameObject named Localizer carrying this component; the loaders call
	/// it only for that side effect.
	/// </summary>
	private static Localize Instance {
		get {
			if (m_instance == null) {
				GameObject go = new GameObject("Localizer");
				m_instance = go.AddComponent(typeof(Localize)) as Localize;
			}
			return m_instance;
		}
	}
	
	public static Localize GetInstance() { return Instance; }
	
	public static void LoadLanguageFile(bool flgFrc = false)
	{
		// Later calls do nothing unless forced, so a changed Language pref only takes effect with
		// flgFrc set to true.
		if (initialized && !flgFrc) return;
		
		// This lookup runs on every platform, so a GameObject named System with an MUI component
		// must exist before the first load.
		MUI mui = GameObject.Find("System").GetComponent<MUI>(); 
		bool useTestLanguage = false;
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			if (mui.TestLanguage != SystemLanguage.Unknown) {
				language = mui.TestLanguage;
				useTestLanguage = true;
			}
		}
		if (!useTestLanguage) {
			// Any stored value not listed, including the Default fallback, uses
			// Application.systemLanguage.
			switch (PlayerPrefs.GetString("Language", "Default")) {
			case "English":	language = SystemLanguage.English;	break;
			case "Japanese":	language = SystemLanguage.Japanese;	break;
			case "Spanish":	language = SystemLanguage.Spanish;	break;
			case "French":	language = SystemLanguage.French;	break;
			case "Indonesian":	language = SystemLanguage.Indonesian;	break;
			case "Chinese_CN":
				language = SystemLanguage.ChineseSimplified;	break;
			case "Chinese_TW":
				language = SystemLanguage.ChineseTraditional;	break;
			case "Korean":	language = SystemLanguage.Korean;	break;
			case "German":	language = SystemLanguage.German;	break;
			default:
				language = Application.systemLanguage;
				break;
			}
		}
		LoadLanguageFile(language);
		initialized = true;

		// footerMulti both tags the language and picks the multi-table column; Portuguese shares
		// the Spanish (ES) column and generic Chinese the simplified (CN) one.
		switch (language) {
		case SystemLanguage.Chinese:			footerMulti = "(CN)";	break;
		case SystemLanguage.ChineseSimplified:	footerMulti = "(CN)";	break;
		case SystemLanguage.ChineseTraditional:	footerMulti = "(TW)";	break;
		case SystemLanguage.French:			footerMulti = "(FR)";	break;
		case SystemLanguage.Indonesian:			footerMulti = "(ID)";	break;
		case SystemLanguage.Japanese:			footerMulti = "";	break;
		case SystemLanguage.Korean:			footerMulti = "(KR)";	break;
		case SystemLanguage.Portuguese:			footerMulti = "(ES)";	break;
		case SystemLanguage.Spanish:			footerMulti = "(ES)";	break;
		case SystemLanguage.German:			footerMulti = "(DE)";	break;
		case SystemLanguage.English:
		default:					footerMulti = "(Eng)";	break;
		}
		LoadLanguageFileMulti();

		// Values are copied out to arrays because assigning into a Hashtable while enumerating its
		// Keys throws.
		String[] ks  = new String[textTable.Count];
		String[] val = new String[textTable.Count];
		String[] ksM  = new String[textTableMulti.Count];
		String[] valM = new String[textTableMulti.Count];
		int n = 0;
		foreach (String key in textTable.Keys) {ks[n] = key; val[n++] = (String)textTable[key];}
		n = 0;
		foreach (String key in textTableMulti.Keys) {ksM[n] = key; valM[n++] = (String)textTableMulti[key];}
		// This is one pass in Hashtable enumeration order, so a placeholder brought in by a
		// replacement is filled only if its key is scanned later. textTable values are expanded
		// first, so the multi pass below sees them already expanded. Example: with Name = Bob and
		// Greet = Hi <%Name%>, Greet becomes Hi Bob.
		for (int i = 0; i < ks.Length; i++) {
			for (int j = 0; j < ks.Length; j++) {
				val[i] = val[i].Replace("<%"+ks[j]+"%>", val[j]);
			}
			for (int j = 0; j < ksM.Length; j++) {
				val[i] = val[i].Replace("<%"+ksM[j]+"%>", valM[j]);
			}
		}
		for (int i = 0; i < ksM.Length; i++) {
			for (int j = 0; j < ks.Length; j++) {
				valM[i] = valM[i].Replace("<%"+ks[j]+"%>", val[j]);
			}
			for (int j = 0; j < ksM.Length; j++) {
				valM[i] = valM[i].Replace("<%"+ksM[j]+"%>", valM[j]);
			}
		}
		textTable = new Hashtable();
		textTable.Clear();
		for(int i=0; i<ks.Length; i++)
			textTable.Add(ks[i], val[i]);
		textTableMulti = new Hashtable();
		textTableMulti.Clear();
		for(int i=0; i<ksM.Length; i++)
			textTableMulti.Add(ksM[i], valM[i]);
	}
	
	private static void LoadLanguageFile(SystemLanguage lang)
	{
		GetInstance();
		
		TextAsset[] textAssets = new TextAsset[] {
			Resources.Load("Localize/Secondary") as TextAsset,
			Resources.Load("Localize/Primary") as TextAsset,
		};
		textTable = new Hashtable();
		textTable.Clear();
		int idx = LANGUAGE_ENGLISH;
		// Only Japanese reads column 1; every other language reads the English column 2 of these
		// files.
		switch (lang) {
		case SystemLanguage.Japanese:	idx = LANGUAGE_JAPANESE;	break;
		case SystemLanguage.English:
		default:					idx = LANGUAGE_ENGLISH;	break;
		}
		for(int i = 0 ; i < textAssets.Length ; i++) {
			// Secondary is read before Primary, and Hashtable.Add throws on a duplicate key, so a
			// key may appear only once across both files.
			if (textAssets[i] == null) continue;
			StringReader reader = new StringReader(textAssets[i].text);
			string line;
			while((line = reader.ReadLine()) != null) {
				if (line.Length <= 0) continue;
				if (line.StartsWith("//")) continue;
				String[] parts = line.Split('\t');
				String key = parts[0];
				// Each kept line needs at least idx + 1 tab fields, or this index throws.
				String val = parts[idx];
				// Turns the two characters backslash and n into a real newline.
				val = val.Replace("\\n" , "\n");
				textTable.Add(key, val);
			}
			reader.Close();
		}
		
		String[] ks  = new String[textTable.Count];
		String[] vals = new String[textTable.Count];
		int n = 0;
		foreach (String key in textTable.Keys) {ks[n] = key; vals[n++] = (String)textTable[key];}
		for (int i = 0; i < ks.Length; i++) {
			for (int j = 0; j < ks.Length; j++) {
				vals[i] = vals[i].Replace("<%"+ks[j]+"%>", vals[j]);
			}
		}
		textTable = new Hashtable();
		textTable.Clear();
		for (int i = 0; i < ks.Length; i++)
			textTable.Add(ks[i], vals[i]);

		if (lang == SystemLanguage.Japanese)
			footer = "";
		else
			footer = "(Eng)";
		
	}
	
	public static void LoadLanguageFileMulti()
	{
		TextAsset[] textAssets = new TextAsset[] {
			Resources.Load("Localize/SecondaryMulti") as TextAsset,
			Resources.Load("Localize/PrimaryMulti") as TextAsset,
		};
		textTableMulti = new Hashtable();
		textTableMulti.Clear();
		int idx = LANGUAGE_ENGLISH;
		// When this is called on its own, footerMulti still holds the last chosen language; null
		// or an unknown tag falls to English.
		switch (footerMulti) {
		case ""   :	idx = LANGUAGE_JAPANESE;	break;
		case "(Eng)":	idx = LANGUAGE_ENGLISH;	break;
		case "(ES)" :	idx = LANGUAGE_SPANISH;	break;
		case "(FR)" :	idx = LANGUAGE_FRENCH;	break;
		case "(ID)" :	idx = LANGUAGE_INDONESIAN;	break;
		case "(CN)" :	idx = LANGUAGE_CHINESE_CN;	break;
		case "(TW)" :	idx = LANGUAGE_CHINESE_TW;	break;
		case "(KR)" :	idx = LANGUAGE_KOREAN;	break;
		case "(DE)" :	idx = LANGUAGE_GERMAN;	break;
		default    :	idx = LANGUAGE_ENGLISH;	break;
		}
		for(int i = 0 ; i < textAssets.Length ; i++) {
			if (textAssets[i] == null) continue;
			StringReader reader = new StringReader(textAssets[i].text);
			// The first line of each multi file is skipped as a header, even if it holds data.
			reader.ReadLine();
			string line;
			while((line = reader.ReadLine()) != null) {
				if (line.Length <= 0) continue;
				if (line.StartsWith("//")) continue;
				String[] parts = line.Split('\t');
				String key = parts[0];
				String val = parts[idx];
				// An empty translation cell falls back to the English column, so untranslated keys
				// still show text.
				if (val == String.Empty) {
					val = parts[LANGUAGE_ENGLISH];
				}
				val = val.Replace("\\n" , "\n");
				textTableMulti.Add(key, val);
			}
			reader.Close();
		}
		
		String[] ks  = new String[textTableMulti.Count];
		String[] vals = new String[textTableMulti.Count];
		int n = 0;
		foreach (String key in textTableMulti.Keys) {ks[n] = key; vals[n++] = (String)textTableMulti[key];}
		for (int i = 0; i < ks.Length; i++) {
			for (int j = 0; j < ks.Length; j++) {
				vals[i] = vals[i].Replace("<%"+ks[j]+"%>", vals[j]);
			}
		}
		textTableMulti = new Hashtable();
		textTableMulti.Clear();
		for (int i = 0; i < ks.Length; i++)
			textTableMulti.Add(ks[i], vals[i]);
	}
	
	// Retrieve a localized value for a string
	public static string GetText(string key)
	{
		string result = GetTextMulti(key);
		// An empty multi value counts as missing and falls through to textTable; a key found in
		// neither table yields an empty string, not null.
		if (result != String.Empty) return result;
		if (textTable == null) return String.Empty;
		if (textTable.ContainsKey(key) == false) return String.Empty;
		return textTable[key].ToString();
	}
	public static string GetTextMulti(string key)
	{
		if (textTableMulti == null) return String.Empty;
		if (textTableMulti.ContainsKey(key) == false) return String.Empty;
		return textTableMulti[key].ToString();
	}
	
	public static void MakeFontCache(Font font, int size, FontStyle style)
	{
		// Asks the font for every textTable value's glyphs at this size and style, so they are in
		// its texture before drawing. Multi values are not included, and textTable must be loaded
		// first or the foreach throws.
		foreach (string str in textTable.Values) {
			font.RequestCharactersInTexture(str, size, style);
		}
	}

	/// <summary>
	/// Reads a pipe-separated Resources/Localize file, adding one value per kept line in the column
	/// for footerMulti; without a prior language load it reads English.
	/// </summary>
	public static string[] LoadAdditionalText(string fileName)
	{
		GetInstance();
		
		TextAsset textAssets = Resources.Load("Localize/" + fileName) as TextAsset;
		string[] result = new string[0];

		int idx = LANGUAGE_ENGLISH;
		switch (footerMulti) {
		case ""   :	idx = LANGUAGE_JAPANESE;	break;
		case "(Eng)":	idx = LANGUAGE_ENGLISH;	break;
		case "(ES)" :	idx = LANGUAGE_SPANISH;	break;
		case "(FR)" :	idx = LANGUAGE_FRENCH;	break;
		case "(ID)" :	idx = LANGUAGE_INDONESIAN;	break;
		case "(CN)" :	idx = LANGUAGE_CHINESE_CN;	break;
		case "(TW)" :	idx = LANGUAGE_CHINESE_TW;	break;
		case "(KR)" :	idx = LANGUAGE_KOREAN;	break;
		case "(DE)" :	idx = LANGUAGE_GERMAN;	break;
		default    :	idx = LANGUAGE_ENGLISH;	break;
		}
		// A missing asset returns null, while a file with no kept lines returns an empty array.
		if (textAssets == null) return null;
		StringReader reader = new StringReader(textAssets.text);
		string line;
		while((line = reader.ReadLine()) != null) {
			// Empty lines are skipped, as in the loaders above.
			if (line.Length <= 0) continue;
			if (line.StartsWith("//")) continue;
			String[] parts = line.Split('|');
			String val = String.Empty;
			// Fields here start one lower than in the tab files: Japanese is 0 and English is 1. A
			// short line or empty cell falls back to field 1, so every kept line needs at least
			// two fields.
			if ((idx - 1) < parts.Length) {
				val = parts[idx - 1];
			}
			if (val == String.Empty) {
				val = parts[1];
			}
			val = val.Replace("\\n" , "\n");
			result = MyArray.StrAdd(result, val);
		}
		reader.Close();
		
		return result;
	}
}
