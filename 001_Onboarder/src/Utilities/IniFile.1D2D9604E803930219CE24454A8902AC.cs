/*
 * Reads an INI file through the Win32 GetPrivateProfileString call, returning section names, the
 * keys of one section, or a single value. Each reader hands the API a space-filled string as its
 * buffer and splits the result on null characters. Every call reads the file named by the static
 * IniFilePath at that moment.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Onboarder.Utilities
{
    class IniFile
    {
        [DllImport("KERNEL32.DLL", CharSet = CharSet.Unicode, EntryPoint = "GetPrivateProfileStringW", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetPrivateProfileString(string lpAppName,string lpKeyName,string lpDefault,string lpReturnString,int nSize,string lpFilename);
        
        [DllImport("KERNEL32.DLL", CharSet = CharSet.Unicode, EntryPoint = "WritePrivateProfileStringW", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFilename);
        
        public static string IniFilePath { get; set; }

        public static List<string> GetSections()
        {
            //enough buffer for 64KB   
            string lpSectionNames = new string(' ', 65536);           
            // A null section asks for all section names, each ended by a null, plus one more null
            // at the end. E.g. a, null, b, null, null and then spaces splits into a, b, an empty
            // piece and the padding, and the last two pieces are removed.
            GetPrivateProfileString(null, null, null, lpSectionNames, 65536, IniFilePath);
            List<string> stringList = new List<string>(lpSectionNames.Split('\0'));
            stringList.RemoveRange(stringList.Count - 2, 2);
            return stringList;
        }

        public static List<string> GetKeys(string section)
        {
            //enough buffer for 32KB        
            string lpReturnedString = new string(' ', 32768);        
            // A null key lists the section's keys in the same null-separated form as GetSections.
            GetPrivateProfileString(section, null, null, lpReturnedString, 32768, IniFilePath);
            List<string> stringList = new List<string>(lpReturnedString.Split('\0'));
            stringList.RemoveRange(stringList.Count - 2, 2);
            return stringList;
        }

        public static string GetValue(string section, string key)
        {
            //enough buffer for 1 KB            
            string lpReturnedString = new string(' ', 1024);        
            GetPrivateProfileString(section, key, "", lpReturnedString, 1024, IniFilePath);
            // The text before the first null is the value, and a missing key gives the empty
            // default. Values longer than 1023 characters come back cut to fit the buffer.
            return lpReturnedString.Split('\0')[0];        
        }        
    }
}
