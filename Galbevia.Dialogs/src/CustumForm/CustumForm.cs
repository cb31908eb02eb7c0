using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galbevia.Dialogs.CustumForm
{
    public class CustumForm : Form
    {
        public CustumForm()
        {
            InitializeComponent();
            // The handler is attached once, in the constructor, so it runs on each instance's
            // first Load.
            this.Load += new EventHandler(FormLoad);
        }

        /// <summary>
        /// Empty hook; code added here runs before the form is first shown.
        /// </summary>
        private void FormLoad(object sender, EventArgs e)
        {
        }

        #region Composants

        #region Code généré par le Concepteur Windows Form


        /// <summary>
        ///     Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        ///     le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            ClientSize = new Size(292, 266);
            Name = "CustumForm";
            StartPosition = FormStartPosition.CenterParent;

            ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
