/*
 * Loads the one action list named on the command line, runs its actions in order and writes each
 * step to a time-stamped log. It returns 2 on wrong usage, 1 when loading or any action failed,
 * and 0 otherwise. Main stores the loaded list in a static field, and WriteToLog reads its log
 * path and size limits from it, so logging can only start after loading succeeds. A failing action
 * is logged and collected but does not stop the others. The collected messages are mailed once at
 * the end when the list enables error mail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Actions;
using Action = Actions.Action;

namespace autosql_batch
{
    /// <summary>
    /// Runs every action of a saved list in the background, as the scheduled task and the
    /// background command of the main window start it: autosql_batch.exe "list file".
    /// </summary>
    public static class Program
    {
        private static ActionList actionList;

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: autosql_batch.exe \"<action list file>\"");
                return 2;
            }

            try
            {
                actionList = ActionList.Load(args[0]);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Could not load " + args[0] + ": " + ex.Message);
                return 1;
            }

            List<string> errors = new List<string>();
            foreach (Action action in actionList.Actions)
            {
                WriteToLog("Start action: " + action.Name);
                try
                {
                    int rows = action.Execute(actionList, WriteToLog);
                    WriteToLog("Finished action: " + action.Name + ", number of rows: " + rows);
                }
                catch (Exception ex)
                {
                    errors.Add("Error in action " + action.Name + ": " + ex.Message);
                    WriteToLog(errors[errors.Count - 1]);
                }
            }

            if (errors.Count > 0 && actionList.LogEmailEnabled)
            {
                try
                {
                    // A failed mail is only logged and does not change the exit code.
                    actionList.SendMail(actionList.LogEmailFrom, actionList.LogEmailTo, "", "AutoSQL: errors in " + Path.GetFileName(args[0]), String.Join("\n", errors));
                }
                catch (Exception ex)
                {
                    WriteToLog("Error sending the error mail: " + ex.Message);
                }
            }

            return errors.Count == 0 ? 0 : 1;
        }

        /// <summary>
        /// Writes a time-stamped line to the console and, when LogPath is set, to that file.
        /// </summary>
        private static void WriteToLog(string text)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text;
            Console.WriteLine(line);
            if (String.IsNullOrEmpty(actionList.LogPath))
                return;

            FileInfo log = new FileInfo(actionList.LogPath);
            // LogMaxSize counts megabytes, and multiplying by a long literal gives a long product,
            // so 5 means 5242880 bytes.
            if (log.Exists && actionList.LogMaxSize > 0 && log.Length >= actionList.LogMaxSize * 1048576L)
                RotateLog(actionList.LogPath, actionList.LogMaxRotate);
            File.AppendAllText(actionList.LogPath, line + Environment.NewLine);
        }

        /// <summary>
        /// Moves log to log.1, log.1 to log.2 and so on, keeping maxRotate older files.
        /// </summary>
        private static void RotateLog(string path, int maxRotate)
        {
            File.Delete(path + "." + maxRotate);
            // Renaming from the highest number down keeps each target free. With maxRotate 3, .3
            // is deleted, .2 becomes .3, .1 becomes .2, and then the log becomes .1.
            for (int i = maxRotate - 1; i >= 1; i--)
            {
                if (File.Exists(path + "." + i))
                    File.Move(path + "." + i, path + "." + (i + 1));
            }
            // With maxRotate 0 no older copy is kept, and the full log is deleted.
            if (maxRotate > 0)
                File.Move(path, path + ".1");
            else
                File.Delete(path);
        }
    }
}
