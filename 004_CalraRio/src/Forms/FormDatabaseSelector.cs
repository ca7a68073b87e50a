/*
 * Dialog that edits SQL Server connection settings held in one config struct. The Load event calls
 * ValidateData to copy the config into the text boxes. After that, each edit flows back into the
 * config through TextBox_TextChanged. The check and create buttons pass the current config to
 * caller-supplied delegates. OK and Cancel close the dialog through the DialogResult values set in
 * the designer, so set ConnectionConfig before showing the dialog and read it after it closes.
 */
using System;
using System.Windows.Forms;

namespace CalraRio.Forms
{
	public partial class FormDatabaseSelector : Form
	{
		public struct DatabaseSelectorSqlServerConnectionConfig
		{
			public string Database, Server, User, Password;
		}

		/// <summary>
		/// Single source of truth for the dialog; the text boxes only mirror it, and both button
		/// actions read from it rather than from the controls.
		/// </summary>
		protected DatabaseSelectorSqlServerConnectionConfig m_sqlConnectionConfig;

		/// <summary>
		/// Both delegates are called with arguments in the order Database, Server, User, Password,
		/// and return true on success.
		/// </summary>
		public delegate bool DelegateBoolFuncStrStrStrStr(string str1, string str2, string str3, string str4);
		public DelegateBoolFuncStrStrStrStr CheckDBConnections;
		public DelegateBoolFuncStrStrStrStr CreateNewDatabase;

		/// <summary>
		/// While true, TextBox_TextChanged ignores edits, so filling the boxes from the config does
		/// not write back into it.
		/// </summary>
		protected bool m_flagValidatingData;

		public FormDatabaseSelector()
		{
			InitializeComponent();
			m_sqlConnectionConfig = new DatabaseSelectorSqlServerConnectionConfig();
			m_sqlConnectionConfig.Database = "";
			m_sqlConnectionConfig.Server = "";
			m_sqlConnectionConfig.User = "";
			m_sqlConnectionConfig.Password = "";
		}

		/// <summary>
		/// Fills only the database, server and login boxes. Because the flag is false here, each
		/// assignment also writes the same value back into the config through TextBox_TextChanged.
		/// </summary>
		public FormDatabaseSelector(DatabaseSelectorSqlServerConnectionConfig sqlConnectionConfig)
		{
			InitializeComponent();
			m_sqlConnectionConfig.Database = sqlConnectionConfig.Database;
			m_sqlConnectionConfig.Server = sqlConnectionConfig.Server;
			m_sqlConnectionConfig.User = sqlConnectionConfig.User;
			m_sqlConnectionConfig.Password = sqlConnectionConfig.Password;
			m_textBoxDatabase.Text = m_sqlConnectionConfig.Database;
			m_textBoxServer.Text = m_sqlConnectionConfig.Server;
			m_textBoxLogin.Text = m_sqlConnectionConfig.User;
		}

		public string SoftwareVersion
		{
			set { mLabelSoftwareVersionValue.Text = value; }
		}

		/// <summary>
		/// Returns a fresh struct with the four fields copied. The setter changes only the config;
		/// the text boxes are updated at Load.
		/// </summary>
		public DatabaseSelectorSqlServerConnectionConfig ConnectionConfig
		{
			get
			{
				DatabaseSelectorSqlServerConnectionConfig l_ds = new DatabaseSelectorSqlServerConnectionConfig();
				l_ds.Database = m_sqlConnectionConfig.Database;
				l_ds.Server = m_sqlConnectionConfig.Server;
				l_ds.User = m_sqlConnectionConfig.User;
				l_ds.Password = m_sqlConnectionConfig.Password;
				return l_ds;
			}
			set
			{
				m_sqlConnectionConfig.Database = value.Database;
				m_sqlConnectionConfig.Server = value.Server;
				m_sqlConnectionConfig.User = value.User;
				m_sqlConnectionConfig.Password = value.Password;
			}
		}

		public bool ShowCreateNewButton
		{
			get
			{
				return mButtonCreateNewDB.Visible;
			}
			set
			{
				mButtonCreateNewDB.Visible = value;
			}
		}

		public bool ButtonShowCheckConnection
		{
			get
			{
				return mButtonCheckDBConnectionSettings.Visible;
			}
			set
			{
				mButtonCheckDBConnectionSettings.Visible = value;
			}
		}

		public PictureBox Logo
		{
			get
			{
				return mPictureBoxLogo;
			}
		}

		/// <summary>
		/// The empty catch swallows any error from setting a box, and finally always clears the
		/// flag so that later user edits are recorded.
		/// </summary>
		protected void ValidateData()
		{
			m_flagValidatingData = true;
			try
			{
				m_textBoxDatabase.Text = m_sqlConnectionConfig.Database;
				m_textBoxServer.Text = m_sqlConnectionConfig.Server;
				m_textBoxLogin.Text = m_sqlConnectionConfig.User;
				m_textBoxPassword.Text = m_sqlConnectionConfig.Password;
			}
			catch
			{ }
			finally
			{
				m_flagValidatingData = false;
			}
		}

		private void FormDatabaseSelector_Load(object sender, EventArgs e)
		{
			ValidateData();
		}

		/// <summary>
		/// Dispatches on which button raised the event. If the matching delegate is unset, nothing
		/// happens. A false result shows nothing, and an exception is shown as its message.
		/// </summary>
		private void Button_Click(object sender, EventArgs e)
		{
			Button l_b = sender as Button;
			if (l_b != null)
			{
				if (l_b == mButtonCheckDBConnectionSettings)
				{
					if (CheckDBConnections != null)
					{
						try
						{
							if (CheckDBConnections(m_sqlConnectionConfig.Database, m_sqlConnectionConfig.Server, m_sqlConnectionConfig.User, m_sqlConnectionConfig.Password))
							{
								MessageBox.Show("Connection test with database proceed with success.");
							}
						}
						catch (Exception ex)
						{
							MessageBox.Show(ex.Message);
						}
					}
				}
				else if (l_b == mButtonCreateNewDB)
				{
					if (CreateNewDatabase != null)
					{
						try
						{
							if (CreateNewDatabase(m_sqlConnectionConfig.Database, m_sqlConnectionConfig.Server, m_sqlConnectionConfig.User, m_sqlConnectionConfig.Password))
							{
								MessageBox.Show("New database has been created.");
							}
						}
						catch (Exception ex)
						{
							MessageBox.Show(ex.Message);
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies only the edited box's text into the matching config field, so each edit updates
		/// exactly one field.
		/// </summary>
		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			TextBox l_t = sender as TextBox;
			if (l_t != null)
			{
				if (!m_flagValidatingData)
				{
					if (l_t == m_textBoxDatabase)
					{
						m_sqlConnectionConfig.Database = m_textBoxDatabase.Text;
					}
					else if (l_t == m_textBoxServer)
					{
						m_sqlConnectionConfig.Server = m_textBoxServer.Text;
					}
					else if (l_t == m_textBoxLogin)
					{
						m_sqlConnectionConfig.User = m_textBoxLogin.Text;
					}
					else if (l_t == m_textBoxPassword)
					{
						m_sqlConnectionConfig.Password = m_textBoxPassword.Text;
					}
				}
			}
		}
	}
}
