/*
 * Lets the user edit a private copy of ProgramSettings: the program language, the serial port of
 * the reader, and whether the buzzer announces a successful write. Form_Load translates the
 * captions and fills both combo boxes, then Form_Shown calls ValidateData to select the values
 * held in the copy. From then on, the change handlers write each user choice straight into the
 * copy. The caller sees the edits only by reading the ProgramSettings property, normally after the
 * form returns DialogResult.OK; Cancel leaves the caller's object untouched.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SecurityCoder.Languages;

namespace SecurityCoder.Forms
{
    public partial class FormOptions : Form
    {
        #region Fields

        /// <summary>
        /// Working copy owned by this form; all handlers read and write it, never the caller's
        /// instance.
        /// </summary>
        private ProgramSettings mProgramSettings;
        private DataTable mDataTableDevices;
        /// <summary>
        /// While true, the combo-box and check-box handlers ignore events raised by code that sets
        /// control values, so that filling the controls does not write back into the settings.
        /// </summary>
        private bool mBoolValidatingData;
        /// <summary>
        /// While true, the refresh button is disabled and selection changes on the reader combo box
        /// are ignored during repopulation.
        /// </summary>
        private bool mBoolDeviceTableRefresh;

        #endregion

        #region Constructor
        public FormOptions(ProgramSettings tProgramSettings)
        {
            InitializeComponent();

            // Cloning keeps edits that are later cancelled out of the caller's settings.
            mProgramSettings = (ProgramSettings)tProgramSettings.Clone();
        }

        #endregion

        #region Properties
        public ProgramSettings ProgramSettings
        {
            // Each read returns a fresh clone, so the caller cannot alter the form's working copy
            // afterwards.
            get { return (ProgramSettings)mProgramSettings.Clone(); }	
        }

        #endregion

        #region Methods

        /// <summary>
        /// Pushes the working settings into the controls. It must run after Form_Load has filled
        /// the language list, because the fallback SelectedIndex = 0 needs at least one item.
        /// </summary>
        protected void ValidateData()
        {
            mBoolValidatingData = true;
            try
            {              
                // The combo box holds English culture names, so the stored culture code is turned
                // into its English name before lookup; an unknown stored language falls back to
                // the first entry.
                if (mComboBoxGeneralProgramLanguage.Items.Contains(System.Globalization.CultureInfo.GetCultureInfo(mProgramSettings.Language).EnglishName))
                {
                    mComboBoxGeneralProgramLanguage.SelectedItem = System.Globalization.CultureInfo.GetCultureInfo(mProgramSettings.Language).EnglishName;
                }
                else
                {
                    mComboBoxGeneralProgramLanguage.SelectedIndex = 0;
                }

                mCheckBoxGeneralReaderAnnounceWithBuzzer.Checked = mProgramSettings.AnnounceWithBuzzer;

                ManageControls();
            }
            finally
            {
                mBoolValidatingData = false;
            }
        }

        protected void ManageControls()
        {
            // Refresh stays disabled while a device scan is running, so the list cannot be rebuilt
            // twice at once.
            mButtonGeneralReaderRefresh.Enabled = !mBoolDeviceTableRefresh;
        }

        /// <summary>
        /// No field currently needs checking, so OK always proceeds.
        /// </summary>
        protected bool DataValid()
        {
            return true;
        }

        /// <summary>
        /// Each caption is looked up by key; a key with no translation shows the key text itself.
        /// </summary>
        protected void LanguageChanged()
        {
            this.Text = LanguageDictionary.Translate("Forms_FormOptions");

            mGroupBoxGeneralProgram.Text = LanguageDictionary.Translate("Forms_FormOptions_GroupBoxGeneralProgram");
            mLabelGeneralProgramLanguage.Text = LanguageDictionary.Translate("Forms_FormOptions_LabelGeneralProgramLanguage");

            mGroupBoxGeneralReader.Text = LanguageDictionary.Translate("Forms_FormOptions_GroupBoxGeneralReader");
            mButtonGeneralReaderRefresh.Text = LanguageDictionary.Translate("Forms_FormOptions_ButtonGeneralReaderRefresh");
            mCheckBoxGeneralReaderAnnounceWithBuzzer.Text = LanguageDictionary.Translate("Forms_CheckBoxGeneralReaderAnnounceWithBuzzer");

            
            mButtonOK.Text = LanguageDictionary.Translate("Forms_FormOptions_ButtonOK");
            mButtonCancel.Text = LanguageDictionary.Translate("Forms_FormOptions_ButtonCancel");
        }

        /// <summary>
        /// Rescans the readers through the settings and rebuilds the reader list in the same format
        /// as Form_Load, reselecting the entry whose port equals SerialPortNum.
        /// </summary>
        protected void DeviceListRefresh()
        {
            mBoolDeviceTableRefresh = true;
            ManageControls();

            try
            {
                mProgramSettings.ReadersRefresh();
                mDataTableDevices = mProgramSettings.DeviceTable;

                mComboBoxGeneralReader.Items.Clear();
                // "-" is always the first entry and stays selected when no listed port matches
                // SerialPortNum.
                mComboBoxGeneralReader.Items.Add("-");
                mComboBoxGeneralReader.SelectedIndex = 0;

                string strItem;
                foreach (DataRow dataRow in mDataTableDevices.Rows)
                {
                    // Entries look like "COM 3" or "COM 3 - name"; ComboBox_SelectedIndexChanged
                    // parses the port back out of this format, so both must change together.
                    strItem = "COM " + (int)dataRow["Port"];

                    if ((string)dataRow["Device"] != "")
                        strItem += " - " + (string)dataRow["Device"];

                    mComboBoxGeneralReader.Items.Add(strItem);

                    if (mProgramSettings.SerialPortNum == (int)dataRow["Port"])
                        mComboBoxGeneralReader.SelectedItem = strItem;
                }
            }
            finally
            {
                mBoolDeviceTableRefresh = false;
            }

            ManageControls();
        }

        #endregion

        #region Event Handlers

        private void Form_Load(object sender, EventArgs e)
        {
            mBoolValidatingData = true;

            try
            {
                LanguageChanged();

                
                #region mComboBoxGeneralProgramLanguage
                System.Collections.ArrayList cultureInfoSupported = LanguageDictionary.CultureInfoSupportedGet();

                foreach(string cultureInfoString in cultureInfoSupported)
                {
                    mComboBoxGeneralProgramLanguage.Items.Add(System.Globalization.CultureInfo.GetCultureInfo(cultureInfoString).EnglishName);
                }

                // This first choice follows the current culture; ValidateData on Shown then
                // replaces it with the stored language.
                if (mComboBoxGeneralProgramLanguage.Items.Contains(System.Globalization.CultureInfo.CurrentCulture.EnglishName)) 
                { 
                    mComboBoxGeneralProgramLanguage.SelectedItem = System.Globalization.CultureInfo.CurrentCulture.EnglishName; 
                } 
                else 
                { 
                    mComboBoxGeneralProgramLanguage.SelectedIndex = 0; 
                }
                #endregion

                // Uses the device table already held by the settings; no scan is made until
                // Refresh is pressed.
                mDataTableDevices = mProgramSettings.DeviceTable;

                mComboBoxGeneralReader.Items.Clear();
                mComboBoxGeneralReader.Items.Add("-");
                mComboBoxGeneralReader.SelectedIndex = 0;

                string strItem;
                foreach (DataRow dataRow in mDataTableDevices.Rows)
                {
                    strItem = "COM " + (int)dataRow["Port"];

                    if ((string)dataRow["Device"] != "")
                        strItem += " - " + (string)dataRow["Device"];

                    mComboBoxGeneralReader.Items.Add(strItem);

                    if (mProgramSettings.SerialPortNum == (int)dataRow["Port"])
                        mComboBoxGeneralReader.SelectedItem = strItem;
                }
            }
            finally
            {
                mBoolValidatingData = false;
            }
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            ValidateData();
        }

        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            if (comboBox != null)
            {
                if (!mBoolValidatingData)
                {
                    if (comboBox == mComboBoxGeneralReader && !mBoolDeviceTableRefresh)
                    {
                        if (mComboBoxGeneralReader.SelectedIndex != -1)
                        {
                            // Choosing "-" leaves SerialPortNum unchanged rather than clearing it.
                            if ((string)mComboBoxGeneralReader.SelectedItem == "-") return;

                            if (((string)mComboBoxGeneralReader.SelectedItem).StartsWith("COM"))
                            {
                                // Drops the "COM " prefix. Example: "COM 12 - name" gives "12 -
                                // name", the text before the first space is "12", and the port
                                // becomes 12.
                                string tmpReader = ((string)mComboBoxGeneralReader.SelectedItem).Substring(4);
                                int tmpSerialNum = -1;

                                if(tmpReader.Contains(' '))
                                {
                                    int.TryParse(tmpReader.Substring(0, tmpReader.IndexOf(' ')), out tmpSerialNum);
                                }
                                else
                                {
                                    int.TryParse(tmpReader.Substring(0, tmpReader.Length), out tmpSerialNum);
                                }    

                                // A failed parse leaves 0, so only positive numbers are written,
                                // and only when they differ from the stored port.
                                if (tmpSerialNum > 0 && mProgramSettings.SerialPortNum !=  tmpSerialNum) mProgramSettings.SerialPortNum = tmpSerialNum;
                            }
                        }
                    }
                    else if (comboBox == mComboBoxGeneralProgramLanguage)
                    { 
                        System.Collections.ArrayList cultureInfoSupported  = LanguageDictionary.CultureInfoSupportedGet();

                        // Maps the English name back to its culture code; there is no break, so if
                        // two codes share a name, the last one wins.
                        foreach(string cultureInfoString in cultureInfoSupported)
                        {
                            if ((string)mComboBoxGeneralProgramLanguage.SelectedItem == System.Globalization.CultureInfo.GetCultureInfo(cultureInfoString).EnglishName)
                            {
                                mProgramSettings.Language = cultureInfoString; 
                            }
                        }
                    }
                }
            }
        }

        private void Button_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;

            if (button != null)
            {
                if (button == mButtonGeneralReaderRefresh)
                {
                    DeviceListRefresh();
                }
                else if (button == mButtonOK)
                {
                    try
                    {
                        if (!DataValid()) return;
                        // Setting DialogResult closes the modal form; Cancel closes through its
                        // designer-set DialogResult.
                        DialogResult = DialogResult.OK;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
        }

        private void NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
        }

        private void ComboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            if (comboBox != null)
            {
                // Every typed character except Tab is swallowed, so the user can only pick listed
                // items and not type free text.
                if (e.KeyChar != '\t') e.Handled = true;
            }
        }
        
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            if (checkBox != null)
            {
                // Only user clicks change the setting; ValidateData sets Checked with the flag
                // raised.
                if (!mBoolValidatingData)
                {
                    if (checkBox == mCheckBoxGeneralReaderAnnounceWithBuzzer)
                    {
                        mProgramSettings.AnnounceWithBuzzer = mCheckBoxGeneralReaderAnnounceWithBuzzer.Checked;
                    }
                }
            }
        }

        #endregion

    }
}
