using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PeltaRia.Games.Torrevan;
using PeltaRia.Games.Torrevan.UI;
using PeltaRia.WindowsForms;
using Xunit;

namespace Torrevan.Tests
{
    /// <summary>
    /// The main window's jobs, driven through MainForm's control, menu, notification icon, timer and dialogs.
    /// </summary>
    public class WindowTests
    {
        static T Get<T>(object target, string field)
        {
            return RunningProgram.Get<T>(target, field);
        }

        // A drag with the left button moves the window with the mouse; with snapping it stops at the working
        // area's edge; with the position locked it stays.
        [Fact]
        public void DraggingMovesTheWindow()
        {
            using (var program = new RunningProgram())
            {
                var area = Screen.FromControl(program.Form).WorkingArea;
                program.Form.Location = new Point(area.X + 100, area.Y + 100);
                Action<int, int> drag = (x, y) =>
                {
                    program.Mouse("OnMouseDown", MouseButtons.Left, 10, 10);
                    program.Mouse("OnMouseMove", MouseButtons.Left, x, y);
                    program.Mouse("OnMouseUp", MouseButtons.Left, x, y);
                };

                drag(30, 25);
                Assert.Equal(new Point(area.X + 120, area.Y + 115), program.Form.Location);

                program.Click("toggleSnapToScreenEdgesMenuItem");
                drag(-300, 10);
                Assert.Equal(new Point(area.X, area.Y + 115), program.Form.Location);

                program.Click("toggleLockPositionMenuItem");
                drag(50, 50);
                Assert.Equal(new Point(area.X, area.Y + 115), program.Form.Location);
            }
        }

        // With HideOnMouseOver the window hides when the mouse moves over it and starts the form timer, whose tick
        // leaves it hidden while the mouse is inside the window's bounds and shows it again once the mouse has left.
        [Fact]
        public void HideOnMouseOverHidesUntilTheMouseHasLeft()
        {
            using (var program = new RunningProgram())
            {
                var timer = Get<System.Windows.Forms.Timer>(program.Form, "formTimer");
                program.Click("toggleHideOnMouseOverMenuItem");
                program.Mouse("OnMouseMove", MouseButtons.None, 10, 10);
                Assert.False(program.Form.Visible);
                Assert.True(timer.Enabled);

                program.Form.Location = Control.MousePosition - new Size(10, 10);
                RunningProgram.Raise(timer, "OnTick", EventArgs.Empty);
                Assert.False(program.Form.Visible);
                Assert.True(timer.Enabled);

                program.Form.Location = Control.MousePosition + new Size(10, 10);
                RunningProgram.Raise(timer, "OnTick", EventArgs.Empty);
                Assert.True(program.Form.Visible);
                Assert.False(timer.Enabled);
            }
        }

        // Each toggle flips its setting and its check mark, and back; stay on top makes the window topmost,
        // snapping pulls a window that sticks out over an edge into the working area.
        [Fact]
        public void MenuTogglesFlipTheirSettings()
        {
            using (var program = new RunningProgram())
            {
                var window = program.App.Settings.MainWindow;
                var toggles = new (string Item, Func<bool> Setting)[]
                {
                    ("toggleStayOnTopMenuItem", () => window.StayOnTop),
                    ("toggleHideOnMouseOverMenuItem", () => window.HideOnMouseOver),
                    ("toggleSnapToScreenEdgesMenuItem", () => window.SnapToScreenEdges),
                    ("toggleLockPositionMenuItem", () => window.LockPosition),
                };
                var area = Screen.FromControl(program.Form).WorkingArea;
                program.Form.Location = new Point(area.X - 40, area.Y + 30);

                foreach (bool on in new[] { true, false })
                {
                    foreach (var toggle in toggles)
                    {
                        program.Click(toggle.Item);
                        Assert.Equal(on, toggle.Setting());
                        Assert.Equal(on, Get<ToolStripMenuItem>(program.Form, toggle.Item).Checked);
                    }
                    Assert.Equal(on, program.Form.TopMost);
                    Assert.Equal(new Point(area.X, area.Y + 30), program.Form.Location);
                }
            }
        }

        // Hide hides the window and a left click on the notification icon shows it again. The icon shows while
        // the window is hidden, and also while it is shown when AlwaysShowNotifyIcon is set.
        [Fact]
        public void HideAndTheNotificationIcon()
        {
            using (var program = new RunningProgram())
            {
                var icon = Get<NotifyIcon>(program.Form, "mainNotifyIcon");
                Assert.True(icon.Visible);
                program.App.Settings.AlwaysShowNotifyIcon = false;

                program.Click("hideMenuItem");
                Assert.False(program.Form.Visible);
                Assert.False(Get<ToolStripMenuItem>(program.Form, "hideMenuItem").Enabled);
                Assert.True(icon.Visible);

                RunningProgram.Raise(icon, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.True(program.Form.Visible);
                Assert.False(icon.Visible);
            }
        }

        // The settings dialog shows the current values; OK writes them and the engine takes the frame rate (the
        // icon goes, as the window is shown); Cancel leaves them.
        [Fact]
        public void SettingsDialogOkAppliesAndCancelLeaves()
        {
            using (var program = new RunningProgram())
            {
                var settings = program.App.Settings;
                foreach (var ok in new[] { true, false })
                {
                    program.Click<SettingsForm>("showSettingsMenuItem", dialog =>
                    {
                        var notifyIcon = Get<CheckBox>(dialog, "alwaysShowNotifyIconCheckBox");
                        var frameRate = Get<ComboBox>(dialog, "fpsComboBox");
                        Assert.Equal(ok, notifyIcon.Checked);
                        Assert.Equal(ok ? 0 : 1, frameRate.SelectedIndex);
                        notifyIcon.Checked = !notifyIcon.Checked;
                        frameRate.SelectedIndex = 1 - frameRate.SelectedIndex;
                        Get<Button>(dialog, ok ? "applyButton" : "cancelButton").PerformClick();
                    });
                    Assert.False(settings.AlwaysShowNotifyIcon);
                    Assert.Equal(60, settings.FramesPerSecond);
                    Assert.Equal(60, program.Engine.FrameTimer.TargetFramesPerSecond);
                    Assert.False(Get<NotifyIcon>(program.Form, "mainNotifyIcon").Visible);
                }
                program.WaitFrames(1);
            }
        }

        // Open manual hands Readme_en.html beside the program to the shell (xdg-open under Mono; a stand-in here
        // writes down what it was given), Readme_ja.html for a Japanese UI culture.
        [Fact]
        public void OpenManualOpensTheReadmeForTheCulture()
        {
            var bin = Path.Combine(Path.GetTempPath(), "Torrevan.Tests." + Guid.NewGuid().ToString("N"));
            var opened = Path.Combine(bin, "opened");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + opened + ".tmp && mv " + opened + ".tmp " + opened + "\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            var culture = Thread.CurrentThread.CurrentUICulture;
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                using (var program = new RunningProgram())
                {
                    foreach (var name in new[] { "en-US", "ja-JP" })
                    {
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
                        program.Click("openManualMenuItem");
                        var watch = Stopwatch.StartNew();
                        while (!File.Exists(opened))
                        {
                            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "not opened");
                            Thread.Sleep(10);
                        }
                        var readme = Path.Combine(program.App.WorkingDirectory, "Readme_" + name.Substring(0, 2) + ".html");
                        Assert.Equal(readme, File.ReadAllText(opened).TrimEnd('\n'));
                        Assert.Contains("<title>Torrevan</title>", File.ReadAllText(readme));
                        File.Delete(opened);
                    }
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(bin, true);
            }
        }

        // About shows the caption (title and version) and the copyright from the entry assembly's attributes,
        // titled About, with the Close button, which closes it.
        [Fact]
        public void AboutShowsTheProgramAndCloses()
        {
            using (var program = new RunningProgram())
            {
                var entry = Assembly.GetEntryAssembly();
                var caption = entry.GetCustomAttribute<AssemblyTitleAttribute>().Title + " " + entry.GetName().Version;
                var copyright = entry.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright;
                AboutForm about = null;
                program.Click<AboutForm>("aboutMenuItem", dialog =>
                {
                    about = dialog;
                    var controls = dialog.Controls[0].Controls;
                    Assert.Equal("About", dialog.Text);
                    Assert.Equal(caption + Environment.NewLine + copyright, controls.OfType<Label>().Single().Text);
                    var close = controls.OfType<Button>().Single();
                    Assert.Equal("Close", close.Text);
                    close.PerformClick();
                });
                Assert.True(about.IsDisposed);
                Assert.Null(Get<AboutForm>(program.Form, "aboutForm"));
            }
        }

        // The rules these rest on.

        // The frame-rate list holds 30 and 60; a rate that is neither selects the first.
        [Fact]
        public void ARateThatIsNoItemSelectsTheFirst()
        {
            var app = new App(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Settings.dat"));
            app.Settings.FramesPerSecond = 45;
            using (var dialog = new SettingsForm(app))
            {
                var frameRate = Get<ComboBox>(dialog, "fpsComboBox");
                Assert.Equal("Low  (30fps)", frameRate.GetItemText(frameRate.SelectedItem));
                Assert.Equal(new[] { 30, 60 }, frameRate.Items.Cast<CustomItem<int>>().Select(item => item.Data));
            }
        }
    }
}
