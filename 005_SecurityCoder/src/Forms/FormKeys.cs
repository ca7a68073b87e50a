/*
 * Runs a dialog for editing a list of stored keys, each held as a "key;description" string, for
 * picking the one entry to use and for entering the current key bytes. The constructors copy the
 * caller's list and set up a 6-byte key; the event handlers change the list, the index of the key
 * to use or the key bytes, then call ValidateData, which rebuilds the grid from those fields.
 * While ValidateData or the load step runs, mBoolValidatingData is true, so the selection,
 * checkbox and leave handlers skip the events those updates raise. After the dialog closes, the
 * caller reads Keys and IndexKeyUsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using CalraRio.Utilities;
using ObrivioUtilities;
using SecurityCoder.Languages;

namespace SecurityCoder.Forms
{
    /// <summary>
    /// Form which let configure keys access for MIFARE
    /// </summary>
    public partial class FormKeys : Form
    {
        /// <summary>
        /// Length of a classic key
        /// </summary>
        public const int KEY_LENGTH_CLASSIC = 6;

        /// <summary>
        /// ArrayList with all keys
        /// </summary>
        private ArrayList mArrayListKeys = null;
        /// <summary>
        /// Index of the key to use
        /// </summary>
        private int mIntIndexKeyToUse = -1;
        /// <summary>
        /// Current key
        /// </summary>
        private byte[] mByteTabKey = null;
        /// <summary>
        /// Bool which indicates if the program is validating data
        /// </summary>
        private bool mBoolValidatingData = false;
        /// <summary>
        /// Stores the selected key
        /// </summary>
        private string mStrKeySelected = "";

        /// <summary>
        /// Constructor of FormKeys
        /// </summary>
        /// <param name="tArrayListKeys">List which can contain keys</param>
        public FormKeys(ArrayList tArrayListKeys)
        {
            // Controls must exist before anything else, because every later step and handler reads
            // or writes them.
            InitializeComponent();
            // The caller's list is copied, so add, move and remove act only on this form's copy
            // until the caller reads Keys.
            mArrayListKeys = new ArrayList(tArrayListKeys);
            // With no key supplied, the current key starts as KEY_LENGTH_CLASSIC bytes, each set
            // to 255.
            mByteTabKey = new byte[] { 255, 255, 255, 255, 255, 255 };
        }

        /// <summary>
        /// Constructor of FormKeys
        /// </summary>
        /// <param name="tArrayListKeys">List which can contain keys</param>
        /// <param name="tByteTabKeyNew">New key to use</param>
        public FormKeys(ArrayList tArrayListKeys, byte[] tByteTabKeyNew)
        {
            InitializeComponent();
            mArrayListKeys = new ArrayList(tArrayListKeys);
            // The stored key always has exactly KEY_LENGTH_CLASSIC bytes, whatever the length of
            // the given array, which must not be null because its Length is read.
            mByteTabKey = new byte[KEY_LENGTH_CLASSIC];
            for (int i = 0; i < KEY_LENGTH_CLASSIC; i++)
            {
                // Bytes beyond the given array are padded. For example, a 3-byte input fills
                // indexes 0 to 2 from the input and sets indexes 3 to 5 to 255; an 8-byte input
                // keeps only its first 6 bytes.
                if (i < tByteTabKeyNew.Length)
                {
                    mByteTabKey[i] = tByteTabKeyNew[i];
                }
                else
                {
                    mByteTabKey[i] = 255;
                }
            }
        }

        /// <summary>
        /// Gets index of the key used
        /// </summary>
        public int IndexKeyUsed
        {
            // Gives -1 when no entry is marked for use, for example after the marked entry is
            // removed.
            get { return mIntIndexKeyToUse; }
        }

        /// <summary>
        /// ArrayList which stores keys
        /// </summary>
        public ArrayList Keys
        {
            // Each read returns a new copy, so changes the caller makes to it do not reach the
            // form's list.
            get { return new ArrayList( mArrayListKeys); }
        }

        /// <summary>
        /// Method which is called when language of the form change
        /// </summary>
        protected void LanguageChanged()
        {
            // Every visible text is replaced from the language dictionary; FormKeys_Load calls
            // this before the first grid build.
            Text = LanguageDictionary.Translate("Forms_FormKeys");

            mGroupBoxKeys.Text = LanguageDictionary.Translate("Forms_FormKeys_GroupBoxKeys");
            mLabelKey.Text = LanguageDictionary.Translate("Forms_FormKeys_LabelKey");
            mCheckBoxKeyShow.Text = LanguageDictionary.Translate("Forms_FormKeys_CheckBoxKeyShow");
            mLabelKeyDescription.Text = LanguageDictionary.Translate("Forms_FormKeys_LabelKeyDescription");
            // Resetting the description box here means the default description shows again only on
            // load, not on later rebuilds.
            mTextBoxKeyDescription.Text = LanguageDictionary.Translate("Forms_FormKeys_TextBoxKeyDescription");
            mButtonKeyAddNew.Text = LanguageDictionary.Translate("Forms_FormKeys_ButtonKeyAddNew");
            mButtonKeyUse.Text = LanguageDictionary.Translate("Forms_FormKeys_ButtonKeyUse");
            mButtonKeyUp.Text = LanguageDictionary.Translate("Forms_FormKeys_ButtonKeyUp");
            mButtonKeyDown.Text = LanguageDictionary.Translate("Forms_FormKeys_ButtonKeyDown");
            mButtonKeyRemove.Text = LanguageDictionary.Translate("Forms_FormKeys_ButtonKeyRemove");
            mButtonOK.Text = LanguageDictionary.Translate("Forms_FormKeys_ButtonOK");
            mButtonCancel.Text = LanguageDictionary.Translate("Forms_FormKeys_ButtonCancel");
        }

        /// <summary>
        /// Method which validates displayed data
        /// </summary>
        protected void ValidateData()
        {
            // Raising the flag first keeps SelectionChanged, CheckedChanged and Leave from
            // reacting to the text, data source and selection changes made below; the finally
            // block lowers it even if an exception escapes.
            mBoolValidatingData = true;
            try
            {
                // The mask on the key box follows the "Show key" checkbox, the same rule
                // CheckBox_CheckedChanged applies.
                if (mCheckBoxKeyShow.Checked)
                {
                    mTextBoxKey.PasswordChar = new char();
                }
                else
                {
                    mTextBoxKey.PasswordChar = '*';
                }
                // The key box is rewritten from the stored bytes, so any text not yet committed by
                // TextBox_Leave or a button is replaced.
                mTextBoxKey.Text = Utilities.ConvertByteArrayToStr(mByteTabKey);

                DataTable tDataTableKeys = new DataTable();
                tDataTableKeys.Columns.Add(new DataColumn("Use this key", typeof(bool)));
                tDataTableKeys.Columns.Add(new DataColumn("Key", typeof(string)));
                tDataTableKeys.Columns.Add(new DataColumn("Description", typeof(string)));
                // Each entry is read as "key;description"; an entry needs a ';' because index 1 of
                // the split result is read.
                foreach (string tStr in mArrayListKeys)
                {
                    string[] tTabKey = tStr.Split(';');
                    StringBuilder tStringBuilder = new StringBuilder(tTabKey[0].Length);
                    if (mCheckBoxKeyShow.Checked)
                    {
                        tStringBuilder.Append(tTabKey[0]);
                    }
                    else
                    {
                        // When keys are hidden, the grid shows one '*' per character of the stored
                        // key text, so the length stays visible but not the value.
                        tStringBuilder.Append('*', tTabKey[0].Length);
                    }
                    // Rows.Count before the add equals the index of the row being added, so only
                    // the row at mIntIndexKeyToUse gets a checked box. For example, with index 2,
                    // rows 0 and 1 get false and row 2 gets true; with -1, no row is checked.
                    tDataTableKeys.Rows.Add((tDataTableKeys.Rows.Count == mIntIndexKeyToUse), tStringBuilder.ToString(), tTabKey[1]);
                }
                //we give datatable to datagridview
                mDataGridViewKeys.DataSource = tDataTableKeys;
                //we modify titles
                mDataGridViewKeys.Columns["Use this key"].HeaderText = LanguageDictionary.Translate("Forms_FormKeys_DataGridViewKeysUseThisKey");
                // Sorting is disabled on every column because row positions must match list
                // positions; the handlers use grid row indexes directly as list indexes.
                mDataGridViewKeys.Columns["Use this key"].SortMode = DataGridViewColumnSortMode.NotSortable;
                mDataGridViewKeys.Columns["Key"].HeaderText = LanguageDictionary.Translate("Forms_FormKeys_DataGridViewKeysKey");
                mDataGridViewKeys.Columns["Key"].SortMode = DataGridViewColumnSortMode.NotSortable;
                // Only the checkbox column stays editable, and CellContentClick handles clicks in
                // it.
                mDataGridViewKeys.Columns["Key"].ReadOnly = true;
                mDataGridViewKeys.Columns["Description"].HeaderText = LanguageDictionary.Translate("Forms_FormKeys_DataGridViewKeysDescription");
                mDataGridViewKeys.Columns["Description"].SortMode = DataGridViewColumnSortMode.NotSortable;
                mDataGridViewKeys.Columns["Description"].ReadOnly = true;
                // Binding the new table can select a row on its own, so the selection is cleared
                // before the previously chosen entry is restored below.
                mDataGridViewKeys.ClearSelection();
                ControlsUtilities.SetColumnsWidth(mDataGridViewKeys);

                // The selection is restored by entry text, not by position, so it follows an entry
                // that moved up or down; with duplicate texts, IndexOf picks the first one.
                if (mArrayListKeys.Contains(mStrKeySelected) && mArrayListKeys.IndexOf(mStrKeySelected) >= 0)
                {
                    mDataGridViewKeys.Rows[mArrayListKeys.IndexOf(mStrKeySelected)].Selected = true;
                }
                // Button states are refreshed here because SelectionChanged ignores the selection
                // changes made while the flag is raised.
                ManageControls();

            }
            catch (Exception tException)
            {
                throw tException;
            }
            finally
            {
                // Without this reset, later selection, checkbox and leave events would be ignored
                // for good.
                mBoolValidatingData = false;
            }
        }

        /// <summary>
        /// Method which manages controls of the form
        /// </summary>
        protected void ManageControls()
        {
            mButtonKeyAddNew.Enabled = true;
            // Use and Remove need a selected row; Add new stays enabled in all states.
            mButtonKeyUse.Enabled = mDataGridViewKeys.SelectedRows.Count > 0;
            mButtonKeyRemove.Enabled = mDataGridViewKeys.SelectedRows.Count > 0;
            // Down needs a selected row that is not last, and Up needs one that is not first. For
            // example, with 3 rows and row 2 selected, Down is off and Up is on.
            mButtonKeyDown.Enabled = ( mDataGridViewKeys.SelectedRows.Count > 0  && mDataGridViewKeys.SelectedRows[0].Index<mDataGridViewKeys.Rows.Count-1);
            mButtonKeyUp.Enabled = (mDataGridViewKeys.SelectedRows.Count > 0 && mDataGridViewKeys.SelectedRows[0].Index > 0);
        }

        /// <summary>
        /// Event which is called when form is loaded
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void FormKeys_Load(object sender, EventArgs e)
        {
            // The flag guards against handlers that react to the text changes LanguageChanged
            // makes.
            mBoolValidatingData = true;
            try
            {
                // Any exception from translation is swallowed, so the form still opens with
                // whatever texts were already set.
                LanguageChanged();
            }
            catch
            {
            }
            finally
            {
                mBoolValidatingData = false;
            }
            // The first grid build comes after the flag is lowered because ValidateData raises and
            // lowers the flag itself.
            ValidateData();
        }

        /// <summary>
        /// Event wich is called when form is shown
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void FormKeys_Shown(object sender, EventArgs e)
        {
            // Button states are refreshed once the form is visible, after any selection the grid
            // made when it was first shown.
            ManageControls();
        }

        /// <summary>
        /// Event which is called when a checkbox is checked
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is CheckBox)
            {
                // Changes made while ValidateData runs are ignored so that a rebuild does not
                // start another rebuild.
                if (!mBoolValidatingData)
                {
                    CheckBox tCheckBox = (sender as CheckBox);
                    if (tCheckBox == mCheckBoxKeyShow)
                    {
                        if (tCheckBox.Checked)
                        {
                            mTextBoxKey.PasswordChar = new char();
                        }
                        else
                        {
                            mTextBoxKey.PasswordChar = '*';
                        }
                        // The rebuild is needed to mask or unmask the key column in the grid, not
                        // only the key box.
                        ValidateData();
                    }
                }
            }
        }

        /// <summary>
        /// Events which is called when a key is pressed in a textbox
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tTextBox = (sender as TextBox);
                if (tTextBox == mTextBoxKey)
                {
                    //we handle key and verify length
                    if (!(char.IsLetterOrDigit(e.KeyChar) || char.IsControl(e.KeyChar) || e.KeyChar == ' '))
                    {
                        // Setting Handled drops the character. Only letters, digits, spaces and
                        // control keys such as Backspace get past this first check.
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        if (char.IsLetterOrDigit(e.KeyChar))
                        {
                            // Letters are upper-cased first, so the check below rejects any letter
                            // after 'F' whatever case was typed; 'a' to 'f' are accepted as 'A' to
                            // 'F'.
                            e.KeyChar = char.ToUpper(e.KeyChar);
                            if (char.IsLetter(e.KeyChar))
                            {
                                if (e.KeyChar.CompareTo('F') > 0)
                                {
                                    e.Handled = true;
                                    return;
                                }
                            }
                        }
                        // Control keys skip the length check, so Backspace and Delete always work.
                        if (!char.IsControl(e.KeyChar))
                        {
                            // The text the box would have after the key press is built by
                            // replacing the current selection with the typed character. For
                            // example, with "AB CD" and "CD" selected, typing 'E' gives "AB E".
                            string tStrKey = tTextBox.Text.Remove(tTextBox.SelectionStart, tTextBox.SelectionLength);
                            tStrKey = tStrKey.Insert(tTextBox.SelectionStart, e.KeyChar.ToString());
                            byte[] tByteTab = Utilities.ConvertStrToByteArray(tStrKey);
                            //we verify length
                            if (tTextBox == mTextBoxKey)
                            {
                                // A key press is refused when the resulting text converts to more
                                // than KEY_LENGTH_CLASSIC bytes.
                                if (tByteTab.Length > KEY_LENGTH_CLASSIC)
                                {
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                }
                if (tTextBox == mTextBoxKeyDescription)
                {
                    // ';' is blocked in the description because it separates key and description
                    // in each stored entry.
                    if (e.KeyChar == ';')
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Textbox which is called when user leave a textbox
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void TextBox_Leave(object sender, EventArgs e)
        {
            if (sender is TextBox)
            {
                // Leave events caused during a rebuild are ignored, so only the user's own exits
                // commit the key text.
                if (!mBoolValidatingData)
                {
                    TextBox tTextBox = (sender as TextBox);
                    if (tTextBox == mTextBoxKey)
                    {
                        // The typed text is committed to the stored key, always as exactly
                        // KEY_LENGTH_CLASSIC bytes.
                        byte[] tByteTab = Utilities.ConvertStrToByteArray(mTextBoxKey.Text);
                        byte[] tByteTabKey = new byte[] { 255, 255, 255, 255, 255, 255 };
                        // Short input keeps 255 in the unused tail. For example, 4 converted bytes
                        // fill indexes 0 to 3 and leave 4 and 5 at 255, while 8 bytes are cut to
                        // their first 6.
                        if (tByteTab.Length < KEY_LENGTH_CLASSIC)
                        {
                            Buffer.BlockCopy(tByteTab, 0, tByteTabKey, 0, tByteTab.Length);
                        }
                        else if (tByteTab.Length >= KEY_LENGTH_CLASSIC)
                        {
                            Buffer.BlockCopy(tByteTab, 0, tByteTabKey, 0, KEY_LENGTH_CLASSIC);
                        }
                        mByteTabKey = tByteTabKey;
                        // The box is rewritten from the padded bytes, so the user sees the key
                        // that was actually stored.
                        mTextBoxKey.Text = Utilities.ConvertByteArrayToStr(mByteTabKey);
                    }
                }
            }
        }

        /// <summary>
        /// Datagridview event which is called when a user select a row
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (sender is DataGridView)
            {
                // SelectionChanged fires when the grid is rebound and cleared; skipping it then
                // keeps mStrKeySelected as the entry to restore.
                if (!mBoolValidatingData)
                {
                    DataGridView tDataGridView = (sender as DataGridView);
                    if (tDataGridView == mDataGridViewKeys)
                    {
                        if (mDataGridViewKeys.SelectedRows.Count > 0)
                        {
                            // The entry text is remembered, not the row index, so ValidateData can
                            // select the same entry again after the list is reordered.
                            mStrKeySelected = (string)mArrayListKeys[mDataGridViewKeys.SelectedRows[0].Index];
                        }
                    }
                    ManageControls();
                }
            }
        }

        /// <summary>
        /// Datagridview event which is called when user resize the datagridview
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void DataGridView_Resize(object sender, EventArgs e)
        {
            if (sender is DataGridView)
            {
                // Column widths are recalculated whenever the grid changes size, the same call
                // ValidateData makes after a rebuild.
                ControlsUtilities.SetColumnsWidth(sender as DataGridView);
            }
        }

        /// <summary>
        /// Datagridview event which is called when a user click on a cell at least two times
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (sender is DataGridView)
            {
                DataGridView tDataGridView = (sender as DataGridView);
                // Row index -1 is the header row, so double-clicking a column header does nothing.
                if (e.RowIndex != -1)
                {
                    if (tDataGridView == mDataGridViewKeys)
                    {
                        // Double-clicking a row both marks it as the key to use and loads it into
                        // the edit fields.
                        mIntIndexKeyToUse = e.RowIndex;

                        //we put data of the key to change on the textboxes
                        string[] tTabKeys = ((string)mArrayListKeys[mIntIndexKeyToUse]).Split(';');
                        // This text is replaced by ValidateData from mByteTabKey a few lines
                        // later; the description set on the next line is kept because ValidateData
                        // does not touch that box.
                        mTextBoxKey.Text = tTabKeys[0];
                        mTextBoxKeyDescription.Text = tTabKeys[1];
                        // The stored bytes come from the entry's key text without padding, so
                        // their count depends on what that entry holds.
                        mByteTabKey = Utilities.ConvertStrToByteArray(tTabKeys[0]);
                        ValidateData();
                    }
                }
            }
        }

        /// <summary>
        /// Datagridview event which is called when a cell is clicked
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (sender is DataGridView)
            {
                DataGridView tDataGridView = (sender as DataGridView);
                if (tDataGridView == mDataGridViewKeys)
                {
                    if (e.RowIndex >= 0)
                    {
                        //checkbox
                        if(e.ColumnIndex==0)
                        {
                            // EndEdit commits the checkbox edit before the table is rebuilt from
                            // mIntIndexKeyToUse.
                            tDataGridView.EndEdit();
                            // Clicking any checkbox makes that row the only checked one, because
                            // ValidateData sets each flag from this single index; clicking the
                            // checked box again keeps it checked.
                            mIntIndexKeyToUse = e.RowIndex;
                            ValidateData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event which is called when a button is clicked
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void Button_Click(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                Button tButton = (sender as Button);
                if (tButton == mButtonOK)
                {
                    // The key box text is converted again here, so text typed without leaving the
                    // box still becomes the stored key.
                    mByteTabKey = Utilities.ConvertStrToByteArray(mTextBoxKey.Text);
                    // Setting DialogResult closes the modal dialog with OK; Cancel closes through
                    // the button's own DialogResult.
                    DialogResult = DialogResult.OK;
                }
                else if (tButton == mButtonKeyAddNew)
                {
                    // The new entry is built from the key box text and the trimmed description, in
                    // the same "key;description" form that ValidateData splits.
                    string tStrKeyTemp = mTextBoxKey.Text + ";" + mTextBoxKeyDescription.Text.Trim();
                    // A duplicate is found only on an exact match of the whole string, so the same
                    // key with a different description is added as a new entry.
                    if (mArrayListKeys.Contains(tStrKeyTemp))
                    {
                        string tStrComment = LanguageDictionary.Translate("Forms_FormKeys_Comment_KeyExists");
                        MessageBox.Show(tStrComment);
                        mIntIndexKeyToUse = mArrayListKeys.IndexOf(tStrKeyTemp);
                    }
                    else
                    {
                        // New entries go to the top of the list and become the key to use.
                        mArrayListKeys.Insert(0, tStrKeyTemp);
                        mIntIndexKeyToUse = 0;
                    }
                    mByteTabKey = Utilities.ConvertStrToByteArray(mTextBoxKey.Text);
                    // Storing the entry text makes ValidateData select the new or existing row
                    // after the rebuild.
                    mStrKeySelected = tStrKeyTemp;
                    ValidateData();
                }
                else if (tButton == mButtonKeyDown)
                {
                    if ( mDataGridViewKeys.SelectedRows.Count > 0 && mDataGridViewKeys.SelectedRows[0].Index < mDataGridViewKeys.Rows.Count - 1)
                    {
                        int tIntIndex = mDataGridViewKeys.SelectedRows[0].Index;
                        // Reversing a range of 2 swaps the selected entry with the one below it.
                        mArrayListKeys.Reverse(tIntIndex, 2);
                        // The index of the key to use follows the entry it points to. For example,
                        // swapping rows 2 and 3 turns index 2 into 3 and 3 into 2, and leaves any
                        // other index unchanged.
                        if (tIntIndex == mIntIndexKeyToUse)
                        {
                            mIntIndexKeyToUse = tIntIndex+1;
                        }
                        else if (tIntIndex + 1 == mIntIndexKeyToUse)
                        {
                            mIntIndexKeyToUse = tIntIndex;
                        }
                        ValidateData();
                    }
                }
                else if (tButton == mButtonKeyUp)
                {
                    if ( mDataGridViewKeys.SelectedRows.Count > 0 && mDataGridViewKeys.SelectedRows[0].Index >0)
                    {
                        int tIntIndex = mDataGridViewKeys.SelectedRows[0].Index;
                        // Swaps the selected entry with the one above it, using the same rule as
                        // Down.
                        mArrayListKeys.Reverse(tIntIndex - 1, 2);
                        if (tIntIndex == mIntIndexKeyToUse)
                        {
                            mIntIndexKeyToUse = tIntIndex - 1;
                        }
                        else if (tIntIndex - 1 == mIntIndexKeyToUse)
                        {
                            mIntIndexKeyToUse = tIntIndex;
                        }
                        ValidateData();
                    }
                }
                else if (tButton == mButtonKeyRemove)
                {
                    if ( mDataGridViewKeys.SelectedRows.Count > 0)
                    {
                        int tIntIndex = mDataGridViewKeys.SelectedRows[0].Index;
                        // Removing the marked entry clears the choice, and removing an entry above
                        // it shifts the index down by one. For example, with index 3, removing row
                        // 1 gives 2 and removing row 3 gives -1.
                        if (tIntIndex == mIntIndexKeyToUse)
                        {
                            mIntIndexKeyToUse = -1;
                        }
                        else if (tIntIndex < mIntIndexKeyToUse)
                        {
                            mIntIndexKeyToUse--;
                        }
                        // The entry is removed only after the index is adjusted, and the
                        // adjustment depends only on the two index values.
                        mArrayListKeys.RemoveAt(tIntIndex);
                        ValidateData();
                    }
                }
                else if (tButton == mButtonKeyUse)
                {
                    if ( mDataGridViewKeys.SelectedRows.Count > 0)
                    {
                        // With no selected row, the choice is left unchanged, but the grid is
                        // still rebuilt.
                        mIntIndexKeyToUse = mDataGridViewKeys.SelectedRows[0].Index;
                    }
                    ValidateData();
                }
            }
        }
    }
}
