/*
 * Tests the program's forms end to end. ProgramStart, an xUnit class fixture, saves settings and
 * an encrypted keys.dat, runs the real Main on a thread of its own, waits until FormMain lists a
 * reader, then copies the shown reader and key list and closes the window. The other tests build
 * FormMain, FormKeys or FormOptions directly, reach private state with Get and Find, and call
 * Saved to control what the next form reads. Dispose restores the thread's culture, which the
 * forms change.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ObrivioUtilities;
using SecurityCoder.Forms;
using Xunit;

namespace SecurityCoder.Tests.SecurityCoderTests
{
    /// <summary>
    /// Starts the program once through its Main, as the user does, with saved settings and a keys.dat beside it, and
    /// closes its window once it is up. The test domain keeps SecurityCoder.exe as its entry assembly, which FormMain's
    /// paths (keys.dat) and title (the product version) need.
    /// </summary>
    public class ProgramStart
    {
        /// <summary>
        /// Both fields stay null until the window has shown a reader; Keys also ends the polling
        /// loop.
        /// </summary>
        public string Reader;
        public string[] Keys;

        public ProgramStart()
        {
            FormsTests.Saved(ReaderTest.Port, "PAC-PU-V1.00");
            // keys.dat is written beside the program's assembly, in the form Encrypt produces.
            File.WriteAllText(Path.GetDirectoryName(typeof(FormMain).Assembly.Location) + "/keys.dat", FormsTests.Encrypt("11 22 33 44 55 66;Site B\r\n"));
            // ExecuteAssembly runs Main in this domain and returns only when the program ends, so
            // the thread ends once the form is closed.
            Thread tThread = new Thread(() => AppDomain.CurrentDomain.ExecuteAssembly(typeof(FormMain).Assembly.Location));
            tThread.Start();
            // Polls every 100 ms for about 10 seconds at most; the work runs through Invoke,
            // because WinForms controls must be touched on the thread that created them.
            for (int i = 0; i < 100 && Keys == null; i++)
            {
                Thread.Sleep(100);
                FormMain tFormMain = Application.OpenForms.OfType<FormMain>().FirstOrDefault();
                if (tFormMain != null && tFormMain.IsHandleCreated)
                    tFormMain.Invoke((MethodInvoker)delegate
                    {
                        ComboBox tComboBox = FormsTests.Find<ComboBox>(tFormMain, "mComboBoxReaderMifare");
                        // An empty combo box means the readers are not loaded yet; returning
                        // leaves Keys null, so the loop polls again.
                        if (tComboBox.Items.Count == 0)
                            return;
                        Reader = (string)tComboBox.SelectedItem;
                        Keys = FormsTests.Get<ArrayList>(tFormMain, "mArrayListKeys").Cast<string>().ToArray();
                        tFormMain.Close();
                    });
            }
            // Fails the fixture if the program has not ended within 10 seconds, as when the form
            // was never found and so never closed.
            Assert.True(tThread.Join(10000));
        }
    }

    /// <summary>
    /// The jobs that live in FormMain, FormKeys, FormOptions and ProgramSettings; runs under Xvfb and the reader stand-in.
    /// </summary>
    public class FormsTests : ReaderTest, IClassFixture<ProgramStart>
    {
        private readonly ProgramStart mProgramStart;
        // FormMain's start sets the thread's culture to the saved language
        private readonly CultureInfo mCultureInfo = CultureInfo.CurrentCulture;

        public FormsTests(ProgramStart tProgramStart)
        {
            mProgramStart = tProgramStart;
        }

        public override void Dispose()
        {
            // Both cultures are put back, so later code does not run under the saved ru-RU.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = mCultureInfo;
            base.Dispose();
        }

        internal static T Get<T>(object tObject, string tStrField)
        {
            // Reads a private instance field by name; a misspelled or renamed field gives a null
            // FieldInfo and a NullReferenceException.
            return (T)tObject.GetType().GetField(tStrField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tObject);
        }

        internal static T Find<T>(Control tControl, string tStrName) where T : Control
        {
            // Searches all nested controls and takes the first match; a missing name throws
            // IndexOutOfRangeException.
            return (T)tControl.Controls.Find(tStrName, true)[0];
        }

        // the settings as the last run left them: the port and the reader list (one reader, or none)
        internal static void Saved(int tIntPort, string tStrDevice)
        {
            ProgramSettings tProgramSettings = new ProgramSettings();
            // Starts from the stored settings, so every field other than the port, language and
            // device list keeps its saved value.
            tProgramSettings.ReadSettings();
            tProgramSettings.SerialPortNum = tIntPort;
            tProgramSettings.Language = "ru-RU";
            // A new ProgramSettings gives a device table with no rows; with tStrDevice null the
            // saved list stays empty, which the refresh test expects to show as a single "-".
            System.Data.DataTable tDataTable = new ProgramSettings().DeviceTable;
            if (tStrDevice != null)
                tDataTable.Rows.Add(tIntPort, tStrDevice);
            tProgramSettings.DeviceTable = tDataTable;
            tProgramSettings.WriteSettings();
        }

        internal static string Encrypt(string tStrText)
        {
            // The parameters must match the Decrypt call in
            // AddKeyToListWritesKeysFileReadOnNextStart for the text to read back.
            return RijndaelSimple.Encrypt(tStrText, "KEYS_FILE_PASSPHRASE", "KEYS_FILE_SALT", "SHA1", 1, "0123456789abcdef", 128);
        }

        private static string KeysFile(FormMain tFormMain)
        {
            return Get<string>(tFormMain, "mStrPathKeysFile");
        }

        [Fact]
        public void StartLoadsSettingsAndKeysFile()
        {
            Assert.Equal("COM " + Port + " - PAC-PU-V1.00", mProgramStart.Reader);
            // The transport key is listed first, ahead of the key read from keys.dat.
            Assert.Equal(new[] { "FF FF FF FF FF FF;Transport key", "11 22 33 44 55 66;Site B" }, mProgramStart.Keys);
        }

        [Fact]
        public void RefreshListsReaderAndSelectingItSetsPort()
        {
            // Saving no port and no readers makes the combo box start with only "-".
            Saved(-1, null);
            using (FormMain tFormMain = new FormMain())
            {
                tFormMain.Show();
                ComboBox tComboBox = Find<ComboBox>(tFormMain, "mComboBoxReaderMifare");
                Assert.Equal(new object[] { "-" }, tComboBox.Items.Cast<object>());
                Find<Button>(tFormMain, "mButtonSettingsPortRefresh").PerformClick();
                // Selecting the item alone must set the port in the form's settings, with no OK or
                // save.
                tComboBox.SelectedItem = tComboBox.Items.Cast<string>().Single(s => s.StartsWith("COM " + Port + " - PAC-PU"));
                Assert.Equal(Port, Get<ProgramSettings>(tFormMain, "mProgramSettings").SerialPortNum);
            }
        }

        [Fact]
        public void GenerateRandomKeyAndUniqueUserData()
        {
            using (FormMain tFormMain = new FormMain())
            {
                tFormMain.Show();
                Find<ComboBox>(tFormMain, "mComboBoxCardType").SelectedIndex = 1;
                Find<ComboBox>(tFormMain, "mComboBoxMasterCardWorkMode").SelectedIndex = 1;
                Find<CheckBox>(tFormMain, "mCheckBoxUserCardGenerateBeforeWrite").Checked = false;
                TextBox tTextBoxKey = Find<TextBox>(tFormMain, "mTextBoxKey");
                TextBox tTextBoxData = Find<TextBox>(tFormMain, "mTextBoxUserCardData");
                string tStrKey = tTextBoxKey.Text;
                Find<Button>(tFormMain, "mButtonCardKeyGenerateRandom").PerformClick();
                Find<Button>(tFormMain, "mButtonUserCardGenerateUnique").PerformClick();
                Assert.NotEqual(tStrKey, tTextBoxKey.Text);
                Assert.Equal(6, Utilities.ConvertStrToByteArray(tTextBoxKey.Text).Length);
                Assert.Equal(5, Utilities.ConvertStrToByteArray(tTextBoxData.Text).Length);
                Assert.True(SecurityCoderRW.CardRW.UserDataCheckIfUnique(Utilities.ConvertStrToByteArray(tTextBoxData.Text)));
            }
        }

        // Add to list opens the key list with the key typed; OK there writes keys.dat encrypted, the next start reads it
        [Fact]
        public void AddKeyToListWritesKeysFileReadOnNextStart()
        {
            using (FormMain tFormMain = new FormMain())
            {
                // The keys file is deleted first, so the file read later can only be the one
                // written by this OK.
                File.Delete(KeysFile(tFormMain));
                tFormMain.Show();
                Find<ComboBox>(tFormMain, "mComboBoxMasterCardWorkMode").SelectedIndex = 1;
                Find<TextBox>(tFormMain, "mTextBoxKey").Text = "A1 A2 A3 A4 A5 A6";
                // The click below is expected to block until the key list closes, so this timer,
                // ticking on the same UI thread, fills in and confirms the dialog while it is
                // open.
                System.Windows.Forms.Timer tTimer = new System.Windows.Forms.Timer { Interval = 100 };
                tTimer.Tick += (s, e) =>
                {
                    FormKeys tFormKeys = Application.OpenForms.OfType<FormKeys>().FirstOrDefault();
                    if (tFormKeys != null && tFormKeys.Visible)
                    {
                        tTimer.Stop();
                        Find<TextBox>(tFormKeys, "mTextBoxKeyDescription").Text = "Site A";
                        Find<Button>(tFormKeys, "mButtonKeyAddNew").PerformClick();
                        Find<Button>(tFormKeys, "mButtonOK").PerformClick();
                    }
                };
                tTimer.Start();
                Find<Button>(tFormMain, "mButtonCardKeyAddToList").PerformClick();
                // After OK the main form shows the description of the key just added.
                Assert.Equal("Site A", Find<Label>(tFormMain, "mLabelKeyDescription").Text);
            }
            using (FormMain tFormMain = new FormMain())
            {
                string tStrFile = File.ReadAllText(KeysFile(tFormMain));
                // The key must not appear in plain text in the file, and decrypting must give the
                // new key line first.
                Assert.DoesNotContain("A1 A2", tStrFile);
                Assert.StartsWith("A1 A2 A3 A4 A5 A6;Site A", RijndaelSimple.Decrypt(tStrFile, "KEYS_FILE_PASSPHRASE", "KEYS_FILE_SALT", "SHA1", 1, "0123456789abcdef", 128));
                tFormMain.Show();
                // On the next start the added key comes before the transport key.
                Assert.Equal(new[] { "A1 A2 A3 A4 A5 A6;Site A", "FF FF FF FF FF FF;Transport key" }, Get<ArrayList>(tFormMain, "mArrayListKeys").Cast<string>());
            }
        }

        [Fact]
        public void KeyListAddUseUpDownRemove()
        {
            ArrayList tKeys = new ArrayList { "FF FF FF FF FF FF;Transport key", "11 22 33 44 55 66;Site B" };
            // The byte key given here is what mButtonKeyAddNew adds, with the description typed in
            // the box.
            using (FormKeys tFormKeys = new FormKeys(tKeys, new byte[] { 0xA1, 0xA2, 0xA3, 0xA4, 0xA5, 0xA6 }))
            {
                tFormKeys.Show();
                DataGridView tDataGridView = Find<DataGridView>(tFormKeys, "mDataGridViewKeys");
                Find<TextBox>(tFormKeys, "mTextBoxKeyDescription").Text = "Site A";
                Find<Button>(tFormKeys, "mButtonKeyAddNew").PerformClick();
                // Add puts Site A at the top, giving Site A, Transport key, Site B; Down moves it
                // to index 1, and IndexKeyUsed follows it to 1.
                Find<Button>(tFormKeys, "mButtonKeyDown").PerformClick();
                Assert.Equal(new[] { "FF FF FF FF FF FF;Transport key", "A1 A2 A3 A4 A5 A6;Site A", "11 22 33 44 55 66;Site B" }, tFormKeys.Keys.Cast<string>());
                Assert.Equal(1, tFormKeys.IndexKeyUsed);
                // Up gives Site A, Transport key, Site B again; Use on row 2 marks Site B;
                // removing row 1 drops the transport key, and Site B, now at index 1, stays the
                // used key.
                Find<Button>(tFormKeys, "mButtonKeyUp").PerformClick();
                tDataGridView.Rows[2].Selected = true;
                Find<Button>(tFormKeys, "mButtonKeyUse").PerformClick();
                tDataGridView.Rows[1].Selected = true;
                Find<Button>(tFormKeys, "mButtonKeyRemove").PerformClick();
                Assert.Equal(new[] { "A1 A2 A3 A4 A5 A6;Site A", "11 22 33 44 55 66;Site B" }, tFormKeys.Keys.Cast<string>());
                Assert.Equal(1, tFormKeys.IndexKeyUsed);
            }
        }

        // Options: a rescan lists "COM n - Device", the language and the buzzer change; all saved and read back
        [Fact]
        public void OptionsSavedAndReadBack()
        {
            // An empty de-DE resource file in Languages beside the assembly is what the test
            // relies on for German (Germany) to be offered.
            string tStrLanguages = Path.GetDirectoryName(typeof(FormOptions).Assembly.Location) + "/Languages";
            Directory.CreateDirectory(tStrLanguages);
            File.WriteAllText(tStrLanguages + "/SecurityCoder.Languages.Strings.de-DE.resources", "");
            Saved(-1, null);
            ProgramSettings tProgramSettings = new ProgramSettings();
            tProgramSettings.ReadSettings();
            using (FormOptions tFormOptions = new FormOptions(tProgramSettings))
            {
                tFormOptions.Show();
                Find<Button>(tFormOptions, "mButtonGeneralReaderRefresh").PerformClick();
                ComboBox tComboBox = Find<ComboBox>(tFormOptions, "mComboBoxGeneralReader");
                tComboBox.SelectedItem = tComboBox.Items.Cast<string>().Single(s => s.StartsWith("COM " + Port + " - PAC-PU"));
                ComboBox tComboBoxLanguage = Find<ComboBox>(tFormOptions, "mComboBoxGeneralProgramLanguage");
                // Picks whichever of German and English is not selected, so the language always
                // changes.
                tComboBoxLanguage.SelectedItem = tComboBoxLanguage.SelectedItem as string == "German (Germany)" ? "English (United States)" : "German (Germany)";
                CheckBox tCheckBox = Find<CheckBox>(tFormOptions, "mCheckBoxGeneralReaderAnnounceWithBuzzer");
                tCheckBox.Checked = !tCheckBox.Checked;
                Find<Button>(tFormOptions, "mButtonOK").PerformClick();
                Assert.Equal(DialogResult.OK, tFormOptions.DialogResult);
                ProgramSettings tProgramSettingsNew = tFormOptions.ProgramSettings;
                Assert.Equal(Tuple.Create(Port, tCheckBox.Checked), Tuple.Create(tProgramSettingsNew.SerialPortNum, tProgramSettingsNew.AnnounceWithBuzzer));
                // Compare is called on the original settings and returns one flag per group that
                // differs; the rescanned reader, the new language and the toggled buzzer must give
                // exactly these three.
                Assert.Equal(ProgramSettings.FieldsChanged.OTHERS | ProgramSettings.FieldsChanged.READERS | ProgramSettings.FieldsChanged.LANGUAGE, tProgramSettings.Compare(tProgramSettingsNew));
                tProgramSettingsNew.WriteSettings();
                ((ApplicationSettingsBase)typeof(ProgramSettings).Assembly.GetType("SecurityCoder.Properties.Settings").GetProperty("Default").GetValue(null)).Reload();
                ProgramSettings tProgramSettingsRead = new ProgramSettings();
                tProgramSettingsRead.ReadSettings();
                Assert.True(tProgramSettingsRead.Equals(tProgramSettingsNew));
            }
        }

        // the port is the number after "COM " up to the first space
        [Theory]
        [InlineData(12, "")]
        [InlineData(3, "PAC-PU-V1.00")]
        public void OptionsPortParsedFromItem(int tIntPort, string tStrDevice)
        {
            ProgramSettings tProgramSettings = new ProgramSettings();
            System.Data.DataTable tDataTable = tProgramSettings.DeviceTable;
            // The device row is added before the form opens; with port 12 and no device the item
            // still parses to 12, since only the number after "COM " counts.
            tDataTable.Rows.Add(tIntPort, tStrDevice);
            tProgramSettings.DeviceTable = tDataTable;
            using (FormOptions tFormOptions = new FormOptions(tProgramSettings))
            {
                tFormOptions.Show();
                // Index 1 is the added device row, not the first item of the list.
                Find<ComboBox>(tFormOptions, "mComboBoxGeneralReader").SelectedIndex = 1;
                Assert.Equal(tIntPort, tFormOptions.ProgramSettings.SerialPortNum);
            }
        }
    }
}
