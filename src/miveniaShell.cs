/*
 * Queries the Windows shell about files: FindExecutable from shell32.dll finds the program
 * associated with a document, and the Shell32 COM objects resolve a path to a folder item so the
 * code can test whether it is a link or read detail columns for a video. GetLinkedApplication and
 * IsSymbolicLink swallow errors. Each logs its first failure at Error or Warn level and later ones
 * only at Debug, using a static flag per method that the whole process shares. GetVideoAttributes
 * logs its errors and then rethrows them.
 */
using System;
using System.Text;

using com.mivenia.framework.common;
using com.mivenia.framework.common.logging;
using System.Runtime.InteropServices;
using System.IO;
using Shell32;

namespace com.mivenia.shell
{
    public class miveniaShell
    {

        #region Fields

        static private readonly ILog Logger = LogManager.GetLogger(typeof(miveniaShell));

        /// <summary>
        /// Set on the first caught failure in IsSymbolicLink so that later failures drop to Debug
        /// level. It is never reset.
        /// </summary>
        static bool _warningIsSymbolicLinkWritten = false;
        static bool _warningGetLinkedApplicationWritten = false;

        #endregion

        [DllImport("shell32.dll")]
        private static extern int FindExecutable(string lpFile, string lpDirectory,
        [Out] StringBuilder lpResult);

        public static string GetLinkedApplication(string fileName)
        {
            try
            {
                // The buffer must exist before the call because FindExecutable writes the
                // executable path into it.
                StringBuilder objResultBuffer = new StringBuilder(1024);
                long lngResult = FindExecutable(fileName,  // Document
                    string.Empty,                 // Directory (leave blank)
                    objResultBuffer);              // ExeFile
                // FindExecutable uses return values of 32 or less as error codes, so those map to
                // an empty string, just as an exception does.
                return lngResult > 32 ? objResultBuffer.ToString() : string.Empty;
            }
            catch (Exception ex)
            {
                if (!_warningGetLinkedApplicationWritten)
                {
                    _warningGetLinkedApplicationWritten = true;
                    Logger.Error("Fehler in GetLinkedApplication: " + ex.Message);
                }
                else
                {
                    Logger.Debug("Fehler in GetLinkedApplication: " + ex.Message);
                }
            }

            return string.Empty;
        }

        public static bool IsApplicationLinked(string fileName)
        {
            // An empty string covers both "no association" and a failed lookup, so false does not
            // tell these cases apart.
            return GetLinkedApplication(fileName) != string.Empty;
        }

        public static bool IsSymbolicLink(string path)
        {
            try
            {
                // The path is split because the shell first resolves the folder and then looks up
                // the item by name inside it.
                string dir = Path.GetDirectoryName(path);
                string file = Path.GetFileName(path);

                Shell32.Shell shell = new ShellClass();
                Shell32.Folder f = shell.NameSpace(dir);
                Shell32.FolderItem fi = f.ParseName(file);

                // A name the folder cannot find gives a null item, which counts as not a link.
                return (fi != null && fi.IsLink);
            }
            catch (Exception ex)
            {
                if (!_warningIsSymbolicLinkWritten)
                {
                    _warningIsSymbolicLinkWritten = true;
                    Logger.Warn("Fehler in IsSymbolicLink: " + ex.Message);
                }
                else
                {
                    Logger.Debug("Fehler in IsSymbolicLink: " + ex.Message);
                }
            }

            return false;
        }

        public static bool GetVideoAttributes(FileInfo info, out string duration, out string framewidth, out string frameheight)
        {
            try
            {
                Shell32.Shell shell = new ShellClass();
                Shell32.Folder dir = shell.NameSpace(info.DirectoryName);
                Shell32.FolderItem item = dir.ParseName(info.Name);

                duration = dir.GetDetailsOf(item, 27);
                framewidth = dir.GetDetailsOf(item, 285);
                frameheight = dir.GetDetailsOf(item, 283);

                // This returns false only when all three values are empty. One non-empty value is
                // enough for true, and the out values are assigned in both cases.
                if (string.IsNullOrEmpty(duration) && string.IsNullOrEmpty(framewidth) && string.IsNullOrEmpty(frameheight))
                {
                    // fast path did not work -> slowly
                    Logger.Info(string.Format("Shell lieferte keine Metadaten für Videos - wende nun langsames Verfahren an."));
                    return false;
                }

                Logger.Info(string.Format("Schnelle Metadatenermittlung für Video erfolgreich"));
                return true;

            }
            catch (Exception ex)
            {
                Logger.Warn(string.Format("Fehler in GetVideoAttributes - wende ab sofort langsames Verfahren an. Fehler: {0}", ex.Message));
                // Failures propagate here, unlike in the other two methods, so callers must handle
                // the exception themselves.
                throw;
            }
        }

    }
}
