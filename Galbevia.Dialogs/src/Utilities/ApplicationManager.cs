using System.Windows.Forms;

namespace Galbevia.Dialogs.Utilities
{
    public static class ApplicationManager
    {
        /// <summary>
        /// The program's name, used as the caption of the message boxes.
        /// </summary>
        public static string Name
        {
            get { return Application.ProductName; }
        }
    }
}
