/*
 * Runs each CalraRio dialog modally and prints what it returned. Run hooks the form's Shown event
 * to call a fill action and start a Windows Forms timer. The timer's tick calls a finish action
 * that clicks a button or closes the form, which ends ShowDialog. Controls are reached by their
 * designer names through Find, so the names passed here must match exactly. PickFile adds a
 * second, shorter timer that acts on another open form after the browse click, before the finish
 * timer clicks OK.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using CalraRio;
using CalraRio.Forms;
using CalraRio.Headers;
using CalraRio.Panels.Options;

namespace CalraRioExample
{
    /// <summary>
    /// Opens each CalraRio dialog and panel in turn, fills it in through its controls, closes it
    /// after a moment (first argument, milliseconds, default 1000) and prints what it returned.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Milliseconds before each finish; the value must be at least 2, because PickFile halves
        /// it and a Timer interval below 1 is rejected.
        /// </summary>
        private static int mIntDelay = 1000;

        /// <summary>
        /// Windows Forms and its common dialogs need a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            if (args.Length > 0)
                mIntDelay = int.Parse(args[0]);

            // Calling Close on a modal form ends ShowDialog with DialogResult.Cancel.
            Console.WriteLine("FormWait: " + Run(new FormWait(), null, f => f.Close()));

            FormWaitWithCancel formWaitWithCancel = new FormWaitWithCancel();
            formWaitWithCancel.OperationName = "Put the card on the reader";
            // The Cancel button's DialogResult is Cancel, so the click ends the dialog with that
            // result.
            Console.WriteLine("FormWaitWithCancel: " + Run(formWaitWithCancel, null, f => Click(f, "m_buttonCancel")));

            FormProgress formProgress = new FormProgress();
            // The lambdas use the captured formProgress, because the Action only supplies a Form.
            // Finish only sets 100%, so the dialog returns only if that call ends it.
            Console.WriteLine("FormProgress: " + Run(formProgress, f => formProgress.SetProgressStatus("Reading card", 40), f => formProgress.SetProgressStatus("", 100)));

            FormLogin formLogin = new FormLogin();
            formLogin.SoftwareVersion = "1.0";
            formLogin.DatabaseName = "cards";
            DialogResult result = Run(formLogin, f => { Type(f, "m_textBoxLogin", "operator"); Type(f, "m_textBoxPassword", "secret"); }, f => Click(f, "m_buttonOK"));
            // ShowDialog does not dispose the form, so Login and Passwd can still be read after it
            // returns.
            Console.WriteLine("FormLogin: " + result + ", login '" + formLogin.Login + "', password '" + formLogin.Passwd + "'");

            FormDatabaseSelector.DatabaseSelectorSqlServerConnectionConfig config = new FormDatabaseSelector.DatabaseSelectorSqlServerConnectionConfig();
            config.Database = "cards";
            config.Server = "localhost";
            config.User = "sa";
            config.Password = "";
            FormDatabaseSelector formDatabaseSelector = new FormDatabaseSelector(config);
            formDatabaseSelector.SoftwareVersion = "1.0";
            result = Run(formDatabaseSelector, f => { Type(f, "m_textBoxServer", "db1"); Type(f, "m_textBoxPassword", "pw"); }, f => Click(f, "m_buttonOK"));
            // ConnectionConfig is read only after ShowDialog returns, once the OK click has run.
            config = formDatabaseSelector.ConnectionConfig;
            Console.WriteLine("FormDatabaseSelector: " + result + ", database '" + config.Database + "', server '" + config.Server + "', user '" + config.User + "', password '" + config.Password + "'");

            string licensePath = Path.Combine(Path.GetTempPath(), "license.dat");
            // An existing, empty file gives the file dialog a real path to accept.
            File.WriteAllText(licensePath, "");
            FormLicenseCheckError formLicenseCheckError = new FormLicenseCheckError();
            formLicenseCheckError.InstalationID = "1234-5678";
            result = Run(formLicenseCheckError, f => PickFile(f, "mButtonBrowse", licensePath), f => Click(f, "mButtonOK"));
            Console.WriteLine("FormLicenseCheckError: " + result + ", license file '" + formLicenseCheckError.LicenseFilePath + "'");

            Run(PanelsForm(), null, f => f.Close());
        }

        /// <summary>
        /// A form with the four option panels under a gradient header and a row-numbered grid; the
        /// panels pick an option each once shown.
        /// </summary>
        private static Form PanelsForm()
        {
            Form form = new Form();
            form.ClientSize = new System.Drawing.Size(680, 360);
            form.StartPosition = FormStartPosition.CenterScreen;
            form.Text = "CalraRio panels";

            GradientHeader gradientHeader = new GradientHeader();
            gradientHeader.Text = "GradientHeader";
            gradientHeader.SetBounds(0, 0, 680, 23);

            ArrayList items = new ArrayList();
            items.Add(new PanelOptions.ItemProperties("read", "Read", "Read a card"));
            items.Add(new PanelOptions.ItemProperties("write", "Write", "Write a card"));
            items.Add(new PanelOptions.ItemProperties("clear", "Clear", "Clear a card"));

            PanelOptionsGrid panelOptionsGrid = new PanelOptionsGrid();
            panelOptionsGrid.HeaderText = "PanelOptionsGrid";
            panelOptionsGrid.Items.Add("Read");
            panelOptionsGrid.Items.Add("Write");
            panelOptionsGrid.Items.Add("Clear");
            panelOptionsGrid.OptionSelected += (s, e) => Console.WriteLine("PanelOptionsGrid: option " + e.OptionSelected);

            PanelOptionsList panelOptionsList = new PanelOptionsList();
            panelOptionsList.HeaderText = "PanelOptionsList";
            panelOptionsList.Items = items;
            panelOptionsList.OptionSelected += (s, e) => Console.WriteLine("PanelOptionsList: option " + e.ObjectToReturn);

            PanelOptionsTree panelOptionsTree = new PanelOptionsTree();
            panelOptionsTree.HeaderText = "PanelOptionsTree";
            panelOptionsTree.Items = items;
            panelOptionsTree.OptionSelected += (s, e) => Console.WriteLine("PanelOptionsTree: option " + e.ObjectToReturn);

            PanelOptionsVertical panelOptionsVertical = new PanelOptionsVertical();
            panelOptionsVertical.HeaderText = "PanelOptionsVertical";
            TreeNode treeNodeCard = new TreeNode("Card", new TreeNode[] { new TreeNode("Read"), new TreeNode("Write") });
            panelOptionsVertical.Nodes.Add(treeNodeCard);
            panelOptionsVertical.Nodes.Add(new TreeNode("Options"));
            panelOptionsVertical.OptionSelected += (s, e) => Console.WriteLine("PanelOptionsVertical: option " + e.OptionSelected);

            Control[] panels = new Control[] { panelOptionsGrid, panelOptionsList, panelOptionsTree, panelOptionsVertical };
            // The panels are 160 wide at x = 10, 177, 344 and 511, so the last one ends at 671,
            // inside the 680 client width.
            for (int i = 0; i < panels.Length; i++)
                panels[i].SetBounds(10 + i * 167, 33, 160, 180);

            NordafenDataGridView nordafenDataGridView = new NordafenDataGridView();
            nordafenDataGridView.SetBounds(10, 223, 660, 127);
            // Without the new-row placeholder, RowCount counts only the 12 added rows.
            nordafenDataGridView.AllowUserToAddRows = false;
            nordafenDataGridView.Columns.Add("UID", "UID");
            nordafenDataGridView.Columns.Add("Type", "Type");
            // Because of i % 10, rows 10 and 11 repeat the UIDs ending in C0 and C1.
            for (int i = 0; i < 12; i++)
                nordafenDataGridView.Rows.Add("04 A1 B2 C" + (i % 10), "Classic 1K");

            form.Controls.Add(gradientHeader);
            form.Controls.AddRange(panels);
            form.Controls.Add(nordafenDataGridView);
            // This handler is attached before Run adds its own, so the selections run before the
            // finish timer starts.
            form.Shown += delegate
            {
                panelOptionsGrid.SetOptionSelected(2);
                panelOptionsList.SetOptionSelected("write");
                // The tree matches by reference; the literal is the same interned string as in items.
                panelOptionsTree.SetOptionSelected("clear");
                panelOptionsVertical.SetOptionSelected(2);
                Console.WriteLine("NordafenDataGridView: " + nordafenDataGridView.RowCount + " rows");
            };
            return form;
        }

        /// <summary>
        /// Shows the form modally: fill runs once it is shown, finish after the delay.
        /// </summary>
        private static DialogResult Run(Form form, Action<Form> fill, Action<Form> finish)
        {
            // A Windows Forms timer ticks on the UI thread inside ShowDialog's message loop, so
            // finish can touch controls directly.
            Timer timer = new Timer();
            timer.Interval = mIntDelay;
            timer.Tick += delegate { timer.Stop(); finish(form); };
            // Fill runs before the timer starts, so the delay counts from the end of fill.
            form.Shown += delegate { if (fill != null) fill(form); timer.Start(); };
            DialogResult result = form.ShowDialog();
            // Only the timer is disposed; the form stays usable for reading its results.
            timer.Dispose();
            return result;
        }

        private static Control Find(Control parent, string name)
        {
            // Searches all nested controls and uses the first match; a name that matches nothing
            // throws IndexOutOfRangeException.
            return parent.Controls.Find(name, true)[0];
        }

        private static void Type(Form form, string name, string text)
        {
            Find(form, name).Text = text;
        }

        private static void Click(Form form, string name)
        {
            ((Button)Find(form, name)).PerformClick();
        }

        /// <summary>
        /// Clicks the browse button, then types the path into the file dialog it opens and accepts it.
        /// </summary>
        private static void PickFile(Form form, string name, string path)
        {
            Timer timer = new Timer();
            // With the default 1000 ms, the path is entered at 500 ms, before Run's own timer
            // clicks OK at 1000 ms.
            timer.Interval = mIntDelay / 2;
            timer.Tick += delegate
            {
                timer.Stop();
                // Takes the first open form other than form; only its direct children are checked
                // for an editable DropDown combo box.
                foreach (Form open in Application.OpenForms)
                {
                    if (open == form)
                        continue;
                    foreach (Control control in open.Controls)
                        if (control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
                            control.Text = path;
                    // That form must have an AcceptButton. The break ends the loop right after the
                    // click, because accepting can close the form and change OpenForms.
                    open.AcceptButton.PerformClick();
                    break;
                }
            };
            timer.Start();
            // The click is posted rather than called, so fill returns and Run starts its timer
            // before the click opens the modal dialog; the PickFile timer then ticks inside that
            // dialog's loop.
            form.BeginInvoke(new MethodInvoker(() => Click(form, name)));
        }
    }
}
