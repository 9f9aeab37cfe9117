using System;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Data;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Collections.Generic;

namespace LormeVia
{
    /// <summary>
    /// LocaleMgr manages the loading and switching of XML based locale. We
    /// are using a singleton.
    /// </summary>
    public class LocaleMgr
    {
        /// <summary>
        /// Flags for FormatMessage: the system allocates the buffer, which must be released with
        /// LocalFree.
        /// </summary>
        private const uint FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        private const uint FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
        private const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;

        private static string _localeFolder = string.Empty;
        private static string _localeFile = string.Empty;
        /// <summary>
        /// Cached full path, built once from folder and file; later changes to either are ignored
        /// once this is set.
        /// </summary>
        private static string _localFile;
        /// <summary>
        /// The locale name that stands for the current culture, as given to CreateInstance.
        /// </summary>
        private static string _currentCultureAlias;

        [DllImport("Kernel32.dll", EntryPoint = "FormatMessageW", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern uint FormatMessage(uint dwFlags, IntPtr lpSource,
            uint dwMessageId, uint dwLanguageId, out IntPtr lpBuffer, uint nSize, IntPtr pArguments);
        [DllImport("kernel32.dll")]
        private static extern IntPtr LocalFree(IntPtr hMem);

        /// <summary>
        /// Folder where the locale files exists = (App Path) + "/Locale"
        /// </summary>
        public static string LocaleFolder
        {
            get { return _localeFolder; }
            set { _localeFolder = value; }
        }

        /// <summary>
        /// The locale file that we need (local.tmx)
        /// </summary>
        public static string LocaleFile
        {
            get { return _localeFile; }
            set { _localeFile = value; }
        }

        /// <summary>
        /// Local Full Pathname to the Locale File
        /// </summary>
        public static string LocaleFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_localFile))
                {
                    // Combine throws if LocaleFile is still null, for example when the Locale app
                    // setting is absent.
                    _localFile = Path.Combine(LocaleFolder, LocaleFile);
                }
                return _localFile;
            }

            set { _localFile = value; }
        }

        #region Singleton
        /// <summary>
        /// Lazily created and never replaced; creation is not guarded by a lock, so the first
        /// access should come from one thread.
        /// </summary>
        private static LocaleMgr _instance = null;
        /// <summary>
        /// Local the current instance of the Localization Manager, if it's
        /// not found then it will create it.
        /// </summary>
        public static LocaleMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    // If creation throws partway, the catch leaves a partly set up instance in
                    // place rather than null.
                    CreateLocalInstance();
                }
                return _instance;
            }
        }
        #endregion

        #region Properties
        #region Locale Dictionary

        private string _cultureName = string.Empty;

        /// <summary>
        /// Local Type of Culture or Default on Empty
        /// </summary>
        public string CultureName
        {
            get { return _cultureName; }
        }

        /// <summary>
        /// The current culture folder that's used based on the culture 
        /// selected.
        /// </summary>
        public string CultureFolder
        {
            get
            {
                // Turns the culture name into a folder name, for example "zh-CN" becomes
                // "zh_CN.lproj".
                return string.Format("{0}.lproj",
                    Instance._cultureName.Replace('-', '_'));
            }
        }
        #endregion

        private string _threeLetterCode = string.Empty;
        public string ThreeLetterCode
        {
            get { return _threeLetterCode; }
            private set { _threeLetterCode = value; }
        }

        public string LocaleDir { get; set; }

        public bool UseEnglishIfKeyNotFound { get; set; }

        public XmlDataProvider Provider { get; private set; }
        #endregion

        #region Methods From LocaleMgr

        /// <summary>
        /// This is used in cases where products desire additional locale 
        /// files to be added at runtime.  If a locale file isn't found in 
        /// the current instance it will create the instance.
        /// </summary>
        /// <param name="LocaleFilePath">Path to locale file else default</param>
        public static void AddAdditionLocaleFile(string LocaleFilePath)
        {
            // Before the manager exists the given file becomes the main file rather than an extra
            // one.
            if (_instance == null)
            {
                LocaleFolder = Path.GetDirectoryName(LocaleFilePath);
                LocaleFile = Path.GetFileName(LocaleFilePath);
                // Does nothing if LocaleFilePath was already cached, since the cached path is used
                // instead.
                CreateLocalInstance();
                return;
            }
            try
            {
                if (LocaleFilePath != null)
                {
                    XmlDocument d = new XmlDocument();
                    d.XmlResolver = null;
                    d.Load(LocaleFilePath);
                    // Each top-level child is appended under the existing root, so an extra tmx
                    // adds a second body next to the first.
                    foreach (XmlNode node in d.DocumentElement.ChildNodes)
                    {
                        // Nodes must be imported into the target document before they can be
                        // appended to it.
                        XmlNode importNode = _instance.Provider.Document.ImportNode(node, true);
                        _instance.Provider.Document.DocumentElement.AppendChild(importNode);
                    }
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }

        /// <summary>
        /// Create an instance of the LocaleMgr object.
        /// </summary>
        /// <param name="tmxXml">xml that represents a tmx</param>
        public static void CreateInstance(string tmxXml)
        {
            // Ignored if the manager already exists; it is never rebuilt.
            CreateLocalInstance(tmxXml);
        }

        /// <summary>
        /// Create an instance of the LocaleMgr object whose lookups under the given name (or an
        /// empty one) use the current culture.
        /// </summary>
        /// <param name="tmxXml">xml that represents a tmx</param>
        /// <param name="name">name that callers pass to LookupString for the current culture</param>
        public static void CreateInstance(string tmxXml, string name)
        {
            _currentCultureAlias = name;
            CreateLocalInstance(tmxXml);
        }

        /// <summary>
        /// Returns the Pathname to the executable including filename
        /// </summary>
        /// <returns>File name and path else empty string</returns>
        public static string GetExecutablePathName()
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            return assembly.CodeBase;
        }

        /// <summary>
        /// Gets the Directory the executable exists in.
        /// </summary>
        /// <returns></returns>
        public static string GetExecutableDirectory()
        {
            return Path.GetDirectoryName(GetExecutablePathName());
        }

        /// <summary>
        /// Set the current culture by name
        /// </summary>
        /// <param name="name">name of the culture</param>
        public void SetCulture(string name)
        {
            // Compares against the mapped name, so asking for "de-AT" while "de-DE" is set still
            // calls SetLocaleInfo.
            if (name == _cultureName)
            {
                return;
            }
            SetLocaleInfo(name);
        }

        /// <summary>
        /// The locale files use key indicators for cultures that are named a bit
        /// differnt.  The following function will translate those unique
        /// names to supported names.
        /// </summary>
        /// <param name="name">Original Culture Name</param>
        /// <returns>Best Match to a supported Culture Name</returns>
        public static string GetCultureName(string name)
        {
            string cultureName = name;
            try
            {
                // Names shorter than three characters throw here and are returned unchanged
                // through the catch.
                switch (cultureName.Substring(0, 3).ToLower())
                {
                    case "de-":
                        cultureName = "de-DE";
                        break;
                    case "es-":
                        cultureName = "es-ES";
                        break;
                    case "fr-":
                        cultureName = "fr-FR";
                        break;
                    case "it-":
                        cultureName = "it-IT";
                        break;
                    case "nb-":
                    case "nn-":
                        cultureName = "nb-NO";
                        break;
                    case "nl-":
                        cultureName = "nl-NL";
                        break;
                    case "pt-":
                        cultureName = "pt-BR";
                        break;
                    case "sv-":
                        cultureName = "sv-SE";
                        break;
                    case "zh-":
                        // Traditional Chinese regions map to zh-TW; every other zh- name maps to
                        // zh-CN.
                        if (cultureName.StartsWith("zh-TW", StringComparison.CurrentCultureIgnoreCase)
                            || cultureName.StartsWith("zh-HK", StringComparison.CurrentCultureIgnoreCase)
                            || cultureName.StartsWith("zh-MO", StringComparison.CurrentCultureIgnoreCase))
                        {
                            cultureName = "zh-TW";
                        }
                        else
                        {
                            cultureName = "zh-CN";
                        }
                        break;
                    // These languages keep their full incoming name, such as "ru-RU", unchanged.
                    case "cs-":
                        break;
                    case "hu-":
                        break;
                    case "ja-":
                        break;
                    case "ko-":
                        break;
                    case "pl-":
                        break;
                    case "ru-":
                        break;
                    case "tr-":
                        break;
                    default:
                        // Any language not listed, including English, is treated as en-US.
                        cultureName = "en-US";
                        break;
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            return cultureName;
        }

        /// <summary>
        /// They're out to force 3 letter keys in locale so we depict 3 letter
        /// keys from our language names and culture names.
        /// </summary>
        /// <param name="name">letter name</param>
        /// <returns>three letter name</returns>
        public static string ConvertThreeLetterWindowsLanguageName(string name)
        {
            // Unknown names that match no two-letter prefix below stay as "ENG".
            string result = "ENG";
            try
            {
                switch (name)
                {
                    // CSY is the only code that gets rewritten; every code listed after this one
                    // passes through unchanged.
                    case "CSY": // cs-CZ
                        return "CZE";
                    case "CES": // cz-CS
                    case "CZE": // cs-CZ
                    case "CHS": // zh-CN
                    case "CHT": // zh-TW
                    case "DEU": // de-DE
                    case "DUT": // nl-NL
                    case "NLD": // nl-NL
                    case "ELL": // Greek
                    case "GRE": // Greek
                    case "ENG": // en-US
                    case "ESN": // es-ES
                    case "FRA": // fr-FR
                    case "HUN": // hu-HU
                    case "ITA": // it-IT
                    case "JPN": // ja-JP
                    case "KOR": // ko-KR
                    case "NOR": // no-NO
                    case "PLK": // pl-PL
                    case "POL": // pl-PL
                    case "POR": // pt-PT
                    case "PBR": // pt-BR
                    case "RUS": // ru-RU
                    case "SWE": // sv-SE
                    case "TUR": // tr-TR
                    case "TRK": // tr-TR
                        result = name;
                        break;
                    default:
                        // Takes the first two letters, for example "DEA" gives "de" and so "DEU";
                        // a name shorter than two characters throws and leaves "ENG".
                        string twoLetterVersion = name.Substring(0, 2).ToLower();
                        switch (twoLetterVersion)
                        {
                            case "de":
                                result = "DEU";
                                break;
                            case "es":
                                result = "ESN";
                                break;
                            case "fr":
                                result = "FRA";
                                break;
                            case "it":
                                result = "ITA";
                                break;
                            case "nl":
                                result = "NLD";
                                break;
                            case "no":
                                result = "NOR";
                                break;
                            case "pt":
                                result = "PTB";
                                break;
                            case "sv":
                                result = "SVE";
                                break;
                            case "zh":
                                result = "CHT";
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            return result;
        }

        /// <summary>
        /// Returns a locale string based on it's tuid
        /// </summary>
        /// <param name="tuid">xml id to search</param>
        /// <returns>locale string else tuid</returns>
        public string LookupString(string tuid)
        {
            return LookupString(tuid, this._cultureName);
        }

        /// <summary>
        /// Returns a locale string based on it's tuid and the explicit 
        /// culture name of where we want the string to come from. If the
        /// string contains embedded macros, they will be resolved before
        /// the string is returned.
        /// </summary>
        /// <param name="tuid">XML Document to find string in</param>
        /// <param name="locale">Locale to find search for; empty or the name given to CreateInstance means the current culture</param>
        /// <returns>locale string else tuid</returns>
        public string LookupString(string tuid, string locale)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(locale) || string.Equals(locale, _currentCultureAlias, StringComparison.OrdinalIgnoreCase))
            {
                locale = this._cultureName;
            }
            try
            {
                XPathNavigator nav = this.Provider.Document.CreateNavigator();
                // The lang value is upper-cased, so tuv entries must use upper-case codes such as
                // "DE-DE".
                string xpath = string.Format("/tmx/body/tu[@tuid={0}]/tuv[@xml:lang={1}]/seg",
                    XPathLiteral(tuid), XPathLiteral(locale.ToUpper()));
                XPathExpression tuvExp = nav.Compile(xpath);
                XmlNamespaceManager nsm = new XmlNamespaceManager(nav.NameTable);
                // The xml prefix must be bound explicitly before xml:lang can be used in a
                // compiled expression.
                nsm.AddNamespace("xml", "http://www.w3.org/XML/1998/namespace");
                tuvExp.SetContext(nsm);
                XPathNavigator node = nav.SelectSingleNode(tuvExp);
                if (node != null)
                {
                    result = node.Value;
                }
                // A found but empty seg also counts as missing and falls through to the English
                // entry.
                if (UseEnglishIfKeyNotFound && string.IsNullOrEmpty(result))
                {
                    xpath = string.Format("/tmx/body/tu[@tuid={0}]/tuv[@xml:lang='EN-US']/seg",
                        XPathLiteral(tuid));
                    tuvExp = nav.Compile(xpath);
                    tuvExp.SetContext(nsm);
                    node = nav.SelectSingleNode(tuvExp);
                    if (node != null)
                    {
                        result = node.Value;
                    }
                }
                if (!string.IsNullOrEmpty(result))
                {
                    // Only found text is adjusted; a returned key is passed through as it is.
                    return AdjustString(result);
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            // Also reached when no document is loaded, since the navigator call throws.
            return tuid;
        }

        /// <summary>
        /// Get an array of cultures that the manager knows about.
        /// </summary>
        /// <returns>CultureInfo[]</returns>
        public CultureInfo[] GetCultures()
        {
            List<CultureInfo> cultures = new List<CultureInfo>();
            try
            {
                // Only the first tu is scanned, so each language must appear in that first entry
                // to be listed.
                XmlNode node = Provider.Document.SelectSingleNode("/tmx/body/tu");
                if (node != null)
                {
                    List<string> locales = new List<string>();
                    XmlNodeList nl = node.SelectNodes("tuv");
                    foreach (XmlNode subNode in nl)
                    {
                        // A tuv without xml:lang throws here and stops the listing, keeping the
                        // cultures gathered so far (none, since adding comes later).
                        string v = subNode.Attributes["xml:lang"].Value;
                        locales.Add(v.Replace('_', '-'));
                    }
                    locales.Sort(StringComparer.OrdinalIgnoreCase);
                    foreach (string c in locales)
                    {
                        try
                        {
                            // Codes that .NET cannot resolve are skipped one at a time.
                            CultureInfo ci = new CultureInfo(c);
                            cultures.Add(ci);
                        }
                        catch (Exception ex) { Console.WriteLine(ex.ToString()); }
                    }
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            return cultures.ToArray();
        }

        /// <summary>
        /// Get the error message of a given error id for translations
        /// </summary>
        /// <param name="errorCode">error code to look for</param>
        /// <returns>error message or string.empty</returns>
        public static string GetErrorMessage(int errorCode)
        {
            try
            {
                // Get the error message from the error code
                Exception e = System.Runtime.InteropServices.Marshal.GetExceptionForHR(errorCode);

                return e.Message;
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            return string.Empty;
        }

        /// <summary>
        /// Gets the thrown error message if using an API that doesn't
        /// return back a message.
        /// </summary>
        /// <param name="errorCode">code that was thrown</param>
        /// <param name="locale"></param>
        /// <returns>error description</returns>
        public static string GetErrorMessage(int errorCode, string locale)
        {
            string desc = "";
            try
            {
                IntPtr msgBuffer = IntPtr.Zero;

                // An unknown locale throws and the result is an empty string.
                CultureInfo info = new CultureInfo(locale);
                // try getting a system error
                uint res = FormatMessage(
                    FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_IGNORE_INSERTS,
                    IntPtr.Zero,
                    (uint)errorCode,
                    (uint)info.LCID, out msgBuffer, 0, IntPtr.Zero);
                // Zero means the system has no message for this code in that language.
                if (0 == res)
                {   // not a system error
                    return GetErrorMessage(errorCode);
                }

                desc = Marshal.PtrToStringUni(msgBuffer);
                // The buffer is allocated by FormatMessage and must be freed here; an exception
                // between the call and this line leaks it.
                LocalFree(msgBuffer);
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            // System messages end in a line break, which is trimmed.
            return desc.TrimEnd();
        }

        public FontFamily Font
        {
            get
            {
                FontFamily ff;
                try
                {
                    // Matches on the folder name, so only these four mapped cultures get a special
                    // font.
                    switch (Instance.CultureFolder)
                    {
                        case "zh_CN.lproj":
                            ff = new FontFamily("SimSun");
                            break;
                        case "zh_TW.lproj":
                            ff = new FontFamily("MingLiU");
                            break;
                        case "ja_JP.lproj":
                            ff = new FontFamily("MS UI Gothic");
                            break;
                        case "ko_KR.lproj":
                            ff = new FontFamily("Gulim");
                            break;
                        default:
                            return new FontFamily("Arial");
                    }
                    return ff;
                }
                catch (Exception ex) { Console.WriteLine(ex.ToString()); }
                return new FontFamily("Arial");
            }
        }
        #endregion

        #region Local Private Methods
        /// <summary>
        /// Singleton constructor creates local instance if needed.
        /// </summary>
        private static void CreateLocalInstance(string tmxFileXmlContent = null)
        {
            if(_instance != null)
            {
                return; // do not reinstance!
            }
            try
            {
                _instance = new LocaleMgr();
                _instance.Provider = new XmlDataProvider();
                _instance.Provider.Document = new XmlDocument();
                // A null resolver keeps the loader from fetching external DTDs or entities.
                _instance.Provider.Document.XmlResolver = null;
                // Paths must be set before LocaleFilePath is read below.
                _instance.GetPaths();
                if (tmxFileXmlContent != null)
                {
                    _instance.Provider.Document.LoadXml(tmxFileXmlContent);
                }
                else
                {
                    // A missing file leaves an empty document, so every lookup returns its key.
                    if (File.Exists(LocaleFilePath))
                    {
                        _instance.Provider.Document.Load(LocaleFilePath);
                    }
                }
                // Runs after loading and also sets the thread cultures to the system UI culture.
                _instance.SetLocaleInfo(CultureInfo.CurrentUICulture.Name);
                // Set last, so if anything above throws the fallback to English stays off.
                _instance.UseEnglishIfKeyNotFound = true;
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }

        private void GetPaths()
        {
            try
            {
                if (LocaleFolder.Length == 0)
                {
                    string s = LocaleMgr.GetExecutableDirectory();
                    if (s.StartsWith("file:\\")) // need to remove this tag
                    {
                        s = s.Substring(6);
                    }
                    LocaleFolder = Path.Combine(s, "Locale");
                }
                if (LocaleFile.Length == 0)
                {
                    // Null when the Locale setting is absent; LocaleFilePath then cannot be built.
                    LocaleFile = ConfigurationManager.AppSettings["Locale"];
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }

        /// <summary>
        /// Set locale file information based on culture and change the 
        /// current thread user culture
        /// </summary>
        /// <param name="name"></param>
        private void SetLocaleInfo(string name)
        {
            if (name == _cultureName)
            {
                return; // don't bother.
            }
            try
            {
                // A neutral name such as "de" becomes a specific culture for formatting, while the
                // UI culture keeps it as given.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(name);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
                // Stored in mapped form, for example "de-AT" is kept as "de-DE".
                _cultureName = GetCultureName(name);
                LocaleDir = Path.Combine(_localeFolder, this.CultureFolder);
                ThreeLetterCode = ConvertThreeLetterWindowsLanguageName(
                    CultureInfo.CurrentUICulture.ThreeLetterWindowsLanguageName);
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }

        private static string XPathLiteral(string value)
        {
            if (value == null)
                return "''";
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            // A value holding both quote types is split with concat, so a'b"c becomes
            // concat('a',"'",'b"c').
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        private static string AdjustString(string stringToAdjust)
        {
            string result = stringToAdjust;
            try
            {
                // Both the two-character sequences \n and /n written in the file become real line
                // breaks.
                if (stringToAdjust.Contains("\\n"))
                    result = stringToAdjust.Replace("\\n", System.Environment.NewLine);
                if (stringToAdjust.Contains("/n"))
                    result = result.Replace("/n", System.Environment.NewLine);
                // Positional placeholders %1$@ to %5$@ become {0} to {4} for string.Format; higher
                // numbers stay as they are.
                result = result.Replace("%1$@", "{0}");
                result = result.Replace("%2$@", "{1}");
                result = result.Replace("%3$@", "{2}");
                result = result.Replace("%4$@", "{3}");
                result = result.Replace("%5$@", "{4}");
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            return result.TrimEnd();
        }
        #endregion
    }
}
