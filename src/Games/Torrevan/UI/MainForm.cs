/*
 * A borderless form with no taskbar button creates a GameEngine on load and hands it, with its
 * root widget, to a widget control. The control's key and mouse events drive world resets, debug
 * toggles, dragging and hide-on-hover. Window options live in App.Settings.MainWindow: each toggle
 * menu item flips a setting and then calls a matching UpdateForm method, which applies it to the
 * form and the item's check mark. A notify icon shares the context menu and can bring a hidden
 * window back. The last normal-state location is written back to settings when the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PeltaRia.Geometry;
using PeltaRia.Geometry.Utility;
using PeltaRia.Toybox.Framework;
using PeltaRia.WindowsForms;
using PeltaRia.Win32;
using PeltaRia.Games.Torrevan.Core;

namespace PeltaRia.Games.Torrevan.UI
{
    internal class MainForm : Form
    {
        /// <summary>
        /// Index and flag values for the Win32 GetWindowLong and SetWindowLong calls made in
        /// SetToolWindowStyle.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int GWL_EXSTYLE = -20;
        private const int WS_VISIBLE = 0x10000000;
        private const int WS_EX_TOOLWINDOW = 0x80;

        /// <summary>
        /// Stays null until OnLoad creates it, which is why OnActivated checks it first.
        /// </summary>
        private GameEngine engine;
        /// <summary>
        /// Cursor position inside the widget control at the moment the left button went down;
        /// dragging keeps this point under the cursor.
        /// </summary>
        private Point mouseCapturedPoint;
        /// <summary>
        /// Each dialog field is non-null only while its dialog is open, so a second menu click
        /// activates that dialog instead of opening another.
        /// </summary>
        private SettingsForm settingsForm;
        private AboutForm aboutForm;

        public App App { get; private set; }

        public MainForm(App app)
        {
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }

            App = app;
            InitializeComponent();

            // ClientSize takes the game's screen size. The style flags make the form do all its
            // own painting in WM_PAINT, with no background erase and no framework double
            // buffering.
            this.SuspendLayout();

            try
            {
                ClientSize = DrawingHelper.ConvertToSize(GameCore.Instance.ScreenSize);
                Font = SystemFonts.MenuFont;
                Icon = App.SmallIcon;
                Text = App.Caption;

                SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            }
            finally
            {
                this.ResumeLayout(false);
            }

            mainNotifyIcon.Icon   = App.SmallIcon;
            mainNotifyIcon.Text   = App.Caption;

            // Without saved settings the designer's start position stays in effect; with them, the
            // saved location is applied.
            if (App.HasSettings)
            {
                StartPosition = FormStartPosition.Manual;
                Location = App.Settings.MainWindow.Location;
            }

            // Applies the loaded settings to the form and the check marks. If snapping is on, the
            // restored location is pulled to the screen edges here.
            UpdateFormStayOnTop(App.Settings.MainWindow.StayOnTop);
            UpdateFormHideOnMouseOver(App.Settings.MainWindow.HideOnMouseOver);
            UpdateFormSnapToScreenEdges(App.Settings.MainWindow.SnapToScreenEdges);
            UpdateFormLockPosition(App.Settings.MainWindow.LockPosition);
        }

        /// <summary>
        /// Disposes the child dialogs, the engine, the notify icon and the menu before the designer
        /// container; base.Dispose still runs if any of these throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (aboutForm != null)
                    {
                        aboutForm.Dispose();
                    }

                    if (settingsForm != null)
                    {
                        settingsForm.Dispose();
                    }

                    if (engine != null)
                    {
                        engine.Dispose();
                    }

                    // Under Mono the notify icon and the menu do not join components.
                    mainNotifyIcon.Dispose();
                    mainContextMenuStrip.Dispose();

                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The engine is created only once the window loads, and it is connected to the widget
        /// control before Run starts it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            engine = new GameEngine(App);
            mainWidgetControl.Engine = engine;
            mainWidgetControl.RootWidget = engine.RootWidget;
            engine.Run();
        }

        /// <summary>
        /// Goes through every window of this process whose class name starts with WindowsForms and
        /// gives it the tool-window style, so windows other than this form are changed too.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            var windowFinder = new WindowFinder();

            foreach (var hWnd in windowFinder.FindProcessWindowHandles(WindowHelper.CurrentProcessId))
            {
                if (WindowHelper.GetWindowClassName(hWnd).StartsWith("WindowsForms"))
                {
                    SetToolWindowStyle(hWnd);
                }
            }
        }

        /// <summary>
        /// Location is saved only in the Normal state, so a minimized or maximized position never
        /// overwrites it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            try
            {
                if (WindowState == FormWindowState.Normal)
                {
                    App.Settings.MainWindow.Location = Location;
                }
            }
            finally
            {
                base.OnFormClosing(e);
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (engine != null)
            {
                engine.KeepFocus = Visible;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Keeps engine focus and the Hide item's enabled state in step with visibility.
            engine.KeepFocus = Visible;
            hideMenuItem.Enabled = Visible;
            UpdateMainNotifyIconVisible();
        }

        /// <summary>
        /// The icon shows when the setting forces it, or when the user has hidden the form rather
        /// than hover. During a hover hide formTimer is running, and formTimer_Tick restores the
        /// window.
        /// </summary>
        private void UpdateMainNotifyIconVisible()
        {
            mainNotifyIcon.Visible = App.Settings.AlwaysShowNotifyIcon || (!Visible && !formTimer.Enabled);
        }

        private void UpdateFormStayOnTop()
        {
            UpdateFormStayOnTop(App.Settings.MainWindow.StayOnTop);
        }

        private void UpdateFormStayOnTop(bool value)
        {
            TopMost = value;
            toggleStayOnTopMenuItem.Checked = value;
        }

        private void UpdateFormHideOnMouseOver()
        {
            UpdateFormHideOnMouseOver(App.Settings.MainWindow.HideOnMouseOver);
        }

        /// <summary>
        /// Only the check mark changes here; mainWidgetControl_MouseMove reads the setting on every
        /// move.
        /// </summary>
        private void UpdateFormHideOnMouseOver(bool value)
        {
            toggleHideOnMouseOverMenuItem.Checked = value;
        }

        private void UpdateFormSnapToScreenEdges()
        {
            UpdateFormSnapToScreenEdges(App.Settings.MainWindow.SnapToScreenEdges);
        }

        /// <summary>
        /// Turning snapping on moves the window to the edges at once; turning it off leaves the
        /// window where it is.
        /// </summary>
        private void UpdateFormSnapToScreenEdges(bool value)
        {
            toggleSnapToScreenEdgesMenuItem.Checked = value;

            if (value)
            {
                Location = FormHelper.SnapToScreenEdges(Location, Size);
            }
        }

        private void UpdateFormLockPosition()
        {
            UpdateFormLockPosition(App.Settings.MainWindow.LockPosition);
        }

        /// <summary>
        /// Only the check mark changes; the mouse handlers read LockPosition from settings each
        /// time.
        /// </summary>
        private void UpdateFormLockPosition(bool value)
        {
            toggleLockPositionMenuItem.Checked = value;
        }

        /// <summary>
        /// Replaces the window style with WS_VISIBLE alone, and only if that bit was already set,
        /// so every other style bit is cleared. The extended style is replaced with
        /// WS_EX_TOOLWINDOW alone.
        /// </summary>
        private static void SetToolWindowStyle(IntPtr windowHandle)
        {
            var style = WindowHelper.GetWindowLong(windowHandle, GWL_STYLE).ToInt32();
            style = (style & WS_VISIBLE) == WS_VISIBLE
                ? WS_VISIBLE : 0;

            WindowHelper.SetWindowLong(windowHandle, GWL_STYLE, new IntPtr(style));
            WindowHelper.SetWindowLong(windowHandle, GWL_EXSTYLE, new IntPtr(WS_EX_TOOLWINDOW));
        }

        #region Main Widget Control

        /// <summary>
        /// Space resets the world and F2 and S flip engine flags. R simulates a lost device, but
        /// only with a debugger attached and a graphics device present. Escape closes the form.
        /// Each engine change runs inside engine.LockWindow.
        /// </summary>
        private void mainWidgetControl_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Space
                case Keys.Space:
                {
                    engine.LockWindow(() => engine.ResetWorld());
                    break;
                }

                #region DEBUG

                case Keys.F2:
                {
                    engine.LockWindow(() => engine.ShowDebugInformation = !engine.ShowDebugInformation);
                    break;
                }

                case Keys.S:
                {
                    engine.LockWindow(() => engine.ForceGenerateMarineSnow = !engine.ForceGenerateMarineSnow);
                    break;
                }

                case Keys.R:
                {
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        engine.LockWindow(() =>
                            {
                                if (engine.GraphicsDevice != null)
                                {
                                    engine.GraphicsDevice.DoDeviceLost();
                                }
                            });
                    }

                    break;
                }

                #endregion DEBUG

                // Escape
                case Keys.Escape:
                {
                    Close();
                    break;
                }
            }
        }

        private void mainWidgetControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Holding Shift skips hide-on-hover so the window can still be reached. The timer
            // starts before the form hides because OnVisibleChanged reads formTimer.Enabled and
            // must keep the notify icon off.
            if (App.Settings.MainWindow.HideOnMouseOver && ((Control.ModifierKeys & Keys.Shift) != Keys.Shift))
            {
                formTimer.Start();
                Visible = false;
                return;
            }

            if (e.Button == MouseButtons.Left && (!App.Settings.MainWindow.LockPosition))
            {
               // Example: with Left at 100, a captured X of 10 and the cursor now at e.X 25 inside
               // the control, the form moves to Left 115, so the grabbed point stays under the
               // cursor.
               var p = new Point(Left - mouseCapturedPoint.X + e.X,
                   Top - mouseCapturedPoint.Y + e.Y);

                if (App.Settings.MainWindow.SnapToScreenEdges)
                {
                    p = FormHelper.SnapToScreenEdges(p, Size);
                }

                Location = p;
            }
        }
    
        private void mainWidgetControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Records the grab point only when a drag is allowed; MouseMove does the actual
            // moving.
            if (e.Button == MouseButtons.Left && (!App.Settings.MainWindow.LockPosition))
            {
                mouseCapturedPoint = e.Location;
            }
        }

        #endregion Main Widget Control

        #region Menu Items

        private void hideMenuItem_Click(object sender, EventArgs e)
        {
            Visible = false;
        }

        private void toggleStayOnTopMenuItem_Click(object sender, EventArgs e)
        {
            App.Settings.MainWindow.StayOnTop = !App.Settings.MainWindow.StayOnTop;
            UpdateFormStayOnTop();
        }

        private void toggleHideOnMouseOverMenuItem_Click(object sender, EventArgs e)
        {
            App.Settings.MainWindow.HideOnMouseOver = !App.Settings.MainWindow.HideOnMouseOver;
            UpdateFormHideOnMouseOver();
        }

        private void toggleSnapToScreenEdgesMenuItem_Click(object sender, EventArgs e)
        {
            App.Settings.MainWindow.SnapToScreenEdges = !App.Settings.MainWindow.SnapToScreenEdges;
            UpdateFormSnapToScreenEdges();
        }

        private void toggleLockPositionMenuItem_Click(object sender, EventArgs e)
        {
            App.Settings.MainWindow.LockPosition = !App.Settings.MainWindow.LockPosition;
            UpdateFormLockPosition();
        }

        private void showSettingsMenuItem_Click(object sender, EventArgs e)
        {
            // The field guards against a second settings dialog. On OK the engine reloads its
            // settings and the icon is refreshed, since the always-show option may have changed.
            // Either way the dialog is disposed and the field cleared.
            if (settingsForm != null)
            {
                settingsForm.Activate();
                return;
            }

            settingsForm = new SettingsForm(App) { Font = Font };

            if (settingsForm.ShowDialog(this) == DialogResult.OK)
            {
                engine.UpdateSettings();
                
                UpdateMainNotifyIconVisible();
            }

            settingsForm.Dispose();
            settingsForm = null;
        }

        private void openManualMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the English manual by default and the Japanese one for a ja UI culture. If that
            // file is not in the working directory, nothing happens.
            var manual = "Readme_en.html";
            var culture = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            switch (culture)
            {
                case "ja":
                {
                    manual = "Readme_ja.html";
                    break;
                }
            }

            var path = System.IO.Path.Combine(App.WorkingDirectory, manual);

            if (System.IO.File.Exists(path))
            {
                ShellHelper.Execute(path);
            }
        }

        private void aboutMenuItem_Click(object sender, EventArgs e)
        {
            if (aboutForm != null)
            {
                aboutForm.Activate();
                return;
            }

            aboutForm = new AboutForm(App)
            {
                Font = Font,
                Text = UIText.About,
                CloseButtonText = UIText.Close
            };

            aboutForm.ShowDialog(this);
            aboutForm.Dispose();
            aboutForm = null;
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void mainNotifyIcon_MouseDown(object sender, MouseEventArgs e)
        {
            // A left click restores and activates the form; the context menu comes through the
            // ContextMenuStrip assigned in InitializeComponent.
            if (e.Button == MouseButtons.Left)
            {
                Visible = true;
                Activate();
            }
        }

        private void formTimer_Tick(object sender, EventArgs e)
        {
            // Runs every 2000 ms while a hover hide is active. Bounds and MousePosition are both
            // in screen coordinates, so the form stays hidden until the cursor leaves its area.
            // The timer is stopped before the form shows, so the icon check sees it as stopped.
            if (!Bounds.Contains(Control.MousePosition))
            {
                formTimer.Stop();
                Visible = true;
            }
        }

        #endregion Menu Items

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private NotifyIcon mainNotifyIcon;
        private ContextMenuStrip mainContextMenuStrip;
        private ToolStripMenuItem toggleStayOnTopMenuItem;
        private ToolStripMenuItem toggleHideOnMouseOverMenuItem;
        private ToolStripSeparator mainContextMenuSeparator1;
        private ToolStripMenuItem aboutMenuItem;
        private ToolStripSeparator mainContextMenuSeparator2;
        private ToolStripMenuItem exitMenuItem;
        private PeltaRia.UI.Widgets.ToyboxGraphics.WidgetControl mainWidgetControl;
        /// <summary>
        /// Ticks every 2000 ms and is started only by a hover hide.
        /// </summary>
        private System.Windows.Forms.Timer formTimer;
        private ToolStripMenuItem toggleSnapToScreenEdgesMenuItem;
        private ToolStripMenuItem hideMenuItem;
        private ToolStripSeparator mainContextMenuSeparator3;
        private ToolStripMenuItem openManualMenuItem;
        private ToolStripSeparator mainContextMenuSeparator4;
        private ToolStripMenuItem toggleLockPositionMenuItem;
        private ToolStripMenuItem showSettingsMenuItem;

        /// <summary>
        /// Designer setup: one context menu serves both the notify icon and the widget control. The
        /// form has no border, no taskbar entry and no automatic scaling, and its text and layout
        /// come from resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainNotifyIcon = new NotifyIcon(this.components);
            this.mainContextMenuStrip = new ContextMenuStrip(this.components);
            this.hideMenuItem = new ToolStripMenuItem();
            this.mainContextMenuSeparator1 = new ToolStripSeparator();
            this.toggleStayOnTopMenuItem = new ToolStripMenuItem();
            this.toggleHideOnMouseOverMenuItem = new ToolStripMenuItem();
            this.toggleSnapToScreenEdgesMenuItem = new ToolStripMenuItem();
            this.toggleLockPositionMenuItem = new ToolStripMenuItem();
            this.mainContextMenuSeparator2 = new ToolStripSeparator();
            this.showSettingsMenuItem = new ToolStripMenuItem();
            this.mainContextMenuSeparator3 = new ToolStripSeparator();
            this.openManualMenuItem = new ToolStripMenuItem();
            this.aboutMenuItem = new ToolStripMenuItem();
            this.mainContextMenuSeparator4 = new ToolStripSeparator();
            this.exitMenuItem = new ToolStripMenuItem();
            this.mainWidgetControl = new PeltaRia.UI.Widgets.ToyboxGraphics.WidgetControl();
            this.formTimer = new System.Windows.Forms.Timer(this.components);
            this.mainContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainNotifyIcon
            // 
            this.mainNotifyIcon.ContextMenuStrip = this.mainContextMenuStrip;
            this.mainNotifyIcon.MouseDown += new MouseEventHandler(this.mainNotifyIcon_MouseDown);
            // 
            // mainContextMenuStrip
            // 
            this.mainContextMenuStrip.Items.AddRange(new ToolStripItem[]
            {
                this.hideMenuItem,
                this.mainContextMenuSeparator1,
                this.toggleStayOnTopMenuItem,
                this.toggleHideOnMouseOverMenuItem,
                this.toggleSnapToScreenEdgesMenuItem,
                this.toggleLockPositionMenuItem,
                this.mainContextMenuSeparator2,
                this.showSettingsMenuItem,
                this.mainContextMenuSeparator3,
                this.openManualMenuItem,
                this.aboutMenuItem,
                this.mainContextMenuSeparator4,
                this.exitMenuItem
            });
            this.mainContextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.mainContextMenuStrip, "mainContextMenuStrip");
            // 
            // hideMenuItem
            // 
            this.hideMenuItem.Name = "hideMenuItem";
            resources.ApplyResources(this.hideMenuItem, "hideMenuItem");
            this.hideMenuItem.Click += new EventHandler(this.hideMenuItem_Click);
            // 
            // mainContextMenuSeparator1
            // 
            this.mainContextMenuSeparator1.Name = "mainContextMenuSeparator1";
            resources.ApplyResources(this.mainContextMenuSeparator1, "mainContextMenuSeparator1");
            // 
            // toggleStayOnTopMenuItem
            // 
            this.toggleStayOnTopMenuItem.Name = "toggleStayOnTopMenuItem";
            resources.ApplyResources(this.toggleStayOnTopMenuItem, "toggleStayOnTopMenuItem");
            this.toggleStayOnTopMenuItem.Click += new EventHandler(this.toggleStayOnTopMenuItem_Click);
            // 
            // toggleHideOnMouseOverMenuItem
            // 
            this.toggleHideOnMouseOverMenuItem.Name = "toggleHideOnMouseOverMenuItem";
            resources.ApplyResources(this.toggleHideOnMouseOverMenuItem, "toggleHideOnMouseOverMenuItem");
            this.toggleHideOnMouseOverMenuItem.Click += new EventHandler(this.toggleHideOnMouseOverMenuItem_Click);
            // 
            // toggleSnapToScreenEdgesMenuItem
            // 
            this.toggleSnapToScreenEdgesMenuItem.Name = "toggleSnapToScreenEdgesMenuItem";
            resources.ApplyResources(this.toggleSnapToScreenEdgesMenuItem, "toggleSnapToScreenEdgesMenuItem");
            this.toggleSnapToScreenEdgesMenuItem.Click += new EventHandler(this.toggleSnapToScreenEdgesMenuItem_Click);
            // 
            // toggleLockPositionMenuItem
            // 
            this.toggleLockPositionMenuItem.Name = "toggleLockPositionMenuItem";
            resources.ApplyResources(this.toggleLockPositionMenuItem, "toggleLockPositionMenuItem");
            this.toggleLockPositionMenuItem.Click += new EventHandler(this.toggleLockPositionMenuItem_Click);
            // 
            // mainContextMenuSeparator2
            // 
            this.mainContextMenuSeparator2.Name = "mainContextMenuSeparator2";
            resources.ApplyResources(this.mainContextMenuSeparator2, "mainContextMenuSeparator2");
            // 
            // showSettingsMenuItem
            // 
            this.showSettingsMenuItem.Name = "showSettingsMenuItem";
            resources.ApplyResources(this.showSettingsMenuItem, "showSettingsMenuItem");
            this.showSettingsMenuItem.Click += new EventHandler(this.showSettingsMenuItem_Click);
            // 
            // mainContextMenuSeparator3
            // 
            this.mainContextMenuSeparator3.Name = "mainContextMenuSeparator3";
            resources.ApplyResources(this.mainContextMenuSeparator3, "mainContextMenuSeparator3");
            // 
            // openManualMenuItem
            // 
            this.openManualMenuItem.Name = "openManualMenuItem";
            resources.ApplyResources(this.openManualMenuItem, "openManualMenuItem");
            this.openManualMenuItem.Click += new EventHandler(this.openManualMenuItem_Click);
            // 
            // aboutMenuItem
            // 
            this.aboutMenuItem.Name = "aboutMenuItem";
            resources.ApplyResources(this.aboutMenuItem, "aboutMenuItem");
            this.aboutMenuItem.Click += new EventHandler(this.aboutMenuItem_Click);
            // 
            // mainContextMenuSeparator4
            // 
            this.mainContextMenuSeparator4.Name = "mainContextMenuSeparator4";
            resources.ApplyResources(this.mainContextMenuSeparator4, "mainContextMenuSeparator4");
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            resources.ApplyResources(this.exitMenuItem, "exitMenuItem");
            this.exitMenuItem.Click += new EventHandler(this.exitMenuItem_Click);
            // 
            // mainWidgetControl
            // 
            this.mainWidgetControl.ContextMenuStrip = this.mainContextMenuStrip;
            resources.ApplyResources(this.mainWidgetControl, "mainWidgetControl");
            this.mainWidgetControl.Name = "mainWidgetControl";
            this.mainWidgetControl.MouseMove += new MouseEventHandler(this.mainWidgetControl_MouseMove);
            this.mainWidgetControl.MouseDown += new MouseEventHandler(this.mainWidgetControl_MouseDown);
            this.mainWidgetControl.KeyDown += new KeyEventHandler(this.mainWidgetControl_KeyDown);
            // 
            // formTimer
            // 
            this.formTimer.Interval = 2000;
            this.formTimer.Tick += new EventHandler(this.formTimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mainWidgetControl);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.mainContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
