/*
 * Shows a settings dialog that copies two values from App.Settings into its controls and writes
 * them back when Apply is clicked. The constructor fills the frame-rate list with a 30 entry and a
 * 60 entry and selects the one matching the stored rate. The Apply handler reads the chosen
 * entry's Data and the check box state back into the settings.
 */
using System;
using System.Windows.Forms;

namespace PeltaRia.Games.Torrevan.UI {
    //--------------------------------------------------
    // オプション画面
    //--------------------------------------------------
    internal partial class SettingsForm : Form {
        public App App { get; private set; }

        public SettingsForm(App app) {
            if (app == null) {
                throw new ArgumentNullException("app");
            }
            this.App = app;

            InitializeComponent();
            this.App.InstallWindowIcon(this);

            alwaysShowNotifyIconCheckBox.Checked = this.App.Settings.AlwaysShowNotifyIcon;

            fpsComboBox.BeginUpdate();
            try {
                fpsComboBox.Items.Add(new WindowsForms.CustomItem<int>() { Data = 30, Text = "Low  (30fps)" });
                fpsComboBox.Items.Add(new WindowsForms.CustomItem<int>() { Data = 60, Text = "High (60fps)" });
                // Any stored rate other than 30 or 60 falls to index 0, so a stored 45 shows as 30
                // and Apply then saves 30.
                fpsComboBox.SelectedIndex = GetFpsItemIndex(this.App.Settings.FramesPerSecond);
            }
            finally {
                fpsComboBox.EndUpdate();
            }

            // The frame-rate row is visible only with a debugger attached, but Apply still writes
            // back whatever entry is preselected.
            fpsPanel.Visible = System.Diagnostics.Debugger.IsAttached;
        }

        /// <summary>
        /// The returned indices must match the order of the Items.Add calls in the constructor.
        /// </summary>
        private static int GetFpsItemIndex(int value) {
            switch (value) {
                case 30: {
                    return 0;
                }
                case 60: {
                    return 1;
                }
                default: {
                    return 0;
                }
            }
        }

        private void applyButton_Click(object sender, EventArgs e) {
            var fpsItem = fpsComboBox.SelectedItem as PeltaRia.WindowsForms.CustomItem<int>;
            if (fpsItem != null) {
                this.App.Settings.FramesPerSecond = fpsItem.Data;
            }
            this.App.Settings.AlwaysShowNotifyIcon = alwaysShowNotifyIconCheckBox.Checked;
        }
    }
}
