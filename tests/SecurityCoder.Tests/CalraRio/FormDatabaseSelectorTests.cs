/*
 * Checks that FormDatabaseSelector copies a connection config into four text boxes and reports
 * edits back through ConnectionConfig, both when the config is given to the constructor and when
 * it is set before Show. Boxes are found by control name with a recursive Controls.Find, so
 * renaming a box in the form breaks these tests. Fields flattens a config into the order database,
 * server, user, password, and both tests compare against that order.
 */
using CalraRio.Forms;
using Xunit;

namespace SecurityCoder.Tests.CalraRioTests
{
    public class FormDatabaseSelectorTests
    {
        /// <summary>
        /// Builds a fresh config on each call, so the form never holds the same instance the
        /// expected values come from.
        /// </summary>
        private static FormDatabaseSelector.DatabaseSelectorSqlServerConnectionConfig Config()
        {
            FormDatabaseSelector.DatabaseSelectorSqlServerConnectionConfig tConfig = new FormDatabaseSelector.DatabaseSelectorSqlServerConnectionConfig();
            tConfig.Database = "db";
            tConfig.Server = "srv";
            tConfig.User = "usr";
            tConfig.Password = "pwd";
            return tConfig;
        }

        private static string[] Fields(FormDatabaseSelector.DatabaseSelectorSqlServerConnectionConfig tConfig)
        {
            return new string[] { tConfig.Database, tConfig.Server, tConfig.User, tConfig.Password };
        }

        // Each box edits its own field; the rest, the unshown password included, come back as given.
        [Theory]
        [InlineData("m_textBoxDatabase", "x", "srv", "usr", "pwd")]
        [InlineData("m_textBoxServer", "db", "x", "usr", "pwd")]
        [InlineData("m_textBoxLogin", "db", "srv", "x", "pwd")]
        [InlineData("m_textBoxPassword", "db", "srv", "usr", "x")]
        public void EditedBoxChangesItsField(string tStrBox, string tStrDatabase, string tStrServer, string tStrUser, string tStrPassword)
        {
            using (FormDatabaseSelector tForm = new FormDatabaseSelector(Config()))
            {
                // ConnectionConfig is read right after Text is set and without Show, so the form
                // must update the config on each text change, not on load or close.
                tForm.Controls.Find(tStrBox, true)[0].Text = "x";
                Assert.Equal(new string[] { tStrDatabase, tStrServer, tStrUser, tStrPassword }, Fields(tForm.ConnectionConfig));
            }
        }

        [Fact]
        public void LoadShowsConfigInBoxesAndKeepsIt()
        {
            using (FormDatabaseSelector tForm = new FormDatabaseSelector())
            {
                // The config is set after construction and before Show, so it is loading that has
                // to fill the boxes.
                tForm.ConnectionConfig = Config();
                tForm.Show();
                string[] tBoxes = new string[] { "m_textBoxDatabase", "m_textBoxServer", "m_textBoxLogin", "m_textBoxPassword" };
                Assert.Equal(Fields(Config()), System.Array.ConvertAll(tBoxes, b => tForm.Controls.Find(b, true)[0].Text));
                Assert.Equal(Fields(Config()), Fields(tForm.ConnectionConfig));
            }
        }
    }
}
