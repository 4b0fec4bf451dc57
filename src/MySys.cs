/*
 * Stores bool and DateTime values in PlayerPrefs as int and string.
 */
using UnityEngine;


public class MySys : MonoBehaviour {


	//----------------
	//
	//		PlayerPrefs
	//
	//----------------

	public static void Prefs_SetBool(string nam, bool val) {
		PlayerPrefs.SetInt(nam, val?1:0);
	}
	public static bool Prefs_GetBool(string nam, bool def) {
		// Bools are kept as 1/0; Convert.ToBoolean on an int is true for any nonzero value.
		return System.Convert.ToBoolean( PlayerPrefs.GetInt(nam, def?1:0) );
	}
	
	//----------------
	//
	//		PlayerPrefs時間
	//
	//----------------

	public static void Prefs_SetTime(string nam, System.DateTime val) {
		PlayerPrefs.SetString(nam, val.ToString());
	}
	public static System.DateTime Prefs_GetTime(string nam, System.DateTime def) {

		string st = PlayerPrefs.GetString(nam, def.ToString());
		print("UserData Loaded... : "+nam+" = "+st);
		System.DateTime dt;
		// The value is written and parsed with the current culture; unreadable text falls back to
		// def.
		if( System.DateTime.TryParse(st, out dt) ) {
			return dt; // OK
		}
		return def; // NG
	}

	

}
