/*
 * Shows a progress dialog that callers can update from any thread through SetProgressStatus; a
 * call from another thread is passed to the form's own thread with Invoke, and a progress of
 * exactly 100 closes the form instead of updating it.
 */
using System.Windows.Forms;

namespace CalraRio.Forms
{
    public partial class FormProgress : Form
    {
        private delegate void DelegateFuncStrInt(string progressText, int progress);

        public FormProgress()
        {
            InitializeComponent();
        }

        public void SetProgressStatus(string progressText, int progress)
        {
            if (this.InvokeRequired)
                this.Invoke(new DelegateFuncStrInt(SetProgressStatus), new object[] { progressText, progress });
            else
            {
                // Any other value goes to the bar, whose Value setter throws if it lies outside
                // Minimum..Maximum.
                if (progress == 100)
                {
                    this.DialogResult = DialogResult.None;
                    this.Close();
                }
                else
                {
                    m_labelOperation.Text = progressText;
                    m_labelProgressValue.Text = progress.ToString();
                    m_progressBar.Value = progress;
                }
            }
        }
    }
}
