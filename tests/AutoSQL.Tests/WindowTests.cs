using System;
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
                TestEnv.Call(form, "buttonAdd_Click", null, EventArgs.Empty);
                var action = (Action)TestEnv.Field<PropertyGrid>(form, "propertyGridAction").SelectedObject;
                action.DSN = TestEnv.NewDatabase(dir, 2);
                action.Query = "SELECT id FROM t";
                action.OutputPath = Path.Combine(dir, "out.xlsx");
                TestEnv.Call(form, "buttonDuplicate_Click", null, EventArgs.Empty);

                Assert.Equal(new[] { "Action 1", "Action 1", "Action 1 (Copy)" }, actions.Items.Cast<string>());
                TestEnv.Call(form, "buttonRun_Click", null, EventArgs.Empty);
                Assert.Contains("Finished, number of rows: 2", TestEnv.Field<TextBox>(form, "textBoxLog").Text);
                Assert.True(File.Exists(action.OutputPath));

                TestEnv.Call(form, "SaveFile", Path.Combine(dir, "list.xml"));
                Assert.Equal("AutoSQL - " + Path.Combine(dir, "list.xml"), form.Text);
                Assert.Equal(action.Query, ActionList.Load(Path.Combine(dir, "list.xml")).Actions[2].Query);
            }
        }

        [Fact]
        public void SchedulingDialogListsAndDeletesTasksOfItsFile()
        {
            string file = Path.Combine(dir, "list.xml");
            var folder = TaskService.Instance.GetFolder(@"\AutoSQL") ?? TaskService.Instance.RootFolder.CreateFolder(@"\AutoSQL", null, true);
            var definition = TaskService.Instance.NewTask();
            definition.Triggers.Add(new Trigger { StartBoundary = DateTime.Now.AddHours(-1), DaysInterval = 1 });
            definition.Actions.Add(new ExecAction("\"" + Application.StartupPath + "\\autosql_batch.exe\"", "\"" + file + "\"", null));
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
                Assert.Single(folder.Tasks);
            }
        }
    }
}
