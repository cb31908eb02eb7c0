using System;
using System.Globalization;
using System.IO;
using Galbevia.Xini;

namespace Galbevia.Dialogs.Utilities
{
    /// <summary>
    /// Reads captions from labels.xini beside the program: one section per language, named by the
    /// culture's two-letter name, with "en" used where that section lacks the key.
    /// </summary>
    public class FormLabelHelper
    {
        private XiniDocument labels = new XiniDocument(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "labels.xini"));

        /// <summary>
        /// A null culture means the current UI culture; a key found in no section gives null.
        /// </summary>
        public string GetLabelFromCulture(string key, CultureInfo culture)
        {
            if (culture == null)
            {
                culture = CultureInfo.CurrentUICulture;
            }
            string label = labels.ReadKey(culture.TwoLetterISOLanguageName, key);
            if (label == null)
            {
                label = labels.ReadKey("en", key);
            }
            return label;
        }
    }
}
