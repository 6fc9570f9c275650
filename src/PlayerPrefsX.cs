/*
 * Stores arrays in Unity's PlayerPrefs by packing each into one string under a key. Numbers and
 * bools are joined with '|', strings with a chosen separator that defaults to a newline, and a
 * Vector3 is kept as a three-float array. Every getter splits the stored string and converts each
 * piece back. For a missing key, getters return an empty array, or with the default overloads,
 * defaultSize copies of defaultValue. Setters return false for an empty array or when
 * PlayerPrefs.SetString throws, otherwise true.
 */
using UnityEngine;
using System;
using System.Text;

public static class PlayerPrefsX
{

    public static bool SetVector3(string key, Vector3 vector)
    {
        // Stored as "x|y|z", so (1, 2, 3) becomes "1|2|3".
        return SetFloatArray(key, new[] { vector.x, vector.y, vector.z });
    }

    public static Vector3 GetVector3(string key)
    {
        float[] floatArray = GetFloatArray(key);

        // A missing key gives an empty array, so it also reads as Vector3.zero, as does a key
        // holding fewer than three values.
        if (floatArray.Length < 3)
        {
            return Vector3.zero;
        }

        return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
    }

    public static bool SetBoolArray(string key, params bool[] boolArray)
    {
        // An empty array is refused rather than stored. Reading a missing key gives an empty array
        // anyway.
        if (boolArray.Length == 0)
        {
            return false;
        }

        StringBuilder boolBuilder = new StringBuilder();
        // Appends a separator after every element except the last, so {true, false} becomes
        // "True|False", which Convert.ToBoolean reads back.
        for (int i = 0; i < boolArray.Length - 1; i++)
        {
            boolBuilder.Append(boolArray[i]).Append("|");
        }
        boolBuilder.Append(boolArray[boolArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, boolBuilder.ToString());
        }
        catch (Exception)
        {

            return false;
        }
        return true;
    }

    public static bool[] GetBoolArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] boolArray = PlayerPrefs.GetString(key).Split('|');
            bool[] result = new bool[boolArray.Length];

            for (int i = 0; i < boolArray.Length; i++)
            {
                // Convert.ToBoolean throws FormatException for any piece other than true or false,
                // ignoring case.
                result[i] = Convert.ToBoolean(boolArray[i]);
            }
            return result;
        }

        return new bool[0];
    }

    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // The default applies only to a missing key. A stored array is returned at its own
            // length, whatever defaultSize is.
            return GetBoolArray(key);
        }

        bool[] defaultArray = new bool[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            defaultArray[i] = defaultValue;
        }

        return defaultArray;
    }


    public static bool SetIntArray(string key, params int[] intArray)
    {
        if (intArray.Length == 0)
        {
            return false;
        }

        StringBuilder intBuilder = new StringBuilder();
        // SetIntArray(k, 3, 5, 7) stores "3|5|7".
        for (int i = 0; i < intArray.Length - 1; i++)
        {
            intBuilder.Append(intArray[i]).Append("|");
        }
        intBuilder.Append(intArray[intArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, intBuilder.ToString());
        }
        catch (Exception)
        {

            return false;
        }
        return true;
    }

    public static int[] GetIntArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] intArray = PlayerPrefs.GetString(key).Split('|');
            int[] result = new int[intArray.Length];

            for (int i = 0; i < intArray.Length; i++)
            {
                // Each piece must parse as an int, or Convert.ToInt32 throws.
                result[i] = Convert.ToInt32(intArray[i]);
            }
            return result;
        }

        return new int[0];
    }

    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetIntArray(key);
        }

        int[] defaultArray = new int[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            defaultArray[i] = defaultValue;
        }

        return defaultArray;
    }

    public static bool SetFloatArray(string key, params float[] floatArray)
    {
        if (floatArray.Length == 0)
        {
            return false;
        }

        StringBuilder floatBuilder = new StringBuilder();
        for (int i = 0; i < floatArray.Length - 1; i++)
        {
            floatBuilder.Append(floatArray[i]).Append("|");
        }
        floatBuilder.Append(floatArray[floatArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, floatBuilder.ToString());
        }
        catch (Exception)
        {

            return false;
        }
        return true;
    }

    public static float[] GetFloatArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] floatArray = PlayerPrefs.GetString(key).Split('|');
            float[] result = new float[floatArray.Length];

            for (int i = 0; i < floatArray.Length; i++)
            {
                // Parses with the current culture, the same culture StringBuilder.Append used to
                // format the value when it was stored.
                result[i] = Convert.ToSingle(floatArray[i]);
            }
            return result;
        }

        return new float[0];
    }

    public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetFloatArray(key);
        }

        float[] defaultArray = new float[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            defaultArray[i] = defaultValue;
        }

        return defaultArray;
    }

    public static bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        if (stringArray.Length == 0)
        {
            return false;
        }

        try
        {
            // A string that itself contains the separator comes back as more entries than were
            // stored: {"a|b"} saved with '|' reads back as {"a", "b"}.
            PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
        }
        catch (Exception)
        {

            return false;
        }
        return true;
    }

    public static bool SetStringArray(string key, params string[] stringArray)
    {
        // Uses a newline separator, matching the GetStringArray overloads that take no separator.
        if (!SetStringArray(key, '\n', stringArray))
        {
            return false;
        }
        return true;
    }

    public static string[] GetStringArray(string key, char separator)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(separator);
        }

        return new string[0];
    }

    public static string[] GetStringArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split('\n');
        }

        return new string[0];
    }

    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // As with the int and float versions, the default applies only when the key is
            // missing.
            return PlayerPrefs.GetString(key).Split(separator);
        }

        string[] defaultArray = new string[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            defaultArray[i] = defaultValue;
        }

        return defaultArray;
    }

    public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        return GetStringArray(key, '\n', defaultValue, defaultSize);
    }
}
