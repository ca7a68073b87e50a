/*
 * Login dialog that keeps the login and password in two string fields and mirrors them in text
 * boxes. The Load event copies the fields into the boxes, and later edits copy back. OK stores
 * both box values and closes with DialogResult.OK; the change-database button closes with Abort.
 */
using System;
using System.Windows.Forms;

namespace CalraRio.Forms
{
	public partial class FormLogin : Form
	{
		private string m_login = "";
		private string m_password = "";

		/// <summary>
		/// Starts true so that TextChanged events raised before Load are ignored, leaving the
		/// preset Login and Passwd intact.
		/// </summary>
		protected bool m_flagValidatingData = true;

		public FormLogin()
		{
			InitializeComponent();
		}

		public string Login
		{
			get { return m_login; }
			set { m_login = value; }
		}

		public string Passwd
		{
			get { return m_password; }
			set { m_password = value; }
		}

		public string SoftwareVersion
		{
			set { m_labelSoftwareVersionValue.Text = value; }
		}

		public string DatabaseName
		{
			set { mLabelDatabaseNameValue.Text = value; }
		}

		/// <summary>
		/// The setter toggles the database label, its value and the button together, but the getter
		/// reads only the button.
		/// </summary>
		public bool ShowChangeDatabaseButton
		{
			get
			{
				return mButtonChangeDatabase.Visible;
			}
			set
			{
				mLabelDatabaseName.Visible = value;
				mLabelDatabaseNameValue.Visible = value;
				mButtonChangeDatabase.Visible = value;
			}
		}

		public PictureBox Logo
		{
			get
			{
				return mPictureBoxLogo;
			}
		}

		protected void ValidateData()
		{
			m_flagValidatingData = true;
			try
			{
				m_textBoxLogin.Text = m_login;
				m_textBoxPassword.Text = m_password;
			}
			catch
			{ }
			finally
			{
				m_flagValidatingData = false;
			}
		}

		private void FormLogin_Load(object sender, EventArgs e)
		{
			ValidateData();
		}

		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			TextBox l_t = sender as TextBox;
			if (l_t != null)
			{
				if (!m_flagValidatingData)
				{
					if (l_t == m_textBoxLogin)
					{
						m_login = m_textBoxLogin.Text;
					}
					else if (l_t == m_textBoxPassword)
					{
						m_password = m_textBoxPassword.Text;
					}
				}
			}
		}

		/// <summary>
		/// The OK button has no designer DialogResult, so this handler rereads both boxes and then
		/// sets DialogResult itself to close the dialog.
		/// </summary>
		private void Button_Click(object sender, EventArgs e)
		{
			Button l_b = sender as Button;
			if (l_b != null)
			{
				if (l_b == m_buttonOK)
				{
					m_login = m_textBoxLogin.Text;
					m_password = m_textBoxPassword.Text;
					DialogResult = DialogResult.OK;
				}
			}
		}
	}
}
