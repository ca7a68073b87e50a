using System.Windows.Forms;

namespace CalraRio.Forms
{
    /// <summary>
    /// Summary description for FormWait.
    /// </summary>
    public partial class FormWait : System.Windows.Forms.Form
    {
        public FormWait()
        {
            // The Magenta back colour equals the TransparencyKey, so only the wait image shows.
            InitializeComponent();
        }
    }
}
