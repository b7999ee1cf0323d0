using System;
using System.Collections.Generic;
using System.Xml;
using Android.Util;
using System.Globalization;

public static class Extensions
{
    /// <summary>
    /// Parses "0x"-prefixed input as base-16 Int32 and anything else with the current culture;
    /// returns dDefaultValue for input that fails to convert.
    /// </summary>
    public static double ToDouble(this String sInput, double dDefaultValue)
    {
        try
        {
            // A null input throws here and the outer catch returns the default.
            if (sInput.StartsWith("0x"))
            {
                //Hex zahl
                try
                {
                    return Convert.ToInt32(sInput.Substring(2), 16);
                }
                catch
                {
                    return dDefaultValue;
                }
            }
            else
            {
                try
                {
                    // An unparsable non-hex string yields the given default.
                    double dResult;
                    if (Double.TryParse(sInput, out dResult))
                        return dResult;
                    return dDefaultValue;
                }
                catch (Exception)
                {
                    return dDefaultValue;
                }
            }


        }
        catch (Exception)
        {
            return dDefaultValue;
        }
    }

    /// <summary>
    /// Appends "..." after cutting, so the result can be len + 3 characters long; a null str
    /// throws.
    /// </summary>
    public static String truncate(String str, int len)
    {
        if (str.Length > len)
        {
            return str.Substring(0, len) + "...";
        }
        else
        {
            return str;
        }
    }

    public static int ToInt(this String sInput, int i4DefaultValue = 0)
    {
        try
        {
            if (sInput.StartsWith("0x"))
            {
                //Hex zahl
                try
                {
                    return Convert.ToInt32(sInput.Substring(2), 16);
                }
                catch
                {
                    return i4DefaultValue;
                }
            }
            else
            {
                try
                {
                    // On failure the caller's default is returned.
                    int i4Result;
                    if (int.TryParse(sInput, out i4Result))
                        return i4Result;
                    return i4DefaultValue;
                }
                catch (Exception)
                {
                    return i4DefaultValue;
                }
            }


        }
        catch (Exception)
        {
            return i4DefaultValue;
        }
    }

    public static T TryGetValue<S, T>(this Dictionary<S, T> Dictionary, S Key)
    {
        return Dictionary.TryGetValue<S, T, T>(Key, default(T));
    }

    /// <summary>
    /// Returns Default both when the key is missing and when the stored value is not of type T2.
    /// </summary>
    public static T2 TryGetValue<S, T, T2>(this Dictionary<S, T> Dictionary, S Key, T2 Default) where T2 : T
    {
        if (Dictionary.ContainsKey(Key) && Dictionary[Key] is T2)
            return (T2)Dictionary[Key];
        else
            return Default;
    }

    /// <summary>
    /// The epoch is converted to local time, so the result counts seconds from local midnight on 1
    /// Jan 1970, not from UTC.
    /// </summary>
    public static double ToUnixTimestamp(this DateTime dateTime)
    {
        TimeSpan ts = dateTime - new DateTime(1970, 1, 1).ToLocalTime();
        return ts.TotalSeconds;
    }

    /// <summary>
    /// Liefert den Inhalt eines XmlNodes oder "" falls nicht vorhanden!
    /// </summary>
    public static String GetTextSafe(this XmlNode Node)
    {
        if (Node == null)
            return "";
        else
            return Node.InnerText;
    }

    public static void AddValue(this XmlNode Node, string sTagName, string sValue)
    {
        // Node must belong to a document; OwnerDocument is null for an XmlDocument itself, so
        // calling this on one throws.
        XmlNode xn = Node.AppendChild(Node.OwnerDocument.CreateElement(sTagName));
        xn.AppendChild(Node.OwnerDocument.CreateTextNode(sValue));

    }

    /// <summary>
    /// Liefert den Inhalt eines XmlNodes anhand des Pfades in den Node oder "" falls ncith vorhanden!
    /// </summary>
    public static String GetTextSafe(this XmlNode Node, String sNodePath)
    {
        // Returns "" both when the path matches nothing and when the matched node has empty text.
        XmlNode cFound = Node.SelectSingleNode(sNodePath);
        if (cFound == null)
            return "";
        else
            return cFound.InnerText;
    }

    /// <summary>
    /// Konvertiert den übergebenen String in ein float. Hier wird immer ein Punkt als Dezimatrernnzeichen erwartet
    /// </summary>
    /// <param name="sFloatAsString">String to be converted to a float.</param>
    /// <param name="r4DefaultValue">Optional - the value returned if the string cannot be converted</param>
    public static float ToFloat(this string sFloatAsString, float r4DefaultValue = 0)
    {
        float r4ReturnValue;
        // Invariant culture with NumberStyles.Number but no thousands separator: "1,5" is no
        // number and gives the default instead of 15; a null input throws at Trim.
        if (float.TryParse(sFloatAsString.Trim(), NumberStyles.Number & ~NumberStyles.AllowThousands,
                           CultureInfo.InvariantCulture, out r4ReturnValue))
            return r4ReturnValue;
        return r4DefaultValue;
    }

}
