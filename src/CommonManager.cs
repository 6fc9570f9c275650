/*
 * Static helpers over PlayerPrefs. Reads return an empty string or 0 when the key is absent, and
 * saves write straight through. loginSuccess is a shared static flag.
 */
using UnityEngine;

public class CommonManager : MonoBehaviour
{
		public static  bool loginSuccess = false;
		public static string GetStringPlayerPrefs (string key)
		{
				if (PlayerPrefs.HasKey (key)) {
						return PlayerPrefs.GetString (key);
				}
				return string.Empty;
		}

		public static void SaveStringPlayerPrefs (string key, string value)
		{
				PlayerPrefs.SetString (key, value);
		}

		public static int GetIntPlayerPrefs (string key)
		{
				if (PlayerPrefs.HasKey (key)) {
						return PlayerPrefs.GetInt (key);
				}
				return 0;
		}

		public static void SaveIntPlayerPrefs (string key, int value)
		{
				PlayerPrefs.SetInt (key, value);
		}

}
