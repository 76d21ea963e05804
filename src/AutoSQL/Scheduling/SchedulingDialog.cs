/*
 * Lets the user list, add, edit and delete Windows Task Scheduler tasks that run the batch
 * executable against the current action-list file, all kept in an \AutoSQL task folder. The
 * constructor builds the quoted executable path and argument, creates the folder when it is
 * missing, and fills the list. Add and Edit use the library's trigger and task dialogs and ask for
 * a password when the principal needs one. They then register the definition in the folder with
 * CreateOrUpdate, routing errors through HandleException. Delete and Edit act on the selected row,
 * which GetSelectedTaskName turns into a full task path.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Authentication;
using System.Windows.Forms;
using Microsoft.Win32.TaskScheduler;

namespace AutoSQL.Scheduling
{
    public partial class SchedulingDialog : Form
    {
        /// <summary>
        /// Path of the action-list file; it feeds the task name, the exec argument and the
        /// background command.
        /// </summary>
        private string currentFile;
        private string BatchExecutor;
        private string BatchArgument;
        private const string AutoSQLFolderName = @"\AutoSQL";
        private TaskFolder AutoSQLFolder;

        public SchedulingDialog(string currentFile)
        {
            InitializeComponent();
            this.currentFile = currentFile;
            // Both strings are quoted so that paths with spaces survive. RefreshScheduleTable
            // compares them verbatim with each stored action's Path and Arguments, so changing the
            // quoting here hides existing tasks.
            BatchExecutor = "\"" + Application.StartupPath + "\\autosql_batch.exe" + "\"";
            BatchArgument = "\"" + currentFile + "\"";
            // When the lookup returns null, the folder is created under the root, so registration
            // and listing always have a folder to use.
            AutoSQLFolder = TaskService.Instance.GetFolder(AutoSQLFolderName);

            if (AutoSQLFolder == null)
            {
                AutoSQLFolder = TaskService.Instance.RootFolder.CreateFolder(AutoSQLFolderName, null, true);
            }

            RefreshScheduleTable();
        }

        private void buttonAddNew_Click(object sender, System.EventArgs e)
        {
            // The name is the file name after the last backslash plus a yyyyMMddHHmmss stamp, e.g.
            // daily.xml_ followed by 14 digits. Two adds in the same second get the same name, and
            // CreateOrUpdate then replaces the first.
            string name = currentFile.Substring(currentFile.LastIndexOf(@"\") + 1)
                + "_" + String.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
            // The trigger is chosen first; cancelling returns before any task definition exists.
            var triggerDialog = new TriggerEditDialog(null, false, AvailableTriggers.AllTriggers);
            if (triggerDialog.ShowDialog() == DialogResult.Cancel)
                return;
            Trigger trigger = triggerDialog.Trigger;

            TaskDefinition newTask = TaskService.Instance.NewTask();
            newTask.RegistrationInfo.Description = "Run AutoSQL task for file " + currentFile;
            // Password logon means the account password is stored with the task at registration.
            newTask.Principal.LogonType = TaskLogonType.Password;
            newTask.Triggers.Add(trigger);
            newTask.Actions.Add(new ExecAction(BatchExecutor, BatchArgument, null));
            // The Triggers and Actions tabs are hidden, so the user cannot change the chosen
            // trigger or the exec action the list filter matches on.
            TaskEditDialog dlg = new TaskEditDialog(TaskService.Instance, newTask, true, false, name, AutoSQLFolderName)
            {
                AvailableTabs = AvailableTaskTabs.All & ~(AvailableTaskTabs.Triggers | AvailableTaskTabs.Actions)
            };
            try
            {
                if (dlg.ShowDialog(this) == DialogResult.Cancel)
                    return;
                string acct = newTask.Principal.Account;
                string pwd = null;
                // A cancelled or null password prompt throws AuthenticationException, which
                // HandleException reports; nothing is registered in that case.
                if (newTask.Principal.RequiresPassword())
                {
                    var creddlg = new CredentialsDialog("Task name", "Please provide a password", acct) { ValidatePassword = true };
                    if (creddlg.ShowDialog() != DialogResult.OK || creddlg.Password == null)
                        throw new AuthenticationException("Password must be provided.");
                    pwd = creddlg.Password;
                }
                AutoSQLFolder.RegisterTaskDefinition(name, newTask,
                    TaskCreation.CreateOrUpdate, acct, pwd, newTask.Principal.LogonType, null);
                RefreshScheduleTable();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void RefreshScheduleTable()
        {
            listViewSchedules.Items.Clear();
            // A task with more than one matching exec action is listed once for each such action.
            foreach (var task in AutoSQLFolder.Tasks)
            {
                // only list tasks related to current file
                foreach (var action in task.Definition.Actions)
                {
                    if (action.ActionType != TaskActionType.Execute)
                        continue;

                    var exec = (ExecAction)action;
                    if (exec.Path != BatchExecutor
                        || exec.Arguments != BatchArgument)
                        continue;

                    // The numeric LastTaskResult is turned into a readable Win32 message for the
                    // Last Result column.
                    var win32Error = new Win32Exception(task.LastTaskResult);
                    
                    listViewSchedules.Items.Add(task.Name)
                        .SubItems.AddRange(new string[]{
                        task.State.ToString(),
                        task.Definition.Triggers.Count > 0 ? task.Definition.Triggers[0].ToString() : "",
                        win32Error.Message,
                        task.LastRunTime.ToString(),
                        task.NextRunTime.ToString()
                        });
                }
            }
        }

        /// <summary>
        /// The path from GetSelectedTaskName is passed to the root folder. RefreshButtons then runs
        /// on the cleared list, so Edit and Delete end up disabled.
        /// </summary>
        private void buttonDelete_Click(object sender, System.EventArgs e)
        {
            if (GetSelectedTask() == null)
                return;

            try
            {
                TaskService.Instance.RootFolder.DeleteTask(GetSelectedTaskName(), true);
                RefreshScheduleTable();
                RefreshButtons();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error deleting task");
            }
        }

        private void buttonEdit_Click(object sender, System.EventArgs e)
        {
            var task = GetSelectedTask();
            if (task == null)
                return;
            // Unlike Add, all tabs are shown here. If the action's path or argument is changed,
            // the task stops matching the filter and drops out of the list.
            TaskEditDialog dlg = new TaskEditDialog(task, true, false)
            {
                AvailableTabs = AvailableTaskTabs.All
            };
            try
            {
                if (dlg.ShowDialog() == DialogResult.Cancel)
                    return;
                string acct = task.Definition.Principal.Account;
                string pwd = null;
                if (task.Definition.Principal.RequiresPassword())
                {
                    var creddlg = new CredentialsDialog("Task name", "Please provide a password", acct) { ValidatePassword = true };
                    if (creddlg.ShowDialog() != DialogResult.OK || creddlg.Password == null)
                        throw new AuthenticationException("Password must be provided.");
                    pwd = creddlg.Password;
                }
                // The task is re-registered under its existing name in the same folder, so the
                // edited definition replaces the old one.
                AutoSQLFolder.RegisterTaskDefinition(task.Name, task.Definition,
                    TaskCreation.CreateOrUpdate, acct, pwd, task.Definition.Principal.LogonType, null);
                RefreshScheduleTable();
                RefreshButtons();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void HandleException(Exception err)
        {
            // The switch matches the simple type name only, so subclasses of these exceptions fall
            // to default and show their raw message titled with their own type name.
            string errType = err.GetType().Name;
            switch (errType)
            {
                case "AuthenticationException":
                    MessageBox.Show("Invalid password. Please try again.", "Authentication Error");
                    break;

                case "UnauthorizedAccessException":
                    MessageBox.Show("Access denied. Some settings (like running with highest privileges)" +
                        " require you to run AutoSQL explicitly as Administrator to create these tasks.", "Access denied");
                    break;

                default:
                    MessageBox.Show(err.Message, errType);
                    break;
            }
        }

        /// <summary>
        /// Returns null when no row is selected; otherwise the task is looked up by its full path.
        /// </summary>
        private Task GetSelectedTask()
        {
            string name = GetSelectedTaskName();
            if (name == null)
                return null;

            return TaskService.Instance.GetTask(name);
        }

        private string GetSelectedTaskName()
        {
            if (listViewSchedules.SelectedItems.Count == 0)
                return null;
            // This hard-coded prefix has to match AutoSQLFolderName, or lookups and deletes will
            // miss the task.
            return @"\AutoSQL\" + listViewSchedules.SelectedItems[0].Text;
        }

        private void listViewSchedules_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshButtons();
        }

        /// <summary>
        /// Edit and Delete are enabled only with a selection; MultiSelect is off, so at most one
        /// row is selected.
        /// </summary>
        private void RefreshButtons()
        {
            buttonEdit.Enabled = listViewSchedules.SelectedItems.Count > 0;
            buttonDelete.Enabled = listViewSchedules.SelectedItems.Count > 0;
        }

        private void getBackgroundCommandToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Utils.CopyCmd(currentFile);
        }

        private void launchWindowsTaskSchedulerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("taskschd.msc");
        }
    }
}
