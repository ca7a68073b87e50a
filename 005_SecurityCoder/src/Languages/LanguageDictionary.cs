/*
 * Translates UI keys through a file-based resource manager for the chosen culture, and lists the
 * cultures whose resource files sit in the Languages folder beside the executing assembly. Path
 * must be set before Translate can find anything; until then Translate returns each key unchanged.
 * Language picks the culture that Translate passes to the resource manager.
 */
using System;
using System.Linq;
using System.Text;
using System.Resources;
using System.Globalization;
using System.Collections;
using System.IO;
using System.Data;
using System.Reflection;

namespace SecurityCoder.Languages
{
    public static class LanguageDictionary
    {
        #region Fields

        private static string mStrLanguage = "";
        private static string mStrResourcePath = "";

        private static CultureInfo mCultureInfo;
        private static ResourceManager mResourceManager;

        #endregion

        #region == Properties ==

        /// <summary>
        /// Gets and sets the local language.
        /// </summary>
        /// <value>The ISO language</value>
        public static string Language
        {
            get { return mStrLanguage; }

            set
            {
                if (mStrLanguage != value)
                {
                    // GetCultureInfo throws for an unknown name before mStrLanguage is assigned,
                    // so a bad value leaves the previous language in place.
                    mCultureInfo = CultureInfo.GetCultureInfo(value);
                    mStrLanguage = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets paths resources directory.
        /// </summary>
        /// <value>The ISO paths resources</value>
        public static string Path
        {
            get { return mStrResourcePath; }

            set
            {
                mStrResourcePath = value;
                // Looks for files named "SecurityCoder.Languages.Strings.<culture>.resources" in
                // this directory; the CultureInfoSupportedGet scan expects the same base name.
                mResourceManager = ResourceManager.CreateFileBasedResourceManager("SecurityCoder.Languages.Strings", mStrResourcePath, null);
            }
        }

        #endregion

        #region == Methods ==

        /// <summary>
        /// Translate the tag into his equivalent string in language.
        /// </summary>
        /// <param name="strName">Tag</param>
        /// <returns>Translated string</returns>
        public static string Translate(string strName)
        {
            string strReturn = strName;

            try
            {
                // The key itself is returned when no translation exists (null), and the catch
                // covers a Path that was never set or unreadable resources.
                strReturn = mResourceManager.GetString(strName, mCultureInfo) ?? strName;
            }
            catch
            {
                strReturn = strName;
            }

            return strReturn;
        }

        /// <summary>
        /// Cultuire Info Supported
        /// </summary>
        /// <returns>Installed languages</returns>
        public static ArrayList CultureInfoSupportedGet()
        {
            FileInfo tmpAssemblyInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
            // Scans the Languages folder next to the executing assembly, which does not depend on
            // the Path property.
            DirectoryInfo tmpDirectoryInfo = new DirectoryInfo(tmpAssemblyInfo.DirectoryName + @"\Languages");
            ArrayList tmpCultureInfoSupported = new ArrayList();

            tmpCultureInfoSupported.Clear();

            if (tmpDirectoryInfo.Exists)
            {
                FileInfo[] tmpFileInfo = tmpDirectoryInfo.GetFiles("*.resources");

                foreach (FileInfo tmpResourceFile in tmpFileInfo)
                {
                    try
                    {
                        if (tmpResourceFile.Extension == ".resources" 
                            && tmpResourceFile.Name.StartsWith("SecurityCoder.Languages.Strings"))
                        {

                            string[] name = tmpResourceFile.Name.Split(new char[] { '.' });
                            if (name.Length >= 3)
                            {
                                // The culture is the second-to-last dot-separated part. Example:
                                // "SecurityCoder.Languages.Strings.de-DE.resources" yields
                                // "de-DE". A name that is not a valid culture throws and is
                                // skipped by the empty catch.
                                CultureInfo ci = CultureInfo.GetCultureInfo(name[name.Length - 2]);

                                if (ci != null)
                                {
                                    tmpCultureInfoSupported.Add(name[name.Length - 2]);
                                }
                            }
                        }
                    }
                    catch { }
                }
            }

            // en-US is always included, so callers always get at least one entry.
            if (!tmpCultureInfoSupported.Contains("en-US")) 
                tmpCultureInfoSupported.Add("en-US"); 

            return tmpCultureInfoSupported;
        }

        #endregion

    }
}
