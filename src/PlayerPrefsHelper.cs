/*
 * Static wrappers around PlayerPrefs. Booleans are stored as the int 1 or 0, and each overload
 * with a default returns that default only when the key is absent.
 */
using UnityEngine;

public class PlayerPrefsHelper : MonoBehaviour {

 	public static void SetBool ( string name, bool value ){
		 PlayerPrefs.SetInt ( name, value ? 1 : 0 );
	 }
 
 	public static bool GetBool ( string name ){
		 // Any stored value other than 1 reads as false, and a missing key reads as 0 and so as
		 // false.
		 return PlayerPrefs.GetInt ( name ) == 1 ? true : false;
	 }
 
 	public static bool GetBool ( string name, bool defaultValue ){
		 if ( PlayerPrefs.HasKey ( name ) ){
			 return GetBool ( name );
		 }
		 return defaultValue;
	 }

	 public static void SetInt ( string name, int value ){
		 PlayerPrefs.SetInt ( name, value );
	 }
 
 	public static int GetInt ( string name ){
		 return PlayerPrefs.GetInt ( name );
	 }
 
 	public static int GetInt ( string name, int defaultValue ){
		 if ( PlayerPrefs.HasKey ( name ) ){
			 return GetInt ( name );
		 }
		 return defaultValue;
	 }

	 public static void SetFloat ( string name, float value ){
		 PlayerPrefs.SetFloat ( name, value );
	 }
 
 	public static float GetFloat ( string name ){
		 return PlayerPrefs.GetFloat ( name );
	 }
 
 	public static float GetFloat ( string name, float defaultValue ){
		 if ( PlayerPrefs.HasKey ( name ) ){
			 return GetFloat ( name );
		 }
		 return defaultValue;
	 }
 
}
