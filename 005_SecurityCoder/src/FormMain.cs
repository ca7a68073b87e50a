/*
 * Runs the main window of a tool that reads, writes and clears cards through a reader on a serial
 * port. The form is filled from saved settings and an encrypted key list, and its controls are
 * enabled or disabled to match the chosen card type and work mode. Every card action follows the
 * same path: make sure the reader is configured, wait for a card for single-card actions, build a
 * fresh CardRW from the form fields, start its asynchronous job and block on a modal progress
 * dialog. CardRW reports progress through ProgressStatus, which moves each report onto the UI
 * thread. The flags mBoolValidatingData and mBoolDeviceTableRefresh tell the change handlers to
 * ignore events raised while code itself fills controls.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using ObrivioUtilities;
using TormeRa;
using CalraRio.Forms;
using SecurityCoderRW;
using SecurityCoder.Languages;
using System.Text;
using System.Linq;


namespace SecurityCoder
{
  public partial class FormMain : Form
  {
    private delegate void DelegateVoidFuncVoid();

    /// <summary>
    /// Current settings. The options dialog replaces this object with a new instance rather than
    /// editing it. It is written back when the form closes and after an accepted options dialog.
    /// </summary>
    private ProgramSettings     mProgramSettings;
    /// <summary>
    /// Device rows taken from the settings. Each row supplies an int "Port" and a string "Device",
    /// which are combined into the reader combo entries.
    /// </summary>
    private DataTable           mDataTableDevices;
    
    /// <summary>
    /// While true, the SelectedIndexChanged, TextChanged, Leave and CheckedChanged handlers do
    /// nothing. This lets code fill controls without its own changes being treated as user edits.
    /// </summary>
    private bool                mBoolValidatingData;
    /// <summary>
    /// True while the reader list is being rebuilt. ManageControls disables the refresh, settings
    /// and card buttons for that time, and the combo handler ignores the selection changes the
    /// rebuild causes.
    /// </summary>
    private bool                mBoolDeviceTableRefresh;
    /// <summary>
    /// Set only by DeviceConfiguration, from its operation result. It is cleared by ValidateData
    /// and by picking a port, so the next card action configures the reader again first.
    /// </summary>
    private bool                mBoolDeviceConfigured;

    /// <summary>
    /// Location of the encrypted key list, placed next to the entry assembly.
    /// </summary>
    private string              mStrPathKeysFile;
    /// <summary>
    /// Key lines of the form "hex key;description". Index i matches index i of
    /// mArrayListKeysByteTabs, because both lists are filled in the same loop and the transport key
    /// is inserted at position 0 in both.
    /// </summary>
    private ArrayList           mArrayListKeys;
    /// <summary>
    /// Parsed byte arrays of the first field of each key line. This list is handed to every CardRW
    /// as its Keys.
    /// </summary>
    private ArrayList           mArrayListKeysByteTabs;
    
    /// <summary>
    /// Maps each translated work-mode name back to its enum value. It is rebuilt whenever the combo
    /// texts are rebuilt, so its keys always equal the current item strings.
    /// </summary>
    private Hashtable           mHashtableWorkModeByName;
    /// <summary>
    /// Maps each translated card-type name to its enum value. ComboBox_SelectedIndexChanged looks
    /// up the selected item here to decide which group boxes to show.
    /// </summary>
    private Hashtable           mHashtableCardTypeByName;
    /// <summary>
    /// Holds the reader object of the last operation. Each operation stops the previous instance
    /// and creates a new one, so state never carries over between operations.
    /// </summary>
    private CardRW              mCardRW;
    /// <summary>
    /// Dialogs are kept in fields so that ProgressStatus can find whichever one is currently
    /// visible.
    /// </summary>
    private FormWaitWithCancel  mFormWaitWithCancel;
    private FormProgress        mFormProgress;

    /// <summary>
    /// Only builds objects here. Settings, language and the key file are not read until
    /// FormMain_Load.
    /// </summary>
    public FormMain()
    {
      InitializeComponent();

      mProgramSettings = new ProgramSettings();

      mArrayListKeys = new ArrayList();
      mArrayListKeysByteTabs = new ArrayList();
      // Example: if the entry assembly is C:\App\SecurityCoder.exe, this gives C:\App\keys.dat.
      mStrPathKeysFile = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\keys.dat";
      
      mHashtableWorkModeByName = new Hashtable();
      mHashtableCardTypeByName = new Hashtable();
    }
    public static string GetProductVersion()
    {
      Version version = new Version(Application.ProductVersion);
      string text;

      text = LanguageDictionary.Translate("FormMain");
      
      text += " - ";
      text += version.Major.ToString() + ".";

      if (version.Minor > 0 && version.Minor < 10)
        text += "0";

      text += version.Minor.ToString() + ".";
      text += version.Revision.ToString();

      return text;
    }
    /// <summary>
    /// Applies the language from the settings to the dictionary and to the culture of the calling
    /// thread, then relabels the controls. It must run on the UI thread, because that thread's
    /// culture is the one that is changed.
    /// </summary>
    private void GlobalizeApp()
    {
      LanguageDictionary.Language = mProgramSettings.Language;
      CultureInfo ci = new CultureInfo(LanguageDictionary.Language);
      Thread.CurrentThread.CurrentCulture = ci;
      Thread.CurrentThread.CurrentUICulture = ci;
      LanguageChanged();
    }
    /// <summary>
    /// Sets every static caption from the dictionary, then rebuilds the texts of the two enum
    /// combos in place so that their selected indexes are kept.
    /// </summary>
    private void LanguageChanged()
    {
      mGroupBoxSettings.Text                          = LanguageDictionary.Translate("FormMain_GroupBoxSettings");
      mLabelSettingsReaderPort.Text                   = LanguageDictionary.Translate("FormMain_LabelSettingsReaderPort");
      mButtonSettingsPortRefresh.Text                 = LanguageDictionary.Translate("FormMain_ButtonSettingsPortRefresh");
      mButtonSettingsSettings.Text                    = LanguageDictionary.Translate("FormMain_ButtonSettingsSettings");

      mGroupBoxCard.Text                              = LanguageDictionary.Translate("FormMain_GroupBoxCard");
      mLabelCardType.Text                             = LanguageDictionary.Translate("FormMain_LabelCardType");
      mButtonCardWrite.Text                           = LanguageDictionary.Translate("FormMain_ButtonCardWrite");
      mButtonCardWriteCyclically.Text                 = LanguageDictionary.Translate("FormMain_ButtonCardWriteCyclically");
      mButtonCardRead.Text                            = LanguageDictionary.Translate("FormMain_ButtonCardRead");
      mButtonCardClear.Text                           = LanguageDictionary.Translate("FormMain_ButtonCardClear");
      mButtonCardClearCyclically.Text                 = LanguageDictionary.Translate("FormMain_ButtonCardClearCyclically");

      mGroupBoxMasterCard.Text                        = LanguageDictionary.Translate("FormMain_GroupBoxMasterCard");
      mLabelMasterCardWorkMode.Text                   = LanguageDictionary.Translate("FormMain_LabelMasterCardWorkMode");
      mLabelMasterCardSectorNum.Text                  = LanguageDictionary.Translate("FormMain_LabelMasterCardSectorNum");
      mLabelMasterCardBlockNum.Text                   = LanguageDictionary.Translate("FormMain_LabelMasterCardBlockNum");
      mLabelKey.Text                                  = LanguageDictionary.Translate("FormMain_LabelKey");
      mCheckBoxMasterCardKeyShow.Text                 = LanguageDictionary.Translate("FormMain_CheckBoxMasterCardKeyShow");
      mButtonCardKeyGenerateRandom.Text               = LanguageDictionary.Translate("FormMain_ButtonCardKeyGenerateRandom");
      mButtonCardKeyAddToList.Text                    = LanguageDictionary.Translate("FormMain_ButtonCardKeyAddToList");
      mButtonCardKeyShowList.Text                     = LanguageDictionary.Translate("FormMain_ButtonCardKeyShowList");
      
      mGroupBoxUserCard.Text                          = LanguageDictionary.Translate("FormMain_GroupBoxUserCard");
      mLabelUserCardData.Text                         = LanguageDictionary.Translate("FormMain_LabelUserCardData");
      mCheckBoxUserCardGenerateBeforeWrite.Text       = LanguageDictionary.Translate("FormMain_CheckBoxUserCardGenerateBeforeWrite");
      mButtonUserCardGenerateUnique.Text              = LanguageDictionary.Translate("FormMain_ButtonUserCardGenerateUnique");

      // On the first call from FormMain_Load the combos are still empty, so this step is skipped.
      // Load fills them afterwards with texts that are already translated.
      if (mComboBoxCardType.Items.Count > 0)
      {
        // The map is cleared first because Hashtable.Add throws on an existing key. Two enum
        // values that translate to the same text would also throw here.
        mHashtableCardTypeByName.Clear();
        foreach (CardRW.CardsTypes type in Enum.GetValues(typeof(CardRW.CardsTypes)))
        {
          mHashtableCardTypeByName.Add(LanguageDictionary.Translate("FormMain_CardTypes_" + Enum.GetName(typeof(CardRW.CardsTypes), type)), type);
          // Writing to Items[(int)type] assumes the enum values are 0, 1, 2 and so on, in the
          // order in which Load added the items.
          mComboBoxCardType.Items[(int)type] = LanguageDictionary.Translate("FormMain_CardTypes_" + Enum.GetName(typeof(CardRW.CardsTypes), type));
        }
      }

      if (mComboBoxMasterCardWorkMode.Items.Count > 0)
      {
        mHashtableWorkModeByName.Clear();
        foreach (CardRW.WorkModes mode in Enum.GetValues(typeof(CardRW.WorkModes)))
        {
          mHashtableWorkModeByName.Add(LanguageDictionary.Translate("FormMain_WorkModes_" + Enum.GetName(typeof(CardRW.WorkModes), mode)), mode);
          mComboBoxMasterCardWorkMode.Items[(int)mode] = LanguageDictionary.Translate("FormMain_WorkModes_" + Enum.GetName(typeof(CardRW.WorkModes), mode));
        }
      }
    }
    /// <summary>
    /// Rebuilds the reader combo from the device table already held in the settings, without
    /// rescanning, then marks the reader as unconfigured and refreshes control states.
    /// </summary>
    private void ValidateData()
    {
      // The guard keeps the SelectedIndex assignments below from running the port-change logic and
      // changing SerialPortNum.
      mBoolValidatingData = true;
      try
      {
        mDataTableDevices = mProgramSettings.DeviceTable;

        mComboBoxReaderMifare.Items.Clear();
        // "-" stays at index 0, so the selection rests on it when no row's port equals the saved
        // port.
        mComboBoxReaderMifare.Items.Add("-");
        mComboBoxReaderMifare.SelectedIndex = 0;

        foreach (DataRow dr in mDataTableDevices.Rows)
        {
          // Example: Port 3 and Device "Reader" give "COM 3 - Reader", and an empty Device gives
          // just "COM 3". The combo handler later parses the port back from this exact form.
          string deviceName = "COM " + ((int)dr["Port"]).ToString();
          if ((string)dr["Device"] != "")
            deviceName += " - " + ((string)dr["Device"]);           
          mComboBoxReaderMifare.Items.Add(deviceName);
          // If two rows share the saved port, the last matching entry ends up selected.
          if (mProgramSettings.SerialPortNum == (int)dr["Port"])
            mComboBoxReaderMifare.SelectedItem = deviceName;
        }

        // After the settings may have changed, the reader is configured again on the next card
        // action.
        mBoolDeviceConfigured = false;
      }
      finally
      {
        mBoolValidatingData = false;
      }

      ManageControls();
    }
    /// <summary>
    /// Same as ValidateData but asks the settings to rescan for readers first. It uses the refresh
    /// flag instead, so the buttons stay disabled during the scan.
    /// </summary>
    private void DeviceListRefresh()
    {
      mBoolDeviceTableRefresh = true;
      // Called before the scan so the disabled buttons are shown while ReadersRefresh runs, and
      // called again after the flag is cleared to enable them.
      ManageControls();
      try
      {
        mProgramSettings.ReadersRefresh();

        mDataTableDevices = mProgramSettings.DeviceTable;

        mComboBoxReaderMifare.Items.Clear();
        mComboBoxReaderMifare.Items.Add("-");
        mComboBoxReaderMifare.SelectedIndex = 0;

        foreach (DataRow dr in mDataTableDevices.Rows)
        {
          string deviceName = "COM " + ((int)dr["Port"]).ToString();
          if ((string)dr["Device"] != "")
            deviceName += " - " + ((string)dr["Device"]);
          mComboBoxReaderMifare.Items.Add(deviceName);
          if (mProgramSettings.SerialPortNum == (int)dr["Port"])
            mComboBoxReaderMifare.SelectedItem = deviceName;
        }
      }
      finally
      {
        mBoolDeviceTableRefresh = false;
      }
      ManageControls();
    }
    /// <summary>
    /// Configures the reader on the saved port. The progress dialog blocks here until it closes,
    /// then the result of the configuration job becomes the configured flag. On an exception the
    /// flag stays false.
    /// </summary>
    private void DeviceConfiguration()
    {
      try
      {
        // Any job still running on the previous instance is stopped before a new instance takes
        // over the same port.
        if (mCardRW != null)
          mCardRW.StopOperation();
        mCardRW = new CardRW(mProgramSettings.SerialPortNum);
        mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
        mCardRW.DeviceConfigureAsyncStart();
        // Dialogs left open are closed so that only one is visible, and ProgressStatus updates the
        // new one.
        if (mFormWaitWithCancel != null && mFormWaitWithCancel.Visible)
          mFormWaitWithCancel.Close();
        if (mFormProgress != null && mFormProgress.Visible)
          mFormProgress.Close();
        mFormProgress = new FormProgress();
        // ShowDialog blocks this method until the dialog closes, while the job runs and reports
        // through ProgressStatus.
        mFormProgress.ShowDialog();
        mCardRW.StopOperation();
        mBoolDeviceConfigured = mCardRW.OperationSucceed;
      }
      catch (Exception Ex)
      {
        MessageBox.Show(Ex.Message);
      }
    }
    /// <summary>
    /// Starts a wait-for-card job and blocks on the wait dialog. ProgressStatus closes that dialog
    /// when progress reaches 100. The method returns the job's success, and false on any exception.
    /// </summary>
    private bool DeviceWaitForCard()
    {
      try
      {
        if (mCardRW != null)
          mCardRW.StopOperation();
        mCardRW = new CardRW(mProgramSettings.SerialPortNum);
        mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
        mCardRW.WaitForCardAsyncStart();
        if (mFormWaitWithCancel != null && mFormWaitWithCancel.Visible)
          mFormWaitWithCancel.Close();
        if (mFormProgress != null && mFormProgress.Visible)
          mFormProgress.Close();
        mFormWaitWithCancel = new FormWaitWithCancel();
        mFormWaitWithCancel.ShowDialog();
        mCardRW.StopOperation();
        return mCardRW.OperationSucceed;
      }
      catch (Exception Ex)
      {
        MessageBox.Show(Ex.Message);
      }
      return false;
    }
    /// <summary>
    /// Configures the reader if needed, waits for a card, then reads it with all form settings. On
    /// success the matching fields are filled in from the card and a result message is shown.
    /// </summary>
    private void DeviceCardRead()
    {
      if (!mBoolDeviceConfigured)
        DeviceConfiguration();
      // Short-circuit: no wait for a card happens unless configuration succeeded. Either failure
      // leads to the "unable to read card" message.
      if (mBoolDeviceConfigured && DeviceWaitForCard())
      { 
        try
        {
          // Here the previous instance is the one DeviceWaitForCard used. It is stopped before a
          // new reader object is built for the read itself.
          if (mCardRW != null)
            mCardRW.StopOperation();
          mCardRW = new CardRW(mProgramSettings.SerialPortNum);
          mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
          mCardRW.KeyUser = Utilities.ConvertStrToByteArray(mTextBoxKey.Text);
          mCardRW.Keys = mArrayListKeysByteTabs;
          mCardRW.AnnounceWithBuzzer = mProgramSettings.AnnounceWithBuzzer;
          // This compares against the MASTER enum value, while the write paths compare against
          // index 0. Both agree only while MASTER is the first enum value.
          if (mComboBoxCardType.SelectedIndex == (int)CardRW.CardsTypes.MASTER)
            mCardRW.CardType = CardRW.CardsTypes.MASTER;
          else
            mCardRW.CardType = CardRW.CardsTypes.USER;
          mCardRW.SectorNum = Convert.ToInt32(mNumericUpDownMasterCardSectorNum.Value);
          mCardRW.BlockNum = Convert.ToByte(mNumericUpDownMasterCardBlockNum.Value);
          // Combo index 1 to 3 picks a logged-in mode. Any other index, including -1 when nothing
          // is selected, falls back to SEND_CARD_ID.
          if (mComboBoxMasterCardWorkMode.SelectedIndex == 1)
            mCardRW.WorkMode = CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN;
          else if (mComboBoxMasterCardWorkMode.SelectedIndex == 2)
            mCardRW.WorkMode = CardRW.WorkModes.SEND_CARD_ID_AFTER_LOGGED_IN;
          else if (mComboBoxMasterCardWorkMode.SelectedIndex == 3)
            mCardRW.WorkMode = CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT;
          else
            mCardRW.WorkMode = CardRW.WorkModes.SEND_CARD_ID;
          mCardRW.UserData = Utilities.ConvertStrToByteArray(mTextBoxUserCardData.Text);
          mCardRW.CardReadAsyncStart();
          if (mFormWaitWithCancel != null && mFormWaitWithCancel.Visible)
            mFormWaitWithCancel.Close();
          if (mFormProgress != null && mFormProgress.Visible)
            mFormProgress.Close();
          mFormProgress = new FormProgress();
          mFormProgress.ShowDialog();
          mCardRW.StopOperation();
          if (mCardRW.OperationSucceed)
          {
            // A master card's stored settings are copied back into the key, work-mode, sector and
            // block fields.
            if (mCardRW.CardType == CardRW.CardsTypes.MASTER)
            {
              mTextBoxKey.Text = Utilities.ConvertByteArrayToStr(mCardRW.KeyUser);
              // The enum value is used as a combo index. This relies on Load adding the items in
              // enum order.
              mComboBoxMasterCardWorkMode.SelectedIndex = (int)mCardRW.WorkMode;
              mNumericUpDownMasterCardSectorNum.Value = Convert.ToDecimal(mCardRW.SectorNum);
              mNumericUpDownMasterCardBlockNum.Value = Convert.ToDecimal(mCardRW.BlockNum);
            }
            else if (mCardRW.CardType == CardRW.CardsTypes.USER)
            {
              // A user card fills only the data field. The key field changes only when the card
              // opened with a key of type OLD.
              mTextBoxUserCardData.Text = Utilities.ConvertByteArrayToStr(mCardRW.UserData);
              if (mCardRW.KeyType == CardRW.KeyTypes.OLD)
              {
                string caption;
                string message;

                caption = "";
                message = LanguageDictionary.Translate("FormMain_Comment_Message_ReadWithKey");
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The key that opened the card goes into the key box before the description label
                // is touched. Setting Text raises TextChanged, which empties the label, so the
                // description must be filled after it.
                string keyUser = Utilities.ConvertByteArrayToStr(mCardRW.KeyUsedToLogin);
                mTextBoxKey.Text = keyUser;
                mLabelKeyDescription.Text = "";
                // The description comes from the key line whose first field equals the key text.
                // If several lines match, the last one wins, and if none match the label stays
                // empty.
                foreach (string keyLine in mArrayListKeys)
                {
                  string[] keyLineTab = keyLine.Split(';');
                  if (keyLineTab[0] == keyUser)
                    mLabelKeyDescription.Text = keyLineTab[1];
                }
              }
            }
            
            // An EMPTY key type on a successful read gets its own message instead of the success
            // message.
            if (mCardRW.KeyType == CardRW.KeyTypes.EMPTY)
            {
              string caption;
              string message;

              caption = "";
              message = LanguageDictionary.Translate("FormMain_Comment_Message_ReadEmpty");
              MessageBox.Show(message, caption);
            }
            else
            {
              string caption;
              string message;

              caption = "";
              message = LanguageDictionary.Translate("FormMain_Comment_Message_ReadSuccess");
              MessageBox.Show(message, caption);
            }
          }
          else
          {
            string caption;
            string message;

            caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
            message = LanguageDictionary.Translate("FormMain_Comment_Message_UnableToReadSector");
            // The reader's own error text is appended only when there is one.
            if (mCardRW.ErrorMessage != "")
              message += " " + mCardRW.ErrorMessage;
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
        }
        catch (Exception Ex)
        {
          string caption;
          string message;

          caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
          message = Ex.Message;
          MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      else
      {
        string caption;
        string message;

        caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
        message = LanguageDictionary.Translate("FormMain_Comment_Message_UnableToReadCard");
        MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }
    /// <summary>
    /// Same sequence as DeviceCardRead, but starts a write job and also passes the
    /// generate-before-write option.
    /// </summary>
    private void DeviceCardWrite()
    {
      if (!mBoolDeviceConfigured)
        DeviceConfiguration();
      if (mBoolDeviceConfigured && DeviceWaitForCard())
      {
        try
        {
          if (mCardRW != null)
            mCardRW.StopOperation();
          mCardRW = new CardRW(mProgramSettings.SerialPortNum);
          mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
          mCardRW.KeyUser = Utilities.ConvertStrToByteArray(mTextBoxKey.Text);
          mCardRW.Keys = mArrayListKeysByteTabs;
          mCardRW.AnnounceWithBuzzer = mProgramSettings.AnnounceWithBuzzer;
          // Index 0 selects MASTER. Any other index, including -1, selects USER.
          if (mComboBoxCardType.SelectedIndex == 0)
            mCardRW.CardType = CardRW.CardsTypes.MASTER;
          else
            mCardRW.CardType = CardRW.CardsTypes.USER;
          mCardRW.SectorNum = Convert.ToInt32(mNumericUpDownMasterCardSectorNum.Value);
          mCardRW.BlockNum = Convert.ToByte(mNumericUpDownMasterCardBlockNum.Value);
          if (mComboBoxMasterCardWorkMode.SelectedIndex == 1)
            mCardRW.WorkMode = CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN;
          else if (mComboBoxMasterCardWorkMode.SelectedIndex == 2)
            mCardRW.WorkMode = CardRW.WorkModes.SEND_CARD_ID_AFTER_LOGGED_IN;
          else if (mComboBoxMasterCardWorkMode.SelectedIndex == 3)
            mCardRW.WorkMode = CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT;
          else 
            mCardRW.WorkMode = CardRW.WorkModes.SEND_CARD_ID;

          mCardRW.UserData = Utilities.ConvertStrToByteArray(mTextBoxUserCardData.Text);
          mCardRW.GenerateUserDataBeforeWrite = mCheckBoxUserCardGenerateBeforeWrite.Checked;
          mCardRW.CardWriteAsyncStart();
          
          if (mFormWaitWithCancel != null && mFormWaitWithCancel.Visible)
            mFormWaitWithCancel.Close();
          if (mFormProgress != null && mFormProgress.Visible)
            mFormProgress.Close();
          mFormProgress = new FormProgress();
          mFormProgress.ShowDialog();
          
          mCardRW.StopOperation();
          
          // The data box is refreshed from CardRW before the success check, so generated data is
          // shown even when the write failed.
          if (mCardRW.CardType == CardRW.CardsTypes.USER)
          {
            if (mCardRW.GenerateUserDataBeforeWrite)
              mTextBoxUserCardData.Text = Utilities.ConvertByteArrayToStr(mCardRW.UserData);
          }

          if (mCardRW.OperationSucceed)
          {
            string caption;
            string message;

            caption = "";
            message = LanguageDictionary.Translate("FormMain_Comment_Message_SectorWrote");
            MessageBox.Show(message, caption);
          }
          else
          {
            string caption;
            string message;

            caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
            message = LanguageDictionary.Translate("FormMain_Comment_Message_UnableToWriteSector");
            if (mCardRW.ErrorMessage != "")
              message += " " + mCardRW.ErrorMessage;
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
        }
        catch (Exception Ex)
        {
          string caption;
          string message;

          caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
          message = Ex.Message;
          MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      else
      {
        string caption;
        string message;

        caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
        message = LanguageDictionary.Translate("FormMain_Comment_Message_UnableToWriteCard");
        MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }
    /// <summary>
    /// Writes cards one after another until the progress dialog closes. It does not wait for a
    /// first card and shows no success or failure message afterwards; only a configuration failure
    /// or an exception is reported.
    /// </summary>
    private void DeviceCardWriteCiclically()
    {
      if (!mBoolDeviceConfigured)
        DeviceConfiguration();
      if (mBoolDeviceConfigured)
      {
        try
        {
          if (mCardRW != null)
            mCardRW.StopOperation();
          mCardRW = new CardRW(mProgramSettings.SerialPortNum);
          mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
          mCardRW.KeyUser = Utilities.ConvertStrToByteArray(mTextBoxKey.Text);
          mCardRW.Keys = mArrayListKeysByteTabs;
          mCardRW.AnnounceWithBuzzer = mProgramSettings.AnnounceWithBuzzer;
          if (mComboBoxCardType.SelectedIndex == 0)
            mCardRW.CardType = CardRW.CardsTypes.MASTER;
          else
            mCardRW.CardType = CardRW.CardsTypes.USER;
          mCardRW.SectorNum = Convert.ToInt32(mNumericUpDownMasterCardSectorNum.Value);
          mCardRW.BlockNum = Convert.ToByte(mNumericUpDownMasterCardBlockNum.Value);
          if (mComboBoxMasterCardWorkMode.SelectedIndex == 1)
            mCardRW.WorkMode = CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN;
          else if (mComboBoxMasterCardWorkMode.SelectedIndex == 2)
            mCardRW.WorkMode = CardRW.WorkModes.SEND_CARD_ID_AFTER_LOGGED_IN;
          else if (mComboBoxMasterCardWorkMode.SelectedIndex == 3)
            mCardRW.WorkMode = CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT;
          else
            mCardRW.WorkMode = CardRW.WorkModes.SEND_CARD_ID;

          mCardRW.UserData = Utilities.ConvertStrToByteArray(mTextBoxUserCardData.Text);
          mCardRW.GenerateUserDataBeforeWrite = mCheckBoxUserCardGenerateBeforeWrite.Checked;
          mCardRW.CardWriteCyclicallyAsyncStart();
          
          if (mFormWaitWithCancel != null && mFormWaitWithCancel.Visible)
            mFormWaitWithCancel.Close();
          if (mFormProgress != null && mFormProgress.Visible)
            mFormProgress.Close();
          mFormProgress = new FormProgress();
          mFormProgress.ShowDialog();
          
          mCardRW.StopOperation();
          
          if (mCardRW.CardType == CardRW.CardsTypes.USER)
          {
            if (mCardRW.GenerateUserDataBeforeWrite)
              mTextBoxUserCardData.Text = Utilities.ConvertByteArrayToStr(mCardRW.UserData);
          }
        }
        catch (Exception Ex)
        {
          string caption;
          string message;

          caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
          message = Ex.Message;
          MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      else
      {
        string caption;
        string message;

        caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
        message = LanguageDictionary.Translate("FormMain_Comment_Message_UnableToWriteCard");
        MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }
    /// <summary>
    /// Clears a sector after waiting for a card. Only the sector, the keys and the buzzer option
    /// are passed; the card type and work mode are not set on this CardRW.
    /// </summary>
    private void DeviceCardClear()
    {
      if (!mBoolDeviceConfigured)
        DeviceConfiguration();
      if (mBoolDeviceConfigured && DeviceWaitForCard())
      {
        try
        {
          if (mCardRW != null)
            mCardRW.StopOperation();
          mCardRW = new CardRW(mProgramSettings.SerialPortNum);
          mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
          mCardRW.SectorNum = Convert.ToInt32(mNumericUpDownMasterCardSectorNum.Value);
          mCardRW.KeyUser = Utilities.ConvertStrToByteArray(mTextBoxKey.Text);
          mCardRW.Keys = mArrayListKeysByteTabs;
          mCardRW.AnnounceWithBuzzer = mProgramSettings.AnnounceWithBuzzer;
          mCardRW.CardClearAsyncStart();
          if (mFormWaitWithCancel != null && mFormWaitWithCancel.Visible)
            mFormWaitWithCancel.Close();
          if (mFormProgress != null && mFormProgress.Visible)
            mFormProgress.Close();
          mFormProgress = new FormProgress();
          mFormProgress.ShowDialog();
          mCardRW.StopOperation();
          if (mCardRW.OperationSucceed)
          {
            string caption;
            string message;

            caption = "";
            message = LanguageDictionary.Translate("FormMain_Comment_Message_SectorErased");
            MessageBox.Show(message, caption);
          }
          else
          {
            string caption;
            string message;

            caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
            message = LanguageDictionary.Translate("FormMain_Comment_Message_UnableToEraseSector");
            if (mCardRW.ErrorMessage != "")
              message += " " + mCardRW.ErrorMessage;
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
        }
        catch (Exception Ex)
        {
          string caption;
          string message;

          caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
          message = Ex.Message;
          MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      else
      {
        string caption;
        string message;

        caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
        message = LanguageDictionary.Translate("FormMain_Comment_Message_UnableToEraseCard");
        MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }
    /// <summary>
    /// Repeated clearing without an initial wait for a card. Like the cyclical write, it reports
    /// only configuration failures and exceptions.
    /// </summary>
    private void DeviceCardClearCiclically()
    {
      if (!mBoolDeviceConfigured)
        DeviceConfiguration();
      if (mBoolDeviceConfigured)
      {
        try
        {
          if (mCardRW != null)
            mCardRW.StopOperation();
          mCardRW = new CardRW(mProgramSettings.SerialPortNum);
          mCardRW.ProgressStatus += new CardRW.DelegateProgressStatusEventArgs(ProgressStatus);
          mCardRW.SectorNum = Convert.ToInt32(mNumericUpDownMasterCardSectorNum.Value);
          mCardRW.KeyUser = Utilities.ConvertStrToByteArray(mTextBoxKey.Text);
          mCardRW.Keys = mArrayListKeysByteTabs;
          mCardRW.AnnounceWithBuzzer = mProgramSettings.AnnounceWithBuzzer;
          mCardRW.CardClearCyclicallyAsyncStart();
          if (mFormWaitWithCancel != null && mFormWaitWithCancel.Visible)
            mFormWaitWithCancel.Close();
          if (mFormProgress != null && mFormProgress.Visible)
            mFormProgress.Close();
          mFormProgress = new FormProgress();
          mFormProgress.ShowDialog();
          mCardRW.StopOperation();
          if (mCardRW.CardType == CardRW.CardsTypes.USER)
          {
            if (mCardRW.GenerateUserDataBeforeWrite)
              mTextBoxUserCardData.Text = Utilities.ConvertByteArrayToStr(mCardRW.UserData);
          }
        }
        catch (Exception Ex)
        {
          string caption;
          string message;

          caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
          message = Ex.Message;
          MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      else
      {
        string caption;
        string message;

        caption = LanguageDictionary.Translate("FormMain_Comment_Title_Error");
        message = LanguageDictionary.Translate("FormMain_Comment_Message_UnableToEraseCard");
        MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }
    /// <summary>
    /// Fills the key box with 6 bytes from the cryptographic random generator. The box then holds a
    /// full 6-byte key, so its Leave handler needs no padding.
    /// </summary>
    private void MasterCardKeyGenerateRandom()
    {
      byte[] tabBytes = new byte[6];
      using (RandomNumberGenerator random = RandomNumberGenerator.Create())
        random.GetBytes(tabBytes);
      mTextBoxKey.Text = Utilities.ConvertByteArrayToStr(tabBytes);
    }
    /// <summary>
    /// Recomputes the enabled and read-only states from the refresh flag, the two combo indexes and
    /// the generate checkbox. It is called after anything that changes one of these inputs.
    /// </summary>
    private void ManageControls()
    {
      mButtonSettingsPortRefresh.Enabled = !mBoolDeviceTableRefresh;
      mButtonSettingsSettings.Enabled = !mBoolDeviceTableRefresh;
      // Write and Read are blocked while the list refreshes, and also for a user card in
      // SEND_CARD_ID mode.
      mButtonCardWrite.Enabled = !mBoolDeviceTableRefresh && ((mComboBoxCardType.SelectedIndex != (int)CardRW.CardsTypes.USER) || (mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID));
      // The cyclical write also requires that the card type is not MASTER. Master cards can only
      // be written one at a time.
      mButtonCardWriteCyclically.Enabled = !mBoolDeviceTableRefresh && ((mComboBoxCardType.SelectedIndex != (int)CardRW.CardsTypes.USER) || (mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID)) &&
                                           (mComboBoxCardType.SelectedIndex != (int)CardRW.CardsTypes.MASTER);
      mButtonCardRead.Enabled = !mBoolDeviceTableRefresh && ((mComboBoxCardType.SelectedIndex != (int)CardRW.CardsTypes.USER) || (mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID));
      mButtonCardClear.Enabled = !mBoolDeviceTableRefresh;

      // In SEND_CARD_ID mode the sector, key and user-data controls are all disabled.
      mLabelMasterCardSectorNum.Enabled = mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID;
      mNumericUpDownMasterCardSectorNum.ReadOnly = mComboBoxMasterCardWorkMode.SelectedIndex == (int)CardRW.WorkModes.SEND_CARD_ID;
      mNumericUpDownMasterCardSectorNum.Enabled = mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID;
      // Index 2 (SEND_CARD_ID_AFTER_LOGGED_IN in the read and write mapping) additionally disables
      // the block number and user-data controls.
      mLabelMasterCardBlockNum.Enabled = (mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID) &&
                                         (mComboBoxMasterCardWorkMode.SelectedIndex != 2);
      mNumericUpDownMasterCardBlockNum.ReadOnly = (mComboBoxMasterCardWorkMode.SelectedIndex == (int)CardRW.WorkModes.SEND_CARD_ID) ||
                                                  (mComboBoxMasterCardWorkMode.SelectedIndex == 2);
      mNumericUpDownMasterCardBlockNum.Enabled = (mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID) &&
                                                 (mComboBoxMasterCardWorkMode.SelectedIndex != 2);
      mButtonCardKeyGenerateRandom.Enabled =mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID;
      mButtonCardKeyAddToList.Enabled = mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID;
      mButtonCardKeyShowList.Enabled = mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID;
      mLabelKey.Enabled = mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID;
      mTextBoxKey.ReadOnly = mComboBoxMasterCardWorkMode.SelectedIndex == (int)CardRW.WorkModes.SEND_CARD_ID;
      mTextBoxKey.Enabled = mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID;
      mCheckBoxMasterCardKeyShow.Enabled = mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID;

      mLabelUserCardData.Enabled = (mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID) &&
                                   (mComboBoxMasterCardWorkMode.SelectedIndex != 2);
      // The data box is also locked while data is generated before each write, because its
      // contents would be replaced anyway.
      mTextBoxUserCardData.ReadOnly = (mComboBoxMasterCardWorkMode.SelectedIndex == (int)CardRW.WorkModes.SEND_CARD_ID) ||
                                      (mComboBoxMasterCardWorkMode.SelectedIndex == 2) ||
                                      mCheckBoxUserCardGenerateBeforeWrite.Checked;
      mTextBoxUserCardData.Enabled = (mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID) &&
                                     (mComboBoxMasterCardWorkMode.SelectedIndex != 2) &&
                                     !mCheckBoxUserCardGenerateBeforeWrite.Checked;
      mButtonUserCardGenerateUnique.Enabled = (mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID) &&
                                              (mComboBoxMasterCardWorkMode.SelectedIndex != 2) &&
                                              !mCheckBoxUserCardGenerateBeforeWrite.Checked;
      mCheckBoxUserCardGenerateBeforeWrite.Enabled = (mComboBoxMasterCardWorkMode.SelectedIndex != (int)CardRW.WorkModes.SEND_CARD_ID) &&
                                                     (mComboBoxMasterCardWorkMode.SelectedIndex != 2);
    }
    /// <summary>
    /// Called by CardRW, possibly from a worker thread. Invoke re-enters this method on the UI
    /// thread and blocks the caller until the update is done.
    /// </summary>
    private void ProgressStatus(CardRW.ProgressStatusEventArgs arg1)
    {
      if (InvokeRequired)
      {
        Invoke(new CardRW.DelegateProgressStatusEventArgs(ProgressStatus), new object[] { arg1 });
        return;
      }
      // If both dialogs were visible, the progress dialog gets the report and the wait dialog is
      // left alone.
      if (mFormProgress != null && mFormProgress.Visible)
      {
        string operationName = LanguageDictionary.Translate("CardRW_OperationsTypes_" + Enum.GetName(typeof(CardRW.OperationsTypes), arg1.OperationType));
        mFormProgress.SetProgressStatus(operationName, arg1.Progress);
        return;
      }
      if (mFormWaitWithCancel != null && mFormWaitWithCancel.Visible)
      {
        string operationName = LanguageDictionary.Translate("CardRW_OperationsTypes_" + Enum.GetName(typeof(CardRW.OperationsTypes), arg1.OperationType));
        mFormWaitWithCancel.OperationName = operationName;
        // Closing the wait dialog at 100 percent ends its ShowDialog in DeviceWaitForCard, which
        // then reads the result.
        if (arg1.Progress >= 100)
          mFormWaitWithCancel.Close();
      }
    }

    /// <summary>
    /// Startup order: read the settings, set the language (which needs the settings), load the
    /// keys, fill the combos under the guard, then build the reader list and set the control
    /// states.
    /// </summary>
    private void FormMain_Load(object sender, EventArgs e)
    {
      mProgramSettings.ReadSettings();
      LanguageDictionary.Path               = Application.StartupPath + "\\Languages";
      GlobalizeApp();
      Text                                  = GetProductVersion();
      // The guard keeps the combo and checkbox assignments below from running their handlers. That
      // is why the visibility and row styles that the card-type handler would set are applied by
      // hand further down.
      mBoolValidatingData = true;
      try
      {
        //Keys load
        bool klucz0NaPierwszejPozycji = false;
        
        // Without the file, the list holds only the transport key added below.
        if (File.Exists(mStrPathKeysFile))
        {
          string encrypted = string.Empty;
          string decrypted = string.Empty;
          try
          {
            using (StreamReader myStreamReader = new StreamReader(mStrPathKeysFile))
            {
              encrypted = myStreamReader.ReadToEnd();
              // Decrypts the whole file as one string, using fixed parameters that must match the
              // Encrypt call in Button_Click. If decryption fails, the catch shows the error and
              // loading carries on.
              decrypted = RijndaelSimple.Decrypt(encrypted, "KEYS_FILE_PASSPHRASE", "KEYS_FILE_SALT", "SHA1", 1, "0123456789abcdef", 128);

              // Splitting on both \r and \n and dropping empty entries accepts CRLF or LF line
              // ends and ignores the blank line the writer appends.
              string[] tab = decrypted.Split(new char[]{'\n', '\r'} ,StringSplitOptions.RemoveEmptyEntries);
              mArrayListKeysByteTabs.Clear();
              foreach (string keyLine in tab)
              {
                mArrayListKeys.Add(keyLine); 
                string[] keyLineTab = keyLine.Split(';');
                // klucz0NaPierwszejPozycji is set if any line, not just the first, has the all-FF
                // key.
                if (keyLineTab[0] == "FF FF FF FF FF FF")
                  klucz0NaPierwszejPozycji = true;
                mArrayListKeysByteTabs.Add(Utilities.ConvertStrToByteArray(keyLineTab[0]));
              }
            }
          }
          catch (Exception Ex)
          {
            MessageBox.Show(Ex.Message, LanguageDictionary.Translate("FormMain_Comment_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
        }
        // Makes sure the all-FF key is always in the list, at index 0 of both parallel lists.
        if (!klucz0NaPierwszejPozycji)
        {
          mArrayListKeys.Insert(0, "FF FF FF FF FF FF;Transport key");
          mArrayListKeysByteTabs.Insert(0, new byte[] { 255, 255, 255, 255, 255, 255 });
        }

        // The guard is on, so CheckBox_CheckedChanged does not write this value back to the
        // settings.
        mCheckBoxUserCardGenerateBeforeWrite.Checked = mProgramSettings.GenerateUserDataBeforeWrite;        
        mComboBoxCardType.Items.Clear();
        mHashtableCardTypeByName.Clear();
        foreach (CardRW.CardsTypes t in Enum.GetValues(typeof(CardRW.CardsTypes)))
        {
          mHashtableCardTypeByName.Add(LanguageDictionary.Translate("FormMain_CardTypes_" + Enum.GetName(typeof(CardRW.CardsTypes), t)), t);
          mComboBoxCardType.Items.Add(LanguageDictionary.Translate("FormMain_CardTypes_" + Enum.GetName(typeof(CardRW.CardsTypes), t)));
        }
        // The card type starts at MASTER and the work mode at SEND_CARD_ID, chosen by their
        // translated texts.
        mComboBoxCardType.SelectedItem = LanguageDictionary.Translate("FormMain_CardTypes_" + Enum.GetName(typeof(CardRW.CardsTypes), CardRW.CardsTypes.MASTER));
        mComboBoxMasterCardWorkMode.Items.Clear();
        mHashtableWorkModeByName.Clear();
        foreach (CardRW.WorkModes t in Enum.GetValues(typeof(CardRW.WorkModes)))
        {
          mHashtableWorkModeByName.Add(LanguageDictionary.Translate("FormMain_WorkModes_" + Enum.GetName(typeof(CardRW.WorkModes), t)), t);
          mComboBoxMasterCardWorkMode.Items.Add(LanguageDictionary.Translate("FormMain_WorkModes_" + Enum.GetName(typeof(CardRW.WorkModes), t)));
        }
        mComboBoxMasterCardWorkMode.SelectedItem = LanguageDictionary.Translate("FormMain_WorkModes_" + Enum.GetName(typeof(CardRW.WorkModes), CardRW.WorkModes.SEND_CARD_ID));
        // The window starts at its minimum size, with only the master-card group shown.
        Size = MinimumSize;
        mGroupBoxMasterCard.Visible = true;
        mGroupBoxUserCard.Visible = false;
        // The row holding the master group takes the spare height and the hidden user-card row
        // shrinks to fit.
        mTableLayoutPanel.RowStyles[2].SizeType = SizeType.Percent;
        mTableLayoutPanel.RowStyles[3].SizeType = SizeType.AutoSize;
      }
      finally
      {
        mBoolValidatingData = false;
      }
      // Called after the guard is cleared, because ValidateData sets and clears that same guard
      // itself.
      ValidateData();
      ManageControls();
    }
    /// <summary>
    /// When all of a combo's text is selected, this moves the caret to the end and removes the
    /// highlight.
    /// </summary>
    private void FormMain_Shown(object sender, EventArgs e)
    {
      mComboBoxReaderMifare.SelectionStart = mComboBoxReaderMifare.SelectedText.Length;
      mComboBoxCardType.SelectionStart = mComboBoxCardType.SelectedText.Length;
      mComboBoxMasterCardWorkMode.SelectionStart = mComboBoxMasterCardWorkMode.SelectedText.Length;
    }
    private void FormMain_Resize(object sender, EventArgs e)
    {
      mComboBoxReaderMifare.SelectionStart = mComboBoxReaderMifare.SelectedText.Length;
      mComboBoxCardType.SelectionStart = mComboBoxCardType.SelectedText.Length;
      mComboBoxMasterCardWorkMode.SelectionStart = mComboBoxMasterCardWorkMode.SelectedText.Length;
    }
    private void FormMain_ResizeEnd(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Settings are saved on every close, including changes such as the port or the generate option
    /// made since the last save.
    /// </summary>
    private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
    {
      mProgramSettings.WriteSettings();
    }
    /// <summary>
    /// One handler serves all three combos. It does nothing while code is filling controls or
    /// refreshing the reader list.
    /// </summary>
    private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      ComboBox comboBox = (sender as ComboBox);
      if (comboBox != null)
      {
        if (!mBoolDeviceTableRefresh && !mBoolValidatingData)
        {
          if (comboBox == mComboBoxReaderMifare)
          {
            // Only entries built as "COM n..." are parsed; the "-" placeholder is ignored.
            if (mComboBoxReaderMifare.SelectedIndex != -1 && !((string)mComboBoxReaderMifare.SelectedItem == "-") && ((string)mComboBoxReaderMifare.SelectedItem).StartsWith("COM"))
            {
              // Example: "COM 12 - Reader" becomes "12 - Reader", the text before the first space
              // is "12", and newPort is 12. "COM 7" becomes "7" and gives 7.
              string value = ((string)mComboBoxReaderMifare.SelectedItem).Substring(4);
              int newPort = -1;
              if (value.Contains(' '))
                Int32.TryParse(value.Substring(0, value.IndexOf(' ')), out newPort);
              else
                Int32.TryParse(value.Substring(0, value.Length), out newPort);
              // A failed parse leaves newPort at 0, and that selection is ignored.
              if (newPort > 0)
              {
                // The flag is cleared even when the same port is picked again, so the next card
                // action always configures the reader again.
                mBoolDeviceConfigured = false;
                if (mProgramSettings.SerialPortNum != newPort)
                  mProgramSettings.SerialPortNum = newPort;
              }
            }
          }
          else if (comboBox == mComboBoxCardType)
          {
            // The selected text is mapped back to its enum value through the translated-name map.
            CardRW.CardsTypes type = (CardRW.CardsTypes)mHashtableCardTypeByName[mComboBoxCardType.SelectedItem];
            if (type == CardRW.CardsTypes.MASTER)
            {
              mGroupBoxUserCard.Visible = false;
              // The visible group's row takes the percent height and the other row auto-sizes, so
              // the shown group fills the window.
              mTableLayoutPanel.RowStyles[2].SizeType = SizeType.Percent;
              mTableLayoutPanel.RowStyles[3].SizeType = SizeType.AutoSize;
            }
            else if (type == CardRW.CardsTypes.USER)
            {
              mGroupBoxUserCard.Visible = true;
              mTableLayoutPanel.RowStyles[2].SizeType = SizeType.AutoSize;
              mTableLayoutPanel.RowStyles[3].SizeType = SizeType.Percent;
            }
          }
          
          ManageControls();

          // Puts the caret at the end of the text.
          comboBox.SelectionStart = comboBox.Text.Length;
        }
      }
    }
    /// <summary>
    /// A code-driven change under the guard keeps the key description. A user edit of the key
    /// clears it, because the description no longer matches the key.
    /// </summary>
    private void TextBox_TextChanged(object sender, EventArgs e)
    {
      TextBox textBox = (sender as TextBox);
      if (textBox != null)
      {
        if (!mBoolValidatingData)
        { 
          if (textBox == mTextBoxKey)
            mLabelKeyDescription.Text = "";
        }
      }
    }
    /// <summary>
    /// Filters typing in the two hex boxes. Only digits, the letters A to F (lowercase is
    /// upper-cased), spaces and control keys pass, and a key press is refused if the result would
    /// hold too many bytes.
    /// </summary>
    private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
      TextBox textBox = (sender as TextBox);
      if (textBox != null)
      {
        if (textBox == mTextBoxKey || textBox == mTextBoxUserCardData)
        {
          // Backspace and other control characters pass, so editing keys keep working.
          if (!char.IsLetterOrDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && e.KeyChar != ' ')
          {
            e.Handled = true;
            return;
          }

          if (Char.IsLetterOrDigit(e.KeyChar))
          {
            e.KeyChar = Char.ToUpper(e.KeyChar);
            if (Char.IsLetter(e.KeyChar))
            {
              // Letters after 'F' are rejected. Example: 'g' is upper-cased to 'G', which sorts
              // after 'F', so it is dropped.
              if (e.KeyChar.CompareTo('F') > 0)
              {
                e.Handled = true;
                return;
              }
            }
          }

          // Builds the text as it would be after the key press, with the selection replaced by the
          // new character, and checks its byte count.
          if (!Char.IsControl(e.KeyChar))
          {
            string key = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength);
            key = key.Insert(textBox.SelectionStart, e.KeyChar.ToString());
            byte[] keyByteTab = Utilities.ConvertStrToByteArray(key);
            // The key is limited to 6 bytes and the user data to 5 bytes.
            if ((textBox == mTextBoxKey && keyByteTab.Length > 6) || (textBox == mTextBoxUserCardData && keyByteTab.Length > 5))
              e.Handled = true;
          }
        }
      }
    }
    /// <summary>
    /// On leaving a hex box, its value is normalised to a fixed length: shorter input is padded
    /// with 0xFF bytes and longer input is cut. Example: a key of bytes 12 34 becomes 12 34 FF FF
    /// FF FF.
    /// </summary>
    private void TextBox_Leave(object sender, EventArgs e)
    {
      TextBox textBox = (sender as TextBox);
      if (textBox != null)
      {
        if (!mBoolValidatingData)
        {
          if (textBox == mTextBoxKey)
          {
            byte[] masterKeyByteTab = Utilities.ConvertStrToByteArray(mTextBoxKey.Text);
            byte[] tempMasterKeyByteTab = new byte[] { 255, 255, 255, 255, 255, 255 };
            if (masterKeyByteTab.Length < 6)
              Buffer.BlockCopy(masterKeyByteTab, 0, tempMasterKeyByteTab, 0, masterKeyByteTab.Length);
            else if (masterKeyByteTab.Length >= 6)
              Buffer.BlockCopy(masterKeyByteTab, 0, tempMasterKeyByteTab, 0, 6);
            mTextBoxKey.Text = Utilities.ConvertByteArrayToStr(tempMasterKeyByteTab);
          }
          else if (textBox == mTextBoxUserCardData)
          {
            byte[] userCardDataByteTab = Utilities.ConvertStrToByteArray(mTextBoxUserCardData.Text);
            byte[] tempUserCardDataByteTab = new byte[] { 255, 255, 255, 255, 255 };
            if (userCardDataByteTab.Length < 5)
              Buffer.BlockCopy(userCardDataByteTab, 0, tempUserCardDataByteTab, 0, userCardDataByteTab.Length);
            else if (userCardDataByteTab.Length >= 5)
              Buffer.BlockCopy(userCardDataByteTab, 0, tempUserCardDataByteTab, 0, 5);
            mTextBoxUserCardData.Text = Utilities.ConvertByteArrayToStr(tempUserCardDataByteTab);
          }
        }
      }
    }
    private void NumericUpDown_ValueChanged(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Handles both checkboxes; the show-key box only changes the display of the key.
    /// </summary>
    private void CheckBox_CheckedChanged(object sender, EventArgs e)
    {
      CheckBox checkBox = (sender as CheckBox);
      if (checkBox != null)
      { 
        if (!mBoolValidatingData)
        {
          if (checkBox == mCheckBoxMasterCardKeyShow)
          {
            // PasswordChar '\0' turns masking off and shows the key; '*' masks it again.
            if (checkBox.Checked)
              mTextBoxKey.PasswordChar = '\0';
            else
              mTextBoxKey.PasswordChar = '*';
          }
          else if (checkBox == mCheckBoxUserCardGenerateBeforeWrite)
          {
            // The option is stored in the settings immediately, so it is saved when the form
            // closes.
            mProgramSettings.GenerateUserDataBeforeWrite = mCheckBoxUserCardGenerateBeforeWrite.Checked;
          }
          // Refreshes the control states, because the generate option locks the data box and its
          // button.
          ManageControls();
        }
      }
    }
    /// <summary>
    /// One click handler serves all the buttons and dispatches on the sender.
    /// </summary>
    private void Button_Click(object sender, EventArgs e)
    {
      Button button = (sender as Button);
      if (button != null)
      {
        if (button == mButtonSettingsPortRefresh)
        {
          DeviceListRefresh();
        }
        else if (button == mButtonSettingsSettings)
        {
          // The dialog receives the current settings and returns a separate settings object; the
          // current one is replaced only when the result is OK and the settings differ.
          Forms.FormOptions formOptions = new Forms.FormOptions(mProgramSettings);
          if (formOptions.ShowDialog() == DialogResult.OK)
          {
            ProgramSettings programSettingsNew = formOptions.ProgramSettings;
            if (!programSettingsNew.Equals(mProgramSettings))
            {
              ProgramSettings.FieldsChanged fieldsChanged = ProgramSettings.FieldsChanged.NOTHING;
              // Compare is called on the old object before it is replaced. It returns flags that
              // choose which parts are rebuilt.
              fieldsChanged = mProgramSettings.Compare(programSettingsNew);
              mProgramSettings = programSettingsNew;
              mProgramSettings.WriteSettings();
              // A language change needs relabelling only. Any other change rebuilds the reader
              // list and marks the reader as unconfigured.
              if ((fieldsChanged & ProgramSettings.FieldsChanged.LANGUAGE) != 0)
              {
                GlobalizeApp();
              }
              if ((fieldsChanged & ProgramSettings.FieldsChanged.OTHERS) != 0)
              {
                ValidateData();
              }
            }
          }
        }
        else if (button == mButtonCardWrite)
        {
          DeviceCardWrite();
        }
        else if (button == mButtonCardRead)
        {
          DeviceCardRead();
        }
        else if (button == mButtonCardClear)
        {
          DeviceCardClear();
        }
        else if (button == mButtonCardClearCyclically)
        {
          DeviceCardClearCiclically();
        }
        else if (button == mButtonCardKeyGenerateRandom)
        {
          MasterCardKeyGenerateRandom();
        }
        else if (button == mButtonCardKeyShowList || button == mButtonCardKeyAddToList)
        {
          // Both buttons open the key list. "Add to list" also passes the current key bytes to the
          // dialog.
          Forms.FormKeys formKeys = new Forms.FormKeys(mArrayListKeys);
          if (button == mButtonCardKeyAddToList)
            formKeys = new Forms.FormKeys(mArrayListKeys, Utilities.ConvertStrToByteArray(mTextBoxKey.Text));
          if (formKeys.ShowDialog() == DialogResult.OK)
          {
            ArrayList newKeys = formKeys.Keys;
            // The file is rewritten only if the list changed in length or in any line, compared
            // position by position.
            bool reload = !(newKeys.Count == mArrayListKeys.Count);
            if (newKeys.Count == mArrayListKeys.Count)
            {
              for (int i = 0; i < mArrayListKeys.Count; i++)
              {
                if ((string)mArrayListKeys[i] != (string)newKeys[i])
                {
                  reload = true;
                  break;
                }
              }
            }
            if (reload)
            {
              // Rebuilds the byte-array list in the same order, so the two lists stay
              // index-aligned.
              mArrayListKeysByteTabs.Clear();
              mArrayListKeys = newKeys;
              StringBuilder sb = new StringBuilder();
              sb.Clear();
              foreach (string str in mArrayListKeys)
              {
                sb.AppendLine(str);
                string[] tstr = str.Split(';');
                mArrayListKeysByteTabs.Add(Utilities.ConvertStrToByteArray(tstr[0]));
              }
              // Adds a trailing blank line, which the loader drops because of RemoveEmptyEntries.
              sb.AppendLine();
              string decrypted = sb.ToString();
              // Uses the same parameters as the Decrypt call in FormMain_Load; changing either
              // side alone would make the saved file unreadable.
              string encrypted = RijndaelSimple.Encrypt(decrypted, "KEYS_FILE_PASSPHRASE", "KEYS_FILE_SALT", "SHA1", 1, "0123456789abcdef", 128);
              try
              {
                // The writer overwrites the file. A write failure is reported, but the new list
                // stays in memory for this session.
                using (StreamWriter outputFile = new StreamWriter(mStrPathKeysFile, false))
                {
                  outputFile.Write(encrypted);
                }
              }
              catch (Exception Ex)
              {
                MessageBox.Show(Ex.Message, LanguageDictionary.Translate("FormMain_Comment_Title_Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
              }
            }
            // When the dialog reports a chosen key, it is put in the key box with its description.
            // The index is checked against the list because the list may have shrunk.
            if (formKeys.IndexKeyUsed != -1 && formKeys.IndexKeyUsed < mArrayListKeys.Count)
            {
              string newKey = (string)mArrayListKeys[formKeys.IndexKeyUsed];
              // The guard stops TextChanged from clearing the description that is set on the next
              // line.
              mBoolValidatingData = true;
              try
              {
                string[] tab = newKey.Split(';');
                mTextBoxKey.Text = tab[0];
                mLabelKeyDescription.Text = tab[1];
              }
              finally 
              { 
                mBoolValidatingData = false; 
              }
            }
          }            
        }
        else if (button == mButtonUserCardGenerateUnique)
        {
          // Replaces the data box with a value produced by CardRW, independently of the
          // generate-before-write option.
          mTextBoxUserCardData.Text = Utilities.ConvertByteArrayToStr(CardRW.UserDataGenerateUnique());
        }
        else if (button == mButtonCardWriteCyclically)
        {
          DeviceCardWriteCiclically();
        }
      }
    }
    /// <summary>
    /// Every key press except Tab is swallowed, so the combos can only be changed by picking an
    /// item while Tab still moves focus.
    /// </summary>
    private void ComboBox_KeyPress(object sender, KeyPressEventArgs e)
    {
      ComboBox comboBox = (sender as ComboBox);
      if (comboBox != null)
      {
        if (e.KeyChar == '\t')
          return;
        else
          e.Handled = true;
      }
    }
  }
}
