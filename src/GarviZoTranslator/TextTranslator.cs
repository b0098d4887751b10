/*
 * Localised text for a TextMesh or exSpriteFont on the same object. Refresh looks the key up with
 * Translator.GetString, replaces each textToReplace[i] with textToInsert[i] in index order, and
 * writes the result. Instances join the static All list in Awake and leave it in OnDestroy. A
 * non-empty key is applied in Start, and the SetKey overloads change the key and placeholders and
 * refresh at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarviZoTranslator
{
    /// <summary>
    /// Writes the text of its key, in the current language, into the TextMesh (or exSpriteFont)
    /// beside it, with each textToReplace placeholder replaced by the textToInsert value at the
    /// same index.
    /// </summary>
    public class TextTranslator : MonoBehaviour
    {
        /// <summary>
        /// Awake does not run on an object that was never activated, so such an instance is not in
        /// the list.
        /// </summary>
        internal static readonly List<TextTranslator> All = new List<TextTranslator>();

        public string key = "";
        /// <summary>
        /// Paired by index with textToReplace; a null entry leaves its placeholder untouched.
        /// </summary>
        public string[] textToInsert = new string[1];
        public string[] textToReplace = new string[] { "X" };

        void Awake()
        {
            All.Add(this);
        }

        void Start()
        {
            if (!string.IsNullOrEmpty(key))
            {
                Refresh();
            }
        }

        void OnDestroy()
        {
            All.Remove(this);
        }

        public void SetKey(string newKey)
        {
            key = newKey;
            Refresh();
        }

        public void SetKey(string newKey, string[] insert, string[] replace)
        {
            key = newKey;
            // Null arrays become empty ones, so the text is written with no substitutions.
            textToInsert = insert ?? new string[0];
            textToReplace = replace ?? new string[0];
            Refresh();
        }

        public void SetKey(string newKey, string insert, string replace)
        {
            SetKey(newKey, new string[] { insert }, new string[] { replace });
        }

        /// <summary>
        /// Fills the first placeholder with insert.
        /// </summary>
        public void Refresh(string insert)
        {
            // Defaults are refilled only when an array is empty. Existing replace entries keep
            // their values, and only index 0 of the insert array is overwritten.
            if (textToInsert == null || textToInsert.Length == 0)
            {
                textToInsert = new string[1];
            }
            if (textToReplace == null || textToReplace.Length == 0)
            {
                textToReplace = new string[] { "X" };
            }
            textToInsert[0] = insert;
            Refresh();
        }

        public void Refresh()
        {
            // An empty key writes an empty string rather than leaving the old text in place.
            string text = string.IsNullOrEmpty(key) ? string.Empty : Translator.GetString(key);
            if (textToReplace != null && textToInsert != null)
            {
                // Replacements run in order on the text built so far, so an inserted value that
                // contains a later placeholder is replaced too. Example: replace {"X","Y"} with
                // insert {"Y","2"} turns "X" into "Y" and then into "2".
                for (int i = 0; i < textToReplace.Length && i < textToInsert.Length; i++)
                {
                    if (!string.IsNullOrEmpty(textToReplace[i]) && textToInsert[i] != null)
                    {
                        text = text.Replace(textToReplace[i], textToInsert[i]);
                    }
                }
            }
            // A TextMesh takes precedence when both components exist. With neither, the text is
            // computed but written nowhere.
            TextMesh textMesh = GetComponent<TextMesh>();
            if (textMesh != null)
            {
                textMesh.text = text;
                return;
            }
            exSpriteFont font = GetComponent<exSpriteFont>();
            if (font != null)
            {
                font.text = text;
            }
        }
    }
}
