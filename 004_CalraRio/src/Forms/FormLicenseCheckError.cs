/*
 * Dialog shown when a license check fails: it displays an installation ID and lets the user pick a
 * .dat license file, whose path the caller reads back afterwards. OK and Browse share one click
 * handler, while Cancel closes through the DialogResult the designer gives it.
 */
using System;
using System.Windows.Forms;

namespace CalraRio.Forms
{
    public partial class FormLicenseCheckError : Form
    {
        public FormLicenseCheckError()
        {
            InitializeComponent();
        }

        string mStrInstalationID = "";
        /// <summary>
        /// Set this before the form loads, because Load copies it into the read-only box once and
        /// later sets are not shown.
        /// </summary>
        public string InstalationID { set { mStrInstalationID = value; } }

        string mStrLicenseFilePath = "";
        /// <summary>
        /// Stays empty unless a file was chosen, even when OK is pressed.
        /// </summary>
        public string LicenseFilePath { get { return mStrLicenseFilePath; } }

        private void FormLicenseCheckError_Load(object sender, EventArgs e)
        {
            mTextBoxInstalationID.Text = mStrInstalationID;
        }

        private void Button_Click(object sender, EventArgs e)
        {
            Button tmp = sender as Button;
            if (tmp != null)
            {
                if (tmp == mButtonOK)
                {
                    DialogResult = DialogResult.OK;
                    return;
                }
                if (tmp == mButtonBrowse)
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.DefaultExt = "dat";
                    dialog.Filter = "DAT file (*.dat)|*.dat";
                    dialog.AddExtension = true;
                    dialog.RestoreDirectory = true;
                    dialog.Title = StringWsLib.StringResTable.DialogBrowse_Title;
                    dialog.InitialDirectory = @"C:/";
                    // Cancelling the file dialog keeps any earlier chosen path.
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        mStrLicenseFilePath = dialog.FileName;
                        mTextBoxFilePath.Text = mStrLicenseFilePath;
                        dialog.Dispose();
                        dialog = null;
                    }
                }
            }
        }
    }
}
