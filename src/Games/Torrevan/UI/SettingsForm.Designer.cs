namespace PeltaRia.Games.Torrevan.UI {
    partial class SettingsForm {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel mainPanel;
        private System.Windows.Forms.CheckBox alwaysShowNotifyIconCheckBox;
        private System.Windows.Forms.Label fpsLabel;
        private System.Windows.Forms.ComboBox fpsComboBox;
        private System.Windows.Forms.FlowLayoutPanel buttonPanel;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.FlowLayoutPanel bottomPanel;
        private System.Windows.Forms.FlowLayoutPanel fpsPanel;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.mainPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.alwaysShowNotifyIconCheckBox = new System.Windows.Forms.CheckBox();
            this.fpsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.fpsLabel = new System.Windows.Forms.Label();
            this.fpsComboBox = new System.Windows.Forms.ComboBox();
            this.buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.applyButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.bottomPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.mainPanel.SuspendLayout();
            this.fpsPanel.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Controls.Add(this.alwaysShowNotifyIconCheckBox);
            this.mainPanel.Controls.Add(this.fpsPanel);
            this.mainPanel.Name = "mainPanel";
            // 
            // alwaysShowNotifyIconCheckBox
            // 
            resources.ApplyResources(this.alwaysShowNotifyIconCheckBox, "alwaysShowNotifyIconCheckBox");
            this.alwaysShowNotifyIconCheckBox.Name = "alwaysShowNotifyIconCheckBox";
            this.alwaysShowNotifyIconCheckBox.UseVisualStyleBackColor = true;
            // 
            // fpsPanel
            // 
            resources.ApplyResources(this.fpsPanel, "fpsPanel");
            this.fpsPanel.Controls.Add(this.fpsLabel);
            this.fpsPanel.Controls.Add(this.fpsComboBox);
            this.fpsPanel.Name = "fpsPanel";
            // 
            // fpsLabel
            // 
            resources.ApplyResources(this.fpsLabel, "fpsLabel");
            this.fpsLabel.Name = "fpsLabel";
            // 
            // fpsComboBox
            // 
            this.fpsComboBox.DisplayMember = "Text";
            this.fpsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fpsComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.fpsComboBox, "fpsComboBox");
            this.fpsComboBox.Name = "fpsComboBox";
            // 
            // buttonPanel
            // 
            resources.ApplyResources(this.buttonPanel, "buttonPanel");
            this.buttonPanel.Controls.Add(this.applyButton);
            this.buttonPanel.Controls.Add(this.cancelButton);
            this.buttonPanel.Name = "buttonPanel";
            // 
            // applyButton
            // 
            this.applyButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.applyButton, "applyButton");
            this.applyButton.Name = "applyButton";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // bottomPanel
            // 
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Controls.Add(this.buttonPanel);
            this.bottomPanel.Name = "bottomPanel";
            // 
            // SettingsForm
            //
            this.AcceptButton = this.applyButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.mainPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.fpsPanel.ResumeLayout(false);
            this.fpsPanel.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
