using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace GarviZoTranslator
{
    /// <summary>
    /// The game's texts by key, per language. Each language is a string table
    /// Resources/Languages/NAME.json (NAME as SystemLanguage names it, e.g. "English"). A key the
    /// current language lacks falls back to English, then to the key itself.
    /// </summary>
    public static class Translator
    {
        public enum TextFormatting
        {
            None
        }

        public const string DefaultLanguage = "English";

        public static string usedLanguage = DefaultLanguage;

        private static Dictionary<string, string> strings;
        private static Dictionary<string, string> defaultStrings;

        public static void UseLanguage(string language)
        {
            Dictionary<string, string> table = Load(language);
            if (table == null)
            {
                Debug.LogError("Translator: no string table for " + language);
                return;
            }
            usedLanguage = language;
            strings = table;
            foreach (TextTranslator tt in TextTranslator.All.ToArray())
            {
                if (tt != null && tt.gameObject.activeInHierarchy)
                {
                    tt.Refresh();
                }
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, TextFormatting.None);
        }

        public static string GetString(string key, TextFormatting formatting)
        {
            if (strings == null)
            {
                strings = Load(usedLanguage) ?? new Dictionary<string, string>();
            }
            if (defaultStrings == null)
            {
                defaultStrings = Load(DefaultLanguage) ?? new Dictionary<string, string>();
            }
            string value;
            if (strings.TryGetValue(key, out value) || defaultStrings.TryGetValue(key, out value))
            {
                return value;
            }
            return key;
        }

        /// <summary>
        /// A label that holds a key rather than a text gets the key's text.
        /// </summary>
        public static void ValidateText(TextMesh textMesh)
        {
            textMesh.text = GetString(textMesh.text);
        }

        private static Dictionary<string, string> Load(string language)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", language + ".json");
            if (!File.Exists(path))
            {
                return null;
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }
    }
}
