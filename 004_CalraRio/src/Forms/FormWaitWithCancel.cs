using System.Windows.Forms;

namespace CalraRio.Forms
{
    /// <summary>
    /// Wait dialog showing the running operation; its Cancel button closes the modal dialog.
    /// </summary>
    public partial class FormWaitWithCancel : System.Windows.Forms.Form
    {
        public FormWaitWithCancel()
        {
            InitializeComponent();
        }

        public string OperationName
        {
            set { m_labelOperationName.Text = value; }
        }
    }
}
