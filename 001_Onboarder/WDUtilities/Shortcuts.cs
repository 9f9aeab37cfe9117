using System;
using System.IO;

namespace WDUtilities
{
    public static class Shortcuts
    {
        /// <summary>
        /// Makes a desktop shortcut named name + nameSuffix to a URL or a UNC path, with the icon
        /// of that name from the program's folder.
        /// </summary>
        public static string MakeDesktopShortcut(string shortcutName, string nameSuffix, string targetPath, string iconResourceName, int iconIndex)
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string file = Path.Combine(desktop, shortcutName + nameSuffix + ".url");
            string icon = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, iconResourceName);
            File.WriteAllText(file,
                "[InternetShortcut]\r\n" +
                "URL=" + new Uri(targetPath).AbsoluteUri + "\r\n" +
                "IconFile=" + icon + "\r\n" +
                "IconIndex=" + iconIndex + "\r\n");
            return file;
        }
    }
}
