/*
 * Drives the WinForms main window and the scheduling dialog by calling their private handlers
 * through TestEnv's reflection helpers. It then checks controls, saved files and the tasks in the
 * Task Scheduler's \AutoSQL folder. Scheduling tests first register tasks named after the list
 * file, then check which tasks the dialog shows for that file. AnswerDialogs closes the modal
 * dialogs a handler opens, so the handler returns and the test can go on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Actions;
using AutoSQL.Scheduling;
using Microsoft.Win32.TaskScheduler;
using Xunit;
using Action = Actions.Action;

namespace AutoSQL.Tests
{
    public class WindowTests
    {
        private readonly string dir = TestEnv.NewDir();

        [Fact]
        public void MainWindowAddsDuplicatesRunsAndSaves()
        {
            using (var form = new Form1())
            {
                var actions = TestEnv.Field<ListBox>(form, "listBoxActions");
                // Handlers are called with a null sender and EventArgs.Empty.
                TestEnv.Call(form, "buttonAdd_Click", null, EventArgs.Empty);
                // The property grid's SelectedObject is the action itself, so setting properties
                // here changes the action in the form's list.
                var action = (Action)TestEnv.Field<PropertyGrid>(form, "propertyGridAction").SelectedObject;
                action.DSN = TestEnv.NewDatabase(dir, 2);
                action.Query = "SELECT id FROM t";
                action.OutputPath = Path.Combine(dir, "out.xlsx");
                TestEnv.Call(form, "buttonDuplicate_Click", null, EventArgs.Empty);

                // The form already held one action, Add gave a second with the same default name,
                // and Duplicate copied the selected one.
                Assert.Equal(new[] { "Action 1", "Action 1", "Action 1 (Copy)" }, actions.Items.Cast<string>());
                TestEnv.Call(form, "buttonRun_Click", null, EventArgs.Empty);
                Assert.Contains("Finished, number of rows: 2", TestEnv.Field<TextBox>(form, "textBoxLog").Text);
                Assert.True(File.Exists(action.OutputPath));

                // SaveFile puts the path in the window title. It also writes the list, where the
                // third action, the copy, keeps the query.
                TestEnv.Call(form, "SaveFile", Path.Combine(dir, "list.xml"));
                Assert.Equal("AutoSQL - " + Path.Combine(dir, "list.xml"), form.Text);
                Assert.Equal(action.Query, ActionList.Load(Path.Combine(dir, "list.xml")).Actions[2].Query);
            }
        }

        [Fact]
        public void SchedulingDialogListsAndDeletesTasksOfItsFile()
        {
            string file = Path.Combine(dir, "list.xml");
            // Uses the \AutoSQL folder, creating it when GetFolder returns null.
            var folder = TaskService.Instance.GetFolder(@"\AutoSQL") ?? TaskService.Instance.RootFolder.CreateFolder(@"\AutoSQL", null, true);
            var definition = TaskService.Instance.NewTask();
            // A daily trigger that started an hour ago next fires 23 hours from now. Sub-item 5 is
            // expected to show that time.
            definition.Triggers.Add(new Trigger { StartBoundary = DateTime.Now.AddHours(-1), DaysInterval = 1 });
            definition.Actions.Add(new ExecAction("\"" + Application.StartupPath + "\\autosql_batch.exe\"", "\"" + file + "\"", null));
            // The task is named after the file plus "_1" and runs autosql_batch.exe with the
            // quoted file path. The "other" task has neither and must not be listed.
            folder.RegisterTaskDefinition(file + "_1", definition, TaskCreation.CreateOrUpdate, null, null, TaskLogonType.InteractiveToken, null);
            folder.RegisterTaskDefinition("other", TaskService.Instance.NewTask(), TaskCreation.CreateOrUpdate, null, null, TaskLogonType.InteractiveToken, null);

            using (var dialog = new SchedulingDialog(file))
            {
                var list = TestEnv.Field<ListView>(dialog, "listViewSchedules");
                var item = list.Items.Cast<ListViewItem>().Single();
                Assert.Equal(file + "_1", item.Text);
                Assert.Equal(DateTime.Now.AddHours(23).ToString("HH:mm"), DateTime.Parse(item.SubItems[5].Text).ToString("HH:mm"));

                dialog.Show();
                item.Selected = true;
                TestEnv.Call(dialog, "buttonDelete_Click", null, EventArgs.Empty);
                Assert.Empty(list.Items);
                // Delete removes the task from the list and from the folder. Only "other" is
                // expected to remain there.
                Assert.Single(folder.Tasks);
            }
        }

        [Fact]
        public void SchedulingDialogListsTaskWithoutTriggerAndCancelRegistersNothing()
        {
            string file = Path.Combine(dir, "list.xml");
            var folder = TaskService.Instance.GetFolder(@"\AutoSQL") ?? TaskService.Instance.RootFolder.CreateFolder(@"\AutoSQL", null, true);
            var definition = TaskService.Instance.NewTask();
            definition.Actions.Add(new ExecAction("\"" + Application.StartupPath + "\\autosql_batch.exe\"", "\"" + file + "\"", null));
            // This task has no trigger and logs on with a password. Sub-item 2, the trigger
            // column, is expected to be empty.
            folder.RegisterTaskDefinition(file + "_1", definition, TaskCreation.CreateOrUpdate, "me", "pw", TaskLogonType.Password, null);

            using (var dialog = new SchedulingDialog(file))
            {
                var list = TestEnv.Field<ListView>(dialog, "listViewSchedules");
                Assert.Equal("", list.Items.Cast<ListViewItem>().Single().SubItems[2].Text);

                dialog.Show();
                list.Items[0].Selected = true;
                // Edit opens only the task editor, which is cancelled. Add New opens a trigger
                // editor, answered OK, then the task editor, cancelled. The list keeps one item,
                // so cancelling registers nothing.
                Assert.Equal(new[] { "TaskEditDialog" }, AnswerDialogs(() => TestEnv.Call(dialog, "buttonEdit_Click", null, EventArgs.Empty)));
                Assert.Equal(new[] { "TriggerEditDialog", "TaskEditDialog" }, AnswerDialogs(() => TestEnv.Call(dialog, "buttonAddNew_Click", null, EventArgs.Empty)));
                Assert.Single(list.Items);
            }
        }

        /// <summary>
        /// Runs click and answers each modal dialog that it shows: OK for a trigger, Cancel for
        /// the others. Returns the names of the dialogs' types in the order shown.
        /// </summary>
        private static List<string> AnswerDialogs(System.Action click)
        {
            var shown = new List<string>();
            var answered = new HashSet<Form>();
            // A WinForms timer ticks through the UI thread's message loop. A modal dialog's own
            // loop keeps that loop running, so ticks still arrive while click is blocked in
            // ShowDialog.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // answered.Add returns false for a form already seen, so each dialog is
                    // recorded and answered once even if it is still open at the next tick. ToList
                    // copies the matches before closing them changes OpenForms.
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && answered.Add(f)).ToList())
                    {
                        shown.Add(form.GetType().Name);
                        // Setting DialogResult on a modal form closes it and returns that result
                        // from ShowDialog.
                        form.DialogResult = form is TriggerEditDialog ? DialogResult.OK : DialogResult.Cancel;
                    }
                };
                timer.Start();
                click();
            }
            return shown;
        }
    }
}
