namespace torneTec.EIF.GUI.Exporter.Base
{
    partial class ExportMainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonConfigSelected = new System.Windows.Forms.Button();
            this.buttonConfigureAll = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonMoveUp = new System.Windows.Forms.Button();
            this.buttonMoveDown = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonDeleteAll = new System.Windows.Forms.Button();
            this.groupBoxExportersOperations = new System.Windows.Forms.GroupBox();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.labelExporters = new System.Windows.Forms.Label();
            this.labelConfiguration = new System.Windows.Forms.Label();
            this.contextMenuStripExporters = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripConfiguration = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBoxExportersOperations.SuspendLayout();
            this.contextMenuStripExporters.SuspendLayout();
            this.contextMenuStripConfiguration.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonConfigSelected
            // 
            this.buttonConfigSelected.Location = new System.Drawing.Point(23, 242);
            this.buttonConfigSelected.Name = "buttonConfigSelected";
            this.buttonConfigSelected.Size = new System.Drawing.Size(147, 23);
            this.buttonConfigSelected.TabIndex = 4;
            this.buttonConfigSelected.Text = "Configure highlighted ...";
            this.buttonConfigSelected.UseVisualStyleBackColor = true;
            this.buttonConfigSelected.Click += new System.EventHandler(this.buttonConfigSelected_Click);
            // 
            // buttonConfigureAll
            // 
            this.buttonConfigureAll.Location = new System.Drawing.Point(23, 265);
            this.buttonConfigureAll.Name = "buttonConfigureAll";
            this.buttonConfigureAll.Size = new System.Drawing.Size(147, 23);
            this.buttonConfigureAll.TabIndex = 5;
            this.buttonConfigureAll.Text = "Configure all ...";
            this.buttonConfigureAll.UseVisualStyleBackColor = true;
            this.buttonConfigureAll.Click += new System.EventHandler(this.buttonConfigureAll_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(596, 340);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(60, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(530, 340);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(60, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(397, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Add Exporters via drag-and-drop to the target application in the Configuration pane.";
            // 
            // buttonMoveUp
            // 
            this.buttonMoveUp.Location = new System.Drawing.Point(23, 23);
            this.buttonMoveUp.Name = "buttonMoveUp";
            this.buttonMoveUp.Size = new System.Drawing.Size(147, 23);
            this.buttonMoveUp.TabIndex = 0;
            this.buttonMoveUp.Text = "Move up";
            this.buttonMoveUp.UseVisualStyleBackColor = true;
            this.buttonMoveUp.Click += new System.EventHandler(this.buttonMoveUp_Click);
            // 
            // buttonMoveDown
            // 
            this.buttonMoveDown.Location = new System.Drawing.Point(23, 47);
            this.buttonMoveDown.Name = "buttonMoveDown";
            this.buttonMoveDown.Size = new System.Drawing.Size(147, 23);
            this.buttonMoveDown.TabIndex = 1;
            this.buttonMoveDown.Text = "Move down";
            this.buttonMoveDown.UseVisualStyleBackColor = true;
            this.buttonMoveDown.Click += new System.EventHandler(this.buttonMoveDown_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(23, 71);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(147, 23);
            this.buttonDelete.TabIndex = 2;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonDeleteAll
            // 
            this.buttonDeleteAll.Location = new System.Drawing.Point(23, 95);
            this.buttonDeleteAll.Name = "buttonDeleteAll";
            this.buttonDeleteAll.Size = new System.Drawing.Size(147, 23);
            this.buttonDeleteAll.TabIndex = 3;
            this.buttonDeleteAll.Text = "Delete all";
            this.buttonDeleteAll.UseVisualStyleBackColor = true;
            this.buttonDeleteAll.Click += new System.EventHandler(this.buttonDeleteAll_Click);
            // 
            // groupBoxExportersOperations
            // 
            this.groupBoxExportersOperations.Controls.Add(this.buttonMoveUp);
            this.groupBoxExportersOperations.Controls.Add(this.buttonDeleteAll);
            this.groupBoxExportersOperations.Controls.Add(this.buttonMoveDown);
            this.groupBoxExportersOperations.Controls.Add(this.buttonDelete);
            this.groupBoxExportersOperations.Controls.Add(this.buttonConfigureAll);
            this.groupBoxExportersOperations.Controls.Add(this.buttonConfigSelected);
            this.groupBoxExportersOperations.Location = new System.Drawing.Point(530, 27);
            this.groupBoxExportersOperations.Name = "groupBoxExportersOperations";
            this.groupBoxExportersOperations.Size = new System.Drawing.Size(192, 294);
            this.groupBoxExportersOperations.TabIndex = 2;
            this.groupBoxExportersOperations.TabStop = false;
            this.groupBoxExportersOperations.Text = "Configuration Exporter(s) Operations";
            // 
            // buttonHelp
            // 
            this.buttonHelp.Location = new System.Drawing.Point(662, 340);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(60, 23);
            this.buttonHelp.TabIndex = 5;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // labelExporters
            // 
            this.labelExporters.AutoSize = true;
            this.labelExporters.BackColor = System.Drawing.SystemColors.MenuBar;
            this.labelExporters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelExporters.Location = new System.Drawing.Point(12, 33);
            this.labelExporters.MinimumSize = new System.Drawing.Size(227, 20);
            this.labelExporters.Name = "labelExporters";
            this.labelExporters.Size = new System.Drawing.Size(227, 20);
            this.labelExporters.TabIndex = 7;
            this.labelExporters.Text = " Exporters";
            this.labelExporters.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelConfiguration
            // 
            this.labelConfiguration.AutoSize = true;
            this.labelConfiguration.BackColor = System.Drawing.SystemColors.MenuBar;
            this.labelConfiguration.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelConfiguration.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelConfiguration.Location = new System.Drawing.Point(240, 33);
            this.labelConfiguration.MinimumSize = new System.Drawing.Size(284, 20);
            this.labelConfiguration.Name = "labelConfiguration";
            this.labelConfiguration.Size = new System.Drawing.Size(284, 20);
            this.labelConfiguration.TabIndex = 6;
            this.labelConfiguration.Text = " Configuration";
            this.labelConfiguration.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // contextMenuStripExporters
            // 
            this.contextMenuStripExporters.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.addAllToolStripMenuItem});
            this.contextMenuStripExporters.Name = "contextMenuStripExporters";
            this.contextMenuStripExporters.Size = new System.Drawing.Size(119, 48);
            this.contextMenuStripExporters.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripExporters_Opening);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.addToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.addToolStripMenuItem.Text = "Add";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // addAllToolStripMenuItem
            // 
            this.addAllToolStripMenuItem.Name = "addAllToolStripMenuItem";
            this.addAllToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.addAllToolStripMenuItem.Text = "Add all";
            this.addAllToolStripMenuItem.Click += new System.EventHandler(this.addAllToolStripMenuItem_Click);
            // 
            // contextMenuStripConfiguration
            // 
            this.contextMenuStripConfiguration.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem,
            this.deleteAllToolStripMenuItem});
            this.contextMenuStripConfiguration.Name = "contextMenuStripConfiguration";
            this.contextMenuStripConfiguration.Size = new System.Drawing.Size(132, 48);
            this.contextMenuStripConfiguration.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripConfiguration_Opening);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // deleteAllToolStripMenuItem
            // 
            this.deleteAllToolStripMenuItem.Name = "deleteAllToolStripMenuItem";
            this.deleteAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.deleteAllToolStripMenuItem.Text = "Delete all";
            this.deleteAllToolStripMenuItem.Click += new System.EventHandler(this.deleteAllToolStripMenuItem_Click);
            // 
            // ExportMainForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(732, 371);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.labelConfiguration);
            this.Controls.Add(this.labelExporters);
            this.Controls.Add(this.groupBoxExportersOperations);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportMainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configure Application Export";
            this.Load += new System.EventHandler(this.ExportMainForm_Load);
            this.groupBoxExportersOperations.ResumeLayout(false);
            this.contextMenuStripExporters.ResumeLayout(false);
            this.contextMenuStripConfiguration.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonConfigSelected;
        private System.Windows.Forms.Button buttonConfigureAll;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonMoveUp;
        private System.Windows.Forms.Button buttonMoveDown;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonDeleteAll;
        private System.Windows.Forms.GroupBox groupBoxExportersOperations;
        private System.Windows.Forms.Label labelExporters;
        private System.Windows.Forms.Label labelConfiguration;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripExporters;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addAllToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripConfiguration;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteAllToolStripMenuItem;
    }
}
