/*
 * Main window for editing a list of actions. Index i of the list box always shows
 * actionList.Actions[i], and RefreshActions rebuilds the box after every add, duplicate or delete
 * so the indexes stay aligned. One property grid edits the selected action and the other edits the
 * list itself. SetActionList is the only way the list is replaced, for a new list or an opened
 * file. Run and Test mail work on the selected action, pass it the whole list, and catch and show
 * errors. currentFile decides whether Save must first ask for a path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Actions;
using AutoSQL.Scheduling;
using Action = Actions.Action;

namespace AutoSQL
{
    public partial class Form1 : Form
    {
        private const string FileFilter = "Action lists (*.xml)|*.xml|All files (*.*)|*.*";
        private ActionList actionList;
        /// <summary>
        /// Path of the file last opened or saved; "" means never saved.
        /// </summary>
        private string currentFile;

        public Form1()
        {
            InitializeComponent();
            NewActionList();
        }

        private void NewActionList()
        {
            // A new list starts with one default action, so there is something to select at once.
            SetActionList(new ActionList { Actions = new List<Action> { new Action() } }, "");
        }

        private Action SelectedAction
        {
            // A SelectedIndex of -1 gives null, and every handler that uses this property checks
            // for null first.
            get { return listBoxActions.SelectedIndex < 0 ? null : actionList.Actions[listBoxActions.SelectedIndex]; }
        }

        private void SetActionList(ActionList list, string file)
        {
            actionList = list;
            propertyGridSettings.SelectedObject = list;
            SetCurrentFile(file);
            RefreshActions(0);
        }

        private void SetCurrentFile(string file)
        {
            currentFile = file;
            Text = "AutoSQL - " + (file == "" ? "(not saved)" : file);
        }

        private void RefreshActions(int selectedIndex)
        {
            listBoxActions.Items.Clear();
            foreach (Action action in actionList.Actions)
                listBoxActions.Items.Add(action.Name);
            // Clamps the index to the list. After deleting the last of 3 actions at index 2,
            // Min(2, 1) selects the new last item. With an empty list the result is -1, which
            // clears both the selection and the grid.
            listBoxActions.SelectedIndex = Math.Min(selectedIndex, listBoxActions.Items.Count - 1);
            propertyGridAction.SelectedObject = SelectedAction;
        }

        private void WriteToLog(string text)
        {
            // Each entry is prefixed with a 24-hour time such as 14:05:09. This method is also the
            // log callback passed to Execute.
            textBoxLog.AppendText(DateTime.Now.ToString("HH:mm:ss") + " " + text + Environment.NewLine);
        }

        private void listBoxActions_SelectedIndexChanged(object sender, EventArgs e)
        {
            propertyGridAction.SelectedObject = SelectedAction;
        }

        private void propertyGridAction_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Called only while the grid shows an action, so an item is selected. Keeps the list
            // text equal to the action's Name after an edit.
            listBoxActions.Items[listBoxActions.SelectedIndex] = SelectedAction.Name;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            actionList.Actions.Add(new Action());
            RefreshActions(actionList.Actions.Count - 1);
        }

        private void buttonDuplicate_Click(object sender, EventArgs e)
        {
            if (SelectedAction == null)
                return;
            // The copy comes from Action's copy constructor and is appended at the end, not after
            // the original.
            actionList.Actions.Add(new Action(SelectedAction));
            RefreshActions(actionList.Actions.Count - 1);
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (SelectedAction == null)
                return;
            // The index is read before the removal, so the action that moves into that slot gets
            // selected.
            int index = listBoxActions.SelectedIndex;
            actionList.Actions.RemoveAt(index);
            RefreshActions(index);
        }

        private void buttonRun_Click(object sender, EventArgs e)
        {
            if (SelectedAction == null)
                return;
            try
            {
                // Runs synchronously on the UI thread, so the window stays unresponsive until
                // Execute returns.
                int rows = SelectedAction.Execute(actionList, WriteToLog);
                WriteToLog("Finished, number of rows: " + rows);
            }
            catch (Exception ex)
            {
                WriteToLog("Error: " + ex.Message);
                MessageBox.Show(ex.Message, "Error");
            }
        }

        private void buttonTestMail_Click(object sender, EventArgs e)
        {
            if (SelectedAction == null)
                return;
            try
            {
                SelectedAction.TestSMTPConnection(actionList);
                MessageBox.Show("Test mail sent to " + SelectedAction.EmailTo + ".", "Test mail");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error sending test mail");
            }
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewActionList();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = FileFilter })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    // The file is loaded before anything is replaced, so a failed load keeps the
                    // current list and file name.
                    SetActionList(ActionList.Load(dlg.FileName), dlg.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error opening file");
                }
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A list that was never saved goes through Save as, which asks for a path.
            if (currentFile == "")
                saveAsToolStripMenuItem_Click(sender, e);
            else
                SaveFile(currentFile);
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = FileFilter })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    SaveFile(dlg.FileName);
            }
        }

        private void SaveFile(string file)
        {
            try
            {
                actionList.Save(file);
                // The file name is adopted only after Save succeeds, so a failure keeps the old
                // title and path.
                SetCurrentFile(file);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error saving file");
            }
        }

        private void schedulingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Receives "" when the list has never been saved.
            using (SchedulingDialog dlg = new SchedulingDialog(currentFile))
            {
                dlg.ShowDialog(this);
            }
        }
    }
}
