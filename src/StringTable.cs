/*
 * Holds every story text with one translation per supported culture and returns the one for the
 * active culture. Each key maps to a list whose positions line up with SupportedCultures, and the
 * active culture is kept as an index into both. Looking up an unknown key returns the key itself.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// A string table that provides localised versions of strings based
/// on the device's current language.
/// </summary>
public class StringTable
{
    #region Properties
    /// <summary>
    /// List of supported cultures in internal format.
    /// </summary>
    public readonly List<CultureInfo> SupportedCultures = new List<CultureInfo>();

    /// <summary>
    /// Localisable text strings in internal format.
    /// </summary>
    public readonly Dictionary<string, List<string>> Text = new Dictionary<string, List<string>>();
    /// <summary>
    /// Index into SupportedCultures and into each Text list; 0 is also the fallback.
    /// </summary>
    int _ActiveCultureIndex;

    /// <summary>
    /// The culture that this table will use when localising text.
    /// </summary>
    public CultureInfo ActiveCulture
    {
        get { return SupportedCultures[_ActiveCultureIndex]; }
        set
        {
            // Matching is by CultureInfo equality, so the system's fr-FR does not match a heading
            // of plain fr.
            _ActiveCultureIndex = SupportedCultures.IndexOf(value);
            if (_ActiveCultureIndex == -1)
            {
                UnityEngine.Debug.LogError("Missing culture: " + value);
                _ActiveCultureIndex = 0;
            }
        }
    }
    #endregion
    #region Static methods
    /// <summary>
    /// Retrieves the system culture.
    /// </summary>
    /// <returns>The system culture.</returns>
    public static CultureInfo GetSystemCulture ()
    {
        var LanguageName = Application.systemLanguage.ToString();
        var Cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
        // Application.systemLanguage gives an English language name such as French, which is
        // matched to a culture's EnglishName; its two-letter code is then turned into a specific
        // culture such as fr-FR. A name that matches no culture, such as Unknown, gives the
        // invariant culture.
        var Found = Cultures.FirstOrDefault(C => C.EnglishName.Equals(LanguageName, System.StringComparison.OrdinalIgnoreCase));
        
        return Found == null ? CultureInfo.InvariantCulture : CultureInfo.CreateSpecificCulture(Found.TwoLetterISOLanguageName);
    }
    #endregion
    #region Public methods
    /// <summary>
    /// Lookup the localised version of the specified @key, or
    /// an empty string if it is not in the string table.
    /// </summary>
    public string Lookup(string key)
    {
        var output = string.Empty;

        if (!string.IsNullOrEmpty(key))
        {
            // Carriage returns are removed so keys read with Windows line endings still match.
            key = key.Replace ("\r", string.Empty);
            List<string> keyValue;
            if (Text.TryGetValue (key, out keyValue)) 
            {
                output = keyValue [_ActiveCultureIndex];
            }
            else if (Text.TryGetValue (key.Trim(), out keyValue)) 
            {
                // Retried with the surrounding whitespace removed from the key.
                output = keyValue [_ActiveCultureIndex];
            } 
            else 
            {
                Debug.LogWarning ("Missing localised string: '" + key + "'.");
                // A missing key returns the key itself, so untranslated text is still shown.
                output = key;
            }
        }
        return output;
    }
    #endregion
    #region Indexer
    public string this[string key]
    {
        get { return Lookup(key); }
    }
    #endregion
}
