/*
 * Builds the command line that runs the batch executable on a saved action-list file, copies it to
 * the clipboard and shows what was copied.
 */
using System;
using System.Windows.Forms;

namespace AutoSQL
{
    class Utils
    {
        public static void CopyCmd(string currentFile)
        {
            string command = GetBackgroundCommand(currentFile);
            // An empty result means the file was unsaved; the error was already shown, so nothing
            // is copied.
            if (command == "")
                return;

            Clipboard.SetText(command);
            MessageBox.Show("Copied command line command to clipboard: " + command, "Copied command line");
        }

        private static string GetBackgroundCommand(string currentFile)
        {
            if (currentFile == "")
            {
                MessageBox.Show("Please save current actionlist as file first.", "Error");
                return "";
            }

            string appPath = Application.StartupPath + "\\autosql_batch.exe";
            // Same quoted form as the scheduled task's path and argument, e.g.
            // "C:\app\autosql_batch.exe" "C:\jobs\daily.xml".
            return String.Format("\"{0}\" \"{1}\"", appPath, currentFile);
        }
    }
}
