using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PeltaRia.Games.Torrevan;
using PeltaRia.Games.Torrevan.Core;
using PeltaRia.Games.Torrevan.UI;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Toybox.Graphics;
using PeltaRia.UI.Widgets.ToyboxGraphics;
using Xunit;

namespace Torrevan.Tests
{
    /// <summary>
    /// The program as Main runs it: App with a settings file of its own, MainForm shown, its engine running frames
    /// on the Windows Forms timer while the test pumps the messages.
    /// </summary>
    internal sealed class RunningProgram : IDisposable
    {
        public readonly string SettingsPath = Path.Combine(Path.GetTempPath(), "Torrevan.Tests." + Guid.NewGuid().ToString("N"), "Settings.dat");
        public readonly App App;
        public readonly MainForm Form;

        /// <param name="settingsPath">The settings file of an earlier run, or null for a new one.</param>
        public RunningProgram(string settingsPath = null)
        {
            this.SettingsPath = settingsPath ?? this.SettingsPath;
            Directory.CreateDirectory(Path.GetDirectoryName(this.SettingsPath));
            this.App = new App(this.SettingsPath);
            this.Form = new MainForm(this.App);
            this.Form.Show();
        }

        public GameEngine Engine { get { return Get<GameEngine>(this.Form, "engine"); } }
        public List<Unit> Units { get { return Get<List<Unit>>(this.Engine, "units"); } }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>Pumps messages until the engine has drawn <paramref name="count"/> more frames.</summary>
        public void WaitFrames(int count)
        {
            int target = this.Engine.FrameTimer.FrameCount + count;
            var watch = Stopwatch.StartNew();
            while (this.Engine.FrameTimer.FrameCount < target)
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "no frame");
                Application.DoEvents();
                Thread.Sleep(1);
            }
        }

        /// <summary>Runs the message loop for a time, as Application.Run does in Main (its timers fire in steps of about
        /// 15.6 ms, not as often as a loop of DoEvents lets them).</summary>
        public void Pump(int milliseconds)
        {
            var loop = new ApplicationContext();
            using (var stop = new System.Windows.Forms.Timer { Interval = milliseconds })
            {
                stop.Tick += (sender, e) => loop.ExitThread();
                stop.Start();
                Application.Run(loop);
            }
        }

        /// <summary>Raises an event of a control or component through its protected On* method, as Windows Forms does.</summary>
        public static void Raise(object target, string method, EventArgs e)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { e });
        }

        /// <summary>Raises the key down of the main widget control as Windows Forms does.</summary>
        public void Press(Keys key)
        {
            Raise(Get<WidgetControl>(this.Form, "mainWidgetControl"), "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>Raises a mouse event (OnMouseDown, OnMouseMove, ...) of the main widget control at a point of it.</summary>
        public void Mouse(string method, MouseButtons button, int x, int y)
        {
            Raise(Get<WidgetControl>(this.Form, "mainWidgetControl"), method, new MouseEventArgs(button, 1, x, y, 0));
        }

        /// <summary>Clicks an item of the main window's context menu.</summary>
        public void Click(string menuItem)
        {
            Get<ToolStripMenuItem>(this.Form, menuItem).PerformClick();
        }

        /// <summary>Clicks a menu item that shows a modal dialog, and runs <paramref name="action"/> on the dialog once it
        /// is shown; the action ends by closing it. A failure closes the dialog and is thrown here.</summary>
        public void Click<T>(string menuItem, Action<T> action) where T : Form
        {
            Exception failure = null;
            var timer = new System.Windows.Forms.Timer { Interval = 10 };
            timer.Tick += (sender, e) =>
            {
                var dialog = Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible);
                if (dialog == null) return;
                timer.Stop();
                try { action(dialog); }
                catch (Exception error) { failure = error; dialog.Close(); }
            };
            timer.Start();
            Click(menuItem);
            timer.Dispose();
            if (failure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        public void Dispose()
        {
            this.Form.Dispose();
            if (Directory.Exists(Path.GetDirectoryName(this.SettingsPath))) Directory.Delete(Path.GetDirectoryName(this.SettingsPath), true);
        }
    }

    public class ProgramTests
    {
        // The window opens, the settings start counting, the engine runs frames.
        [Fact]
        public void StartRunsFrames()
        {
            using (var program = new RunningProgram())
            {
                Assert.False(program.App.HasSettings);
                Assert.Equal(1, program.App.Settings.StartupCount);
                program.WaitFrames(3);
                Assert.True(program.Form.Visible);
            }
        }

        // One frame moves every unit and draws the units with frames of Resources\Texture.pack.
        [Fact]
        public void AFrameMovesTheUnitsAndDrawsTheirFrames()
        {
            using (var program = new RunningProgram())
            {
                program.WaitFrames(1);
                program.Units.First(unit => unit.UnitType == UnitType.Jellyfish).Position = new Vector2(0, 0); // on screen whatever the seed
                var before = program.Units.ToDictionary(unit => unit, unit => unit.Position);
                program.WaitFrames(1);
                Assert.All(program.Units, unit => Assert.NotEqual(before[unit], unit.Position));

                var engine = program.Engine;
                var animations = RunningProgram.Get<AnimationManager>(engine, "animations");
                var frames = new[] { "jelly1", "jelly2", "jelly3", "jelly4", "bubble1", "snow1" }
                    .SelectMany(key => Enumerable.Range(0, 8).Select(index => animations.FindFrame(key, index)).TakeWhile(frame => frame != null))
                    .Select(frame => frame.Bounds).ToList();
                var unitTexture = RunningProgram.Get<Texture>(engine, "unitTexture");

                // The frame's sprites, as SpriteBuffer.Render handed them to the device (it keeps the memory):
                // the background first, then one sprite for each unit on screen.
                var sprites = engine.GraphicsDevice.DebugInformation.SpriteCount;
                Assert.InRange(sprites, 2, 1 + program.Units.Count(unit => unit.IsAlive));
                var spriteBuffer = RunningProgram.Get<SpriteBuffer>(engine, "spriteBuffer");
                for (int i = 1; i < sprites; i++)
                {
                    Assert.Contains(TestDevice.Source(spriteBuffer, i, unitTexture), frames);
                }
            }
        }

        // A jellyfish that dies comes back with the frames of the key it drew.
        [Fact]
        public void AResetJellyfishTakesTheFramesOfItsNewKey()
        {
            using (var program = new RunningProgram())
            {
                var animations = RunningProgram.Get<AnimationManager>(program.Engine, "animations");
                var jellyfish = program.Units.First(unit => unit.UnitType == UnitType.Jellyfish);
                var keys = new HashSet<string>();
                for (int i = 0; i < 20; i++)
                {
                    jellyfish.Life = 0;
                    program.WaitFrames(1);
                    keys.Add(jellyfish.AnimationKey);
                    Assert.Same(animations.FindFrameSet(jellyfish.AnimationKey), jellyfish.Animation.FrameSet);
                }
                Assert.True(keys.Count > 1);
            }
        }

        // Space resets the world: a new set of units.
        [Fact]
        public void SpaceResetsTheWorld()
        {
            using (var program = new RunningProgram())
            {
                var before = program.Units.ToList();
                program.Press(Keys.Space);
                Assert.Equal(16 + 64 + 32, program.Units.Count);
                Assert.Empty(program.Units.Intersect(before));
                program.WaitFrames(1);
            }
        }

        // F2 shows the debug overlay (bars and text) in every frame, and hides it again.
        [Fact]
        public void F2ShowsTheDebugOverlay()
        {
            using (var program = new RunningProgram())
            {
                var engine = program.Engine;
                program.WaitFrames(1);
                int plain = engine.GraphicsDevice.DebugInformation.SpriteCount;

                program.Press(Keys.F2);
                Assert.True(engine.ShowDebugInformation);
                Assert.All(engine.RootWidget.Children, bar => Assert.True(bar.Visible));
                for (int i = 0; i < 2; i++)
                {
                    // The sprite buffer is rebuilt in every frame, so every frame draws the widgets again.
                    program.WaitFrames(1);
                    Assert.True(engine.GraphicsDevice.DebugInformation.SpriteCount > plain + 10);
                }

                program.Press(Keys.F2);
                Assert.False(engine.ShowDebugInformation);
                Assert.All(engine.RootWidget.Children, bar => Assert.False(bar.Visible));
            }
        }

        // S forces marine snow: once the bubbles are gone no new ones come and the marine snow falls; S again
        // brings the bubbles back.
        [Fact]
        public void SForcesMarineSnow()
        {
            using (var program = new RunningProgram())
            {
                program.WaitFrames(1);
                var bubbles = program.Units.Where(unit => unit.UnitType == UnitType.Bubble).ToList();
                var snow = program.Units.Where(unit => unit.UnitType == UnitType.MarineSnow).ToList();
                program.Press(Keys.S);
                bubbles.ForEach(unit => unit.Life = 0);     // risen off the screen
                program.WaitFrames(1);
                Assert.All(bubbles, unit => Assert.False(unit.IsAlive));
                Assert.All(snow, unit => Assert.True(unit.IsAlive));

                program.Press(Keys.S);
                program.WaitFrames(1);
                Assert.All(bubbles, unit => Assert.True(unit.IsAlive));
            }
        }

        // A lost device (what R does under a debugger) is reset in the next frame, which is drawn.
        [Fact]
        public void ALostDeviceIsResetInTheNextFrame()
        {
            using (var program = new RunningProgram())
            {
                var engine = program.Engine;
                program.WaitFrames(1);
                bool reset = false;
                engine.GraphicsDevice.Resized += (sender, e) => reset = true;
                engine.LockWindow(() => engine.GraphicsDevice.DoDeviceLost());
                program.WaitFrames(1);
                Assert.True(reset);
                Assert.Equal(GraphicsDeviceState.Idle, engine.GraphicsDevice.State);
            }
        }

        // Esc closes the window, which keeps its location and lets go of the engine, the notification icon and the
        // menu (left to the finalizer, they end the process badly); Main then saves the settings, and the next start
        // reads them back.
        [Fact]
        public void EscClosesAndTheSettingsAreSaved()
        {
            using (var program = new RunningProgram())
            {
                var engine = program.Engine;
                var menu = RunningProgram.Get<ContextMenuStrip>(program.Form, "mainContextMenuStrip");
                bool iconDisposed = false;
                RunningProgram.Get<NotifyIcon>(program.Form, "mainNotifyIcon").Disposed += (sender, e) => iconDisposed = true;
                program.Form.Location = new System.Drawing.Point(123, 45);
                program.Press(Keys.Escape);
                Assert.True(program.Form.IsDisposed);
                Assert.Throws<ObjectDisposedException>(() => engine.GraphicsDevice.CheckCurrentState());
                Assert.True(iconDisposed);
                Assert.True(menu.IsDisposed);   // Mono's ToolStrip raises no Disposed

                program.App.SaveSettings();
                using (var next = new RunningProgram(program.SettingsPath))
                {
                    Assert.True(next.App.HasSettings);
                    Assert.Equal(2, next.App.Settings.StartupCount);
                    Assert.Equal(new System.Drawing.Point(123, 45), next.Form.Location);
                }
            }
        }

        // The settings go through a data-chunk document and come back.
        [Fact]
        public void SettingsRoundTrip()
        {
            var settings = new Settings { StartupCount = 7, TotalUptime = TimeSpan.FromSeconds(3600), FramesPerSecond = 60, AlwaysShowNotifyIcon = false };
            settings.MainWindow.Location = new System.Drawing.Point(-5, 300);
            settings.MainWindow.StayOnTop = true;
            settings.MainWindow.LockPosition = true;
            var loaded = SaveAndLoad(settings);
            Assert.Equal(7, loaded.StartupCount);
            Assert.Equal(TimeSpan.FromSeconds(3600), loaded.TotalUptime);
            Assert.Equal(60, loaded.FramesPerSecond);
            Assert.False(loaded.AlwaysShowNotifyIcon);
            Assert.Equal(new System.Drawing.Point(-5, 300), loaded.MainWindow.Location);
            Assert.True(loaded.MainWindow.StayOnTop);
            Assert.False(loaded.MainWindow.HideOnMouseOver);
            Assert.False(loaded.MainWindow.SnapToScreenEdges);
            Assert.True(loaded.MainWindow.LockPosition);
        }

        static Settings SaveAndLoad(Settings settings)
        {
            var stream = new MemoryStream();
            settings.Save(stream);
            var loaded = new Settings();
            loaded.Load(new MemoryStream(stream.ToArray()));
            return loaded;
        }

        [Fact]
        public void AFrameRateOutside30To60FallsBackTo30()
        {
            Assert.Equal(30, SaveAndLoad(new Settings { FramesPerSecond = 61 }).FramesPerSecond);
        }

        [Fact]
        public void ADamagedDocumentKeepsWhatWasRead()
        {
            var stream = new MemoryStream();
            new Settings { StartupCount = 7 }.Save(stream);
            var data = stream.ToArray();
            data[data.Length - 11] = (byte)'X';   // the footer "<Xettings" does not close "Settings"
            var loaded = new Settings();
            loaded.Load(new MemoryStream(data));
            Assert.Equal(7, loaded.StartupCount);
        }

        // KeepFocus: MainForm sets it to Visible, so a hidden window draws no frames; shown again, it goes on.
        [Fact]
        public void AHiddenWindowDrawsNoFrames()
        {
            using (var program = new RunningProgram())
            {
                program.WaitFrames(1);
                program.Form.Visible = false;
                int count = program.Engine.FrameTimer.FrameCount;
                program.Pump(300);
                Assert.Equal(count, program.Engine.FrameTimer.FrameCount);
                program.Form.Visible = true;
                program.WaitFrames(1);
            }
        }

        // P1, P12: the frames keep to the set rate (each frame moves the world by a frame time): at 60 about twice as
        // many frames run as at 30 in the same time. A loaded machine gives fewer timer ticks, down to about 1.4 times
        // as many; frames that wait out the timer's steps run at 1.1 to 1.2 times.
        [Fact]
        public void FramesKeepToTheSetRate()
        {
            using (var program = new RunningProgram())
            {
                int Count(int framesPerSecond)
                {
                    program.App.Settings.FramesPerSecond = framesPerSecond;
                    program.Engine.UpdateSettings();
                    program.WaitFrames(1);
                    int start = program.Engine.FrameTimer.FrameCount;
                    program.Pump(1500);
                    return program.Engine.FrameTimer.FrameCount - start;
                }

                double ratio = (double)Count(60) / Count(30);
                Assert.InRange(ratio, 1.3, 2.3);
            }
        }
    }
}
