/*
 * Static wrappers that show message boxes captioned with ApplicationManager.Name, and return the
 * user's button choice for the question variants.
 */
using System.Windows.Forms;

namespace Galbevia.Dialogs.Utilities
{
    public class MessageHelper
    {
        public static DialogResult BoxYesNo(string p)
        {
            return MessageBox.Show(p, ApplicationManager.Name, MessageBoxButtons.YesNo);
        }

        public static void BoxError(string p)
        {
            MessageBox.Show(p, ApplicationManager.Name, MessageBoxButtons.OK,MessageBoxIcon.Hand);
        }

        public static void BoxInfo(string p)
        {
            // Unlike the other helpers, this passes no caption or button set, so the box shows
            // with the defaults.
            MessageBox.Show(p);
        }

        public static DialogResult BoxYesNoCancel(string p)
        {
            return MessageBox.Show(p, ApplicationManager.Name
                                 ,MessageBoxButtons.YesNoCancel);
        }
    }
}
