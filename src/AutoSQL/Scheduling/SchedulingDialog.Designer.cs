namespace AutoSQL.Scheduling
{
    partial class SchedulingDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchedulingDialog));
            this.buttonAddNew = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.listViewSchedules = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnStatus = new System.Windows.Forms.ColumnHeader();
            this.columnTrigger = new System.Windows.Forms.ColumnHeader();
            this.columnLastResult = new System.Windows.Forms.ColumnHeader();
            this.columnLastRun = new System.Windows.Forms.ColumnHeader();
            this.columnNextRun = new System.Windows.Forms.ColumnHeader();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuStrip2 = new System.Windows.Forms.MenuStrip();
            this.extraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.launchWindowsTaskSchedulerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.getBackgroundCommandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonAddNew
            // 
            this.buttonAddNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddNew.Location = new System.Drawing.Point(12, 237);
            this.buttonAddNew.Name = "buttonAddNew";
            this.buttonAddNew.Size = new System.Drawing.Size(117, 39);
            this.buttonAddNew.TabIndex = 0;
            this.buttonAddNew.Text = "Add new";
            this.buttonAddNew.UseVisualStyleBackColor = true;
            this.buttonAddNew.Click += new System.EventHandler(this.buttonAddNew_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDelete.Enabled = false;
            this.buttonDelete.Location = new System.Drawing.Point(258, 237);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(117, 39);
            this.buttonDelete.TabIndex = 1;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // listViewSchedules
            // 
            this.listViewSchedules.AllowColumnReorder = true;
            this.listViewSchedules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewSchedules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnStatus,
            this.columnTrigger,
            this.columnLastResult,
            this.columnLastRun,
            this.columnNextRun});
            this.listViewSchedules.HideSelection = false;
            this.listViewSchedules.Location = new System.Drawing.Point(12, 31);
            this.listViewSchedules.MultiSelect = false;
            this.listViewSchedules.Name = "listViewSchedules";
            this.listViewSchedules.Size = new System.Drawing.Size(1197, 200);
            this.listViewSchedules.TabIndex = 4;
            this.listViewSchedules.UseCompatibleStateImageBehavior = false;
            this.listViewSchedules.View = System.Windows.Forms.View.Details;
            this.listViewSchedules.SelectedIndexChanged += new System.EventHandler(this.listViewSchedules_SelectedIndexChanged);
            // 
            // columnName
            // 
            this.columnName.Text = "Name";
            this.columnName.Width = 190;
            // 
            // columnStatus
            // 
            this.columnStatus.Text = "Status";
            this.columnStatus.Width = 126;
            // 
            // columnTrigger
            // 
            this.columnTrigger.Text = "Trigger";
            this.columnTrigger.Width = 287;
            // 
            // columnLastResult
            // 
            this.columnLastResult.Text = "Last Result";
            this.columnLastResult.Width = 263;
            // 
            // columnLastRun
            // 
            this.columnLastRun.Text = "Last Run Time";
            this.columnLastRun.Width = 148;
            // 
            // columnNextRun
            // 
            this.columnNextRun.Text = "Next Run Time";
            this.columnNextRun.Width = 177;
            // 
            // buttonEdit
            // 
            this.buttonEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEdit.Enabled = false;
            this.buttonEdit.Location = new System.Drawing.Point(135, 237);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(117, 39);
            this.buttonEdit.TabIndex = 5;
            this.buttonEdit.Text = "Edit";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Location = new System.Drawing.Point(0, 28);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1221, 24);
            this.menuStrip1.TabIndex = 6;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // menuStrip2
            // 
            this.menuStrip2.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.extraToolStripMenuItem});
            this.menuStrip2.Location = new System.Drawing.Point(0, 0);
            this.menuStrip2.Name = "menuStrip2";
            this.menuStrip2.Size = new System.Drawing.Size(1221, 28);
            this.menuStrip2.TabIndex = 7;
            this.menuStrip2.Text = "menuStrip2";
            // 
            // extraToolStripMenuItem
            // 
            this.extraToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.getBackgroundCommandToolStripMenuItem,
            this.launchWindowsTaskSchedulerToolStripMenuItem});
            this.extraToolStripMenuItem.Name = "extraToolStripMenuItem";
            this.extraToolStripMenuItem.Size = new System.Drawing.Size(56, 24);
            this.extraToolStripMenuItem.Text = "Extra";
            // 
            // launchWindowsTaskSchedulerToolStripMenuItem
            // 
            this.launchWindowsTaskSchedulerToolStripMenuItem.Name = "launchWindowsTaskSchedulerToolStripMenuItem";
            this.launchWindowsTaskSchedulerToolStripMenuItem.Size = new System.Drawing.Size(303, 26);
            this.launchWindowsTaskSchedulerToolStripMenuItem.Text = "Launch Windows Task Scheduler";
            this.launchWindowsTaskSchedulerToolStripMenuItem.Click += new System.EventHandler(this.launchWindowsTaskSchedulerToolStripMenuItem_Click);
            // 
            // getBackgroundCommandToolStripMenuItem
            // 
            this.getBackgroundCommandToolStripMenuItem.Name = "getBackgroundCommandToolStripMenuItem";
            this.getBackgroundCommandToolStripMenuItem.Size = new System.Drawing.Size(303, 26);
            this.getBackgroundCommandToolStripMenuItem.Text = "Get background command";
            this.getBackgroundCommandToolStripMenuItem.Click += new System.EventHandler(this.getBackgroundCommandToolStripMenuItem_Click);
            // 
            // SchedulingDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1221, 288);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.listViewSchedules);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonAddNew);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.menuStrip2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "SchedulingDialog";
            this.Text = "Scheduling";
            this.menuStrip2.ResumeLayout(false);
            this.menuStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonAddNew;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.ListView listViewSchedules;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnTrigger;
        private System.Windows.Forms.ColumnHeader columnNextRun;
        private System.Windows.Forms.ColumnHeader columnLastRun;
        private System.Windows.Forms.ColumnHeader columnLastResult;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.ColumnHeader columnStatus;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.MenuStrip menuStrip2;
        private System.Windows.Forms.ToolStripMenuItem extraToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem launchWindowsTaskSchedulerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem getBackgroundCommandToolStripMenuItem;
    }
}
