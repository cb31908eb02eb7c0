/*
 * Sets the visible text of WinForms buttons, radio buttons, group boxes, toolbar buttons and forms
 * to labels looked up by key. Every lookup goes through one shared static FormLabelHelper and uses
 * the shared Culture field.
 */
using Galbevia.Dialogs.Utilities;
using System.Globalization;
using System.Windows.Forms;

namespace PdfMerger.Utils
{
    public class InternationaUtils
    {
        /// <summary>
        /// Starts null and is passed as is to every lookup, so assign it before labelling controls
        /// if a specific culture is wanted.
        /// </summary>
        public static CultureInfo Culture = null;

        public static FormLabelHelper labels = new FormLabelHelper();

        public static void Interantionalize(Button button, string key)
        {
            button.Text = labels.GetLabelFromCulture(key, Culture);
        }

        public static void Interantionalize(RadioButton button, string key)
        {
            button.Text = labels.GetLabelFromCulture(key, Culture);
        }

        public static void Interantionalize(GroupBox button, string key)
        {
            button.Text = labels.GetLabelFromCulture(key, Culture);
        }

        public static void Interantionalize(ToolStripButton button, string key)
        {
            button.Text = labels.GetLabelFromCulture(key, Culture);
            // Help text sits under the same key plus a trailing underscore, e.g. "Merge" then
            // "Merge_"; a null or empty result leaves the existing tooltip untouched.
            string help = labels.GetLabelFromCulture(key +"_", Culture);
            if (!string.IsNullOrEmpty(help))
            {
                button.ToolTipText = help;
            }
        }

        public static void Interantionalize(Form form, string key)
        {
            form.Text = labels.GetLabelFromCulture(key, Culture);
        }


    }
}
