using System;
using System.Windows.Forms;

namespace PeltaRia.Games.Torrevan.UI
{
    /// <summary>
    /// プログラムのキャプション (名前とバージョン) と著作権表示を示すダイアログです。
    /// </summary>
    internal class AboutForm : Form
    {
        /// <summary>
        /// Its text stays empty until CloseButtonText is set, because the constructor gives it
        /// none.
        /// </summary>
        private Button closeButton;

        /// <summary>
        /// 閉じるボタンの文字列を取得または設定します。
        /// </summary>
        public string CloseButtonText
        {
            get { return closeButton.Text; }
            set { closeButton.Text = value; }
        }

        public AboutForm(App app)
        {
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }

            var infoLabel = new Label
            {
                AutoSize = true,
                Text = app.Caption + Environment.NewLine + app.Copyright
            };

            closeButton = new Button { AutoSize = true };
            closeButton.Click += (sender, e) => Close();

            var mainPanel = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.TopDown,
                Padding = new Padding(8)
            };
            mainPanel.Controls.Add(infoLabel);
            mainPanel.Controls.Add(closeButton);

            Controls.Add(mainPanel);
            AutoSize = true;
            // With AutoSize, GrowAndShrink fits the form exactly to the panel and keeps the user
            // from resizing it.
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Lets the Escape key close the dialog through the same button.
            CancelButton = closeButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
        }
    }
}
