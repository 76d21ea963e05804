// Stand-in for the dialogs of the TaskSchedulerEditor package, which isn't served here: small
// plain forms with only the members that SchedulingDialog calls.
using System;
using System.Windows.Forms;

namespace Microsoft.Win32.TaskScheduler
{
    [Flags]
    public enum AvailableTaskTabs { General = 1, Triggers = 2, Actions = 4, Conditions = 8, Settings = 16, All = 31 }

    [Flags]
    public enum AvailableTriggers { Time = 1, Daily = 2, Weekly = 4, AllTriggers = 7 }

    /// <summary>
    /// A form of labelled rows above OK and Cancel; Accept runs when OK is pressed.
    /// </summary>
    public class StubDialog : Form
    {
        private readonly TableLayoutPanel rows = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
        protected event System.Action Accept;

        protected StubDialog(string title)
        {
            Text = title;
            Width = 460;
            Height = 220;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            ok.Click += (s, e) => Accept?.Invoke();
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            Controls.Add(rows);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected T AddRow<T>(string label, T control) where T : Control
        {
            control.Width = 280;
            rows.Controls.Add(new Label { Text = label, AutoSize = true });
            rows.Controls.Add(control);
            return control;
        }
    }

    public class TriggerEditDialog : StubDialog
    {
        private static readonly int[] intervals = { 0, 1, 7 };

        /// <summary>
        /// supportV1Only and available are ignored here. Weekly is stored as a 7-day interval on
        /// the one Trigger class, whereas the library uses a WeeklyTrigger with a weeks interval
        /// and days of the week.
        /// </summary>
        public TriggerEditDialog(Trigger trigger, bool supportV1Only, AvailableTriggers available) : base("Trigger")
        {
            Trigger = trigger ?? new Trigger();
            var kind = AddRow("Begin the task", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            kind.Items.AddRange(new object[] { "One time", "Daily", "Weekly" });
            int index = Array.IndexOf(intervals, Trigger.DaysInterval);
            kind.SelectedIndex = index < 0 ? 1 : index;
            var start = AddRow("Start", new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Value = Trigger.StartBoundary });
            Accept += () => Trigger = new Trigger { StartBoundary = start.Value, DaysInterval = intervals[kind.SelectedIndex] };
        }

        public Trigger Trigger { get; private set; }
    }

    public class TaskEditDialog : StubDialog
    {
        /// <summary>
        /// editable and registerOnAccept are ignored. OK only writes the three fields back into
        /// definition and registers nothing, while the library's dialog registers the task on OK
        /// when registerOnAccept is set.
        /// </summary>
        public TaskEditDialog(TaskService service, TaskDefinition definition, bool editable, bool registerOnAccept, string taskName, string taskFolder) : base(taskFolder + @"\" + taskName)
        {
            var description = AddRow("Description", new TextBox { Text = definition.RegistrationInfo.Description });
            var account = AddRow("Run as user", new TextBox { Text = definition.Principal.Account });
            var password = AddRow("", new CheckBox { Text = "Run whether user is logged on or not", Checked = definition.Principal.RequiresPassword() });
            Accept += () =>
            {
                definition.RegistrationInfo.Description = description.Text;
                definition.Principal.Account = account.Text;
                definition.Principal.LogonType = password.Checked ? TaskLogonType.Password : TaskLogonType.InteractiveToken;
            };
        }

        public TaskEditDialog(Task task, bool editable, bool registerOnAccept) : this(TaskService.Instance, task.Definition, editable, registerOnAccept, task.Name, task.Folder)
        {
        }

        /// <summary>
        /// Stored but never read, so it hides no tabs, unlike the library's dialog.
        /// </summary>
        public AvailableTaskTabs AvailableTabs { get; set; }
    }

    public class CredentialsDialog : StubDialog
    {
        public CredentialsDialog(string caption, string message, string userName) : base(caption)
        {
            AddRow(message, new Label { Text = userName });
            var password = AddRow("Password", new TextBox { UseSystemPasswordChar = true });
            // An empty password counts as invalid when ValidatePassword is set.
            Accept += () => Password = ValidatePassword && password.Text.Length == 0 ? null : password.Text;
        }

        public bool ValidatePassword { get; set; }
        public string Password { get; private set; }
    }
}
