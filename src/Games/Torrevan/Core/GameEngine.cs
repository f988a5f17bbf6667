/*
 * Runs an underwater scene of jellyfish, bubbles and marine snow on GameEngineBase. The
 * constructor sets up the sprite buffer, font and debug widgets, opens the texture pack with its
 * animation table, and builds the world; Load and Unload create and dispose device resources, and
 * UpdateFrame and RenderFrame hand off to Update and Render. All units sit in one list that Update
 * moves by a fixed time step and Render sorts by depth before drawing into the shared sprite
 * buffer. Two pairs of Timer objects switch bubble and snow generation on and off in cycles, and
 * the two CanGenerate properties keep bubbles from respawning while snow is on and hold snow back
 * while any bubble is alive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime;
using System.Windows.Forms;
using PeltaRia.Collections;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.MersenneTwister;
using PeltaRia.Text;
using PeltaRia.Toybox.Framework;
using PeltaRia.Toybox.Graphics;
using PeltaRia.Toybox.Graphics.Text;
using PeltaRia.Toybox.IO;
using PeltaRia.UI.Widgets;
using PeltaRia.UI.Widgets.ToyboxGraphics;

namespace PeltaRia.Games.Torrevan.Core
{

    internal class GameEngine : GameEngineBase
    {

        private SpriteBuffer spriteBuffer;
        private Font font;
        private GlyphImage glyphImage;
        private TextCanvas textCanvas;

        private WidgetRenderer widgetRenderer;
        private StackLayout canvas;
        private IndicatorBar elapsedMillisecondsBar;
        private IndicatorBar updateMillisecondsBar;
        private IndicatorBar renderMillisecondsBar;

        private Archive textureArchive;
        private Texture backgroundTexture;
        private Texture unitTexture;

        private AnimationManager animations;

        private List<Unit> units;

        /// <summary>
        /// True during a bubble on phase; bubbles respawn only then and only while no marine snow
        /// is on or forced.
        /// </summary>
        private bool generateBubbles;
        /// <summary>
        /// World x of the column every new bubble starts from; all bubbles spawned in one on phase
        /// share it.
        /// </summary>
        private int bubbleGeneratorX;
        /// <summary>
        /// Both the number of bubble units ResetWorld creates and the live-bubble cap
        /// CanGenerateBubbles checks.
        /// </summary>
        private int maximumBubbleCount;
        /// <summary>
        /// The four timers work in pairs: ResetWorld enables exactly one of each pair, and each
        /// Fire handler disables its own timer and enables and reschedules its partner.
        /// </summary>
        private Timer bubbleGeneratorStopTimer;
        private Timer bubbleGeneratorResetTimer;
        private bool generateMarineSnow;
        private Timer marineSnowStopTimer;
        private Timer marineSnowResetTimer;

        private bool showDebugInformation;


        /// <summary>
        /// ResetJellyfish picks uniformly from this table: 19 of the 20 entries are 2, so a
        /// respawned jellyfish is drawn at triple size one time in twenty.
        /// </summary>
        private static readonly int[] jellyfishSizeScalings =
            new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 3 };
            
        /// <summary>
        /// Repeated entries weight the pick: jelly1 and jelly2 each come up four times in ten,
        /// jelly3 and jelly4 once in ten.
        /// </summary>
        private static readonly string[] jellyfishAnimationKeys =
            new string[] { "jelly1", "jelly1", "jelly1", "jelly1", "jelly2", "jelly2", "jelly2", "jelly2", "jelly3", "jelly4" };


        public App App { get; private set; }

        public Widget RootWidget { get { return this.canvas; } }


        /// <summary>
        /// Only the three timing bars follow this flag directly; RenderFrame draws the text block
        /// whenever the flag is set.
        /// </summary>
        public bool ShowDebugInformation
        {
            get
            {
                return this.showDebugInformation;
            }
            set
            {
                if (value != this.showDebugInformation)
                {
                    this.showDebugInformation = value;
                    this.elapsedMillisecondsBar.Visible = this.showDebugInformation;
                    this.updateMillisecondsBar.Visible = this.showDebugInformation;
                    this.renderMillisecondsBar.Visible = this.showDebugInformation;
                }
            }
        }

        /// <summary>
        /// Set from outside to demand snow; it both allows snow and blocks bubbles regardless of
        /// the timer cycle.
        /// </summary>
        public bool ForceGenerateMarineSnow { get; set; }
        
        /// <summary>
        /// Update checks this once per dead bubble, so bubbles respawned earlier in the same pass
        /// already count toward maximumBubbleCount.
        /// </summary>
        private bool CanGenerateBubbles
        {
            get
            {
                if (this.generateBubbles && !this.ForceGenerateMarineSnow && !this.generateMarineSnow)
                {
                    int count = CollectionUtil.Count(this.units,
                        item => item != null && item.UnitType == UnitType.Bubble && item.IsAlive);
                    return (count < this.maximumBubbleCount);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Snow waits until no bubble unit is alive, so after snow is switched on it starts falling
        /// only once the last bubble is gone; until then dead snow units stay dead.
        /// </summary>
        private bool CanGenerateMarineSnow
        {
            get
            {
                if (this.ForceGenerateMarineSnow || this.generateMarineSnow)
                {
                    bool found = CollectionUtil.Contains(this.units,
                        item => item != null && item.UnitType == UnitType.Bubble && item.IsAlive);
                    return !found;
                }
                else
                {
                    return false;
                }
            }
        }


        public GameEngine(App app)
        {
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }

            this.App = app;

            // Sets the target frame rate before ResetCanvas reads FrameTimer.TargetFrameSeconds to
            // scale the timing bars.
            this.UpdateSettings();

            this.ViewportBackgroundColor = Argb32Color.FromRgb(22, 64, 130);
            this.ViewportSize = GameCore.Instance.ScreenSize;
            this.KeepFocus = true;

            this.spriteBuffer = new SpriteBuffer();
            System.Drawing.Font defaultMenuFont = System.Drawing.SystemFonts.MenuFont;
            this.font = new Font(defaultMenuFont.Name, defaultMenuFont.SizeInPoints);
            this.glyphImage = new GlyphImage() { Font = this.font };
            this.textCanvas = new TextCanvas()
            {
                Position = new Vector2I(0, 16),
                BackgroundColor = Argb32Color.FromArgb(128, Argb32Color.White),
                ForegroundColor = Argb32Color.Black,
                Image = this.glyphImage
            };

            // The widget canvas is handed this same rendering context, so widgets draw into the
            // sprite buffer along with the scene; the target is set before InitializeCanvas passes
            // the context on.
            this.RenderingContext.RenderTarget = this.spriteBuffer;
            this.widgetRenderer = new WidgetRenderer();
            this.widgetRenderer.AttachRenderer(new IndicatorBarRenderer());
            this.InitializeCanvas();
            this.ResetCanvas();

            // The pack must be opened before ResetWorld, which looks up frame sets through the
            // AnimationManager that OpenTextureArchive creates.
            this.OpenTextureArchive(Path.Combine(this.App.WorkingDirectory, @"Resources\Texture.pack"));

            this.units = new List<Unit>();
            this.ResetWorld();
        }

        public void UpdateSettings()
        {
            this.FrameTimer.TargetFramesPerSecond = this.App.Settings.FramesPerSecond;
        }

        public void ResetWorld()
        {
            // screenCenter and random are captured by the timer handlers below, so later cycles
            // keep using the screen size read here.
            Vector2I screenSize = GameCore.Instance.ScreenSize;
            Vector2I screenCenter = screenSize / 2;
            MT19937 random = GameCore.Instance.Random;

            this.generateBubbles = true;
            // The world origin is the screen center, so the first bubble column sits 24 units
            // right of the left edge.
            this.bubbleGeneratorX = -screenCenter.X + 24;
            this.maximumBubbleCount = 64;
            // The first bubble phase lasts a whole number of minutes: a draw of 7 gives 7 * 60 =
            // 420 seconds.
            this.bubbleGeneratorStopTimer = new Timer()
            {
                Seconds = random.Next(5, 15) * 60
            };
            this.bubbleGeneratorResetTimer = new Timer() { Enabled = false };
            // Ends a bubble phase with a pause of 30 to 60 seconds; Timer.Update zeroes this
            // timer's count after the handler, so it restarts from zero when re-enabled.
            this.bubbleGeneratorStopTimer.Fire += delegate(object sender, EventArgs e)
            {
                this.generateBubbles = false;
                this.bubbleGeneratorStopTimer.Enabled = false;
                this.bubbleGeneratorResetTimer.Enabled = true;
                this.bubbleGeneratorResetTimer.Seconds = random.Next(30, 60);
            };
            // Starts a new bubble phase lasting 15 to 60 minutes at a fresh column kept 16 units
            // inside each side edge.
            this.bubbleGeneratorResetTimer.Fire += delegate(object sender, EventArgs e)
            {
                this.generateBubbles = true;
                this.bubbleGeneratorX = random.Next(-screenCenter.X + 16, screenCenter.X - 16 + 1);
                this.bubbleGeneratorStopTimer.Enabled = true;
                this.bubbleGeneratorStopTimer.Seconds = random.Next(15, 60) * 60;
                this.bubbleGeneratorResetTimer.Enabled = false;
            };

            this.generateMarineSnow = false;
            // With Seconds left at 0 this timer fires on the first Update, so the world opens with
            // a snow-off pause of 15 to 60 minutes before the first 30 to 60 second snowfall.
            this.marineSnowStopTimer = new Timer();
            this.marineSnowResetTimer = new Timer() { Enabled = false };
            this.marineSnowStopTimer.Fire += delegate(object sender, EventArgs e)
            {
                this.generateMarineSnow = false;
                this.marineSnowStopTimer.Enabled = false;
                this.marineSnowResetTimer.Enabled = true;
                this.marineSnowResetTimer.Seconds = random.Next(15, 60) * 60;
            };
            this.marineSnowResetTimer.Fire += delegate(object sender, EventArgs e)
            {
                this.generateMarineSnow = true;
                this.marineSnowStopTimer.Enabled = true;
                this.marineSnowStopTimer.Seconds = random.Next(30, 60);
                this.marineSnowResetTimer.Enabled = false;
            };

            // Indexes follow creation order, 0 to 111 across 16 jellyfish, 64 bubbles and 32 snow
            // units, and break ZOrder ties when Render sorts the list.
            this.units.Clear();

            for (int i = 0; i < 16; i++)
            {
                Unit unit = new Unit();
                unit.Index = this.units.Count;
                this.units.Add(unit);
                unit.UnitType = UnitType.Jellyfish;
                unit.Strategy = new JellyfishStrategy(unit);
                this.ResetJellyfish(unit);
            }
            // The list holds only the new jellyfish here, so this overrides the table pick and
            // starts every jellyfish at double size; later respawns use the table.
            foreach (Unit unit in this.units)
            {
                unit.SizeScaling = 2;
            }

            for (int i = 0; i < this.maximumBubbleCount; i++)
            {
                Unit unit = new Unit();
                unit.Index = this.units.Count;
                this.units.Add(unit);
                unit.UnitType = UnitType.Bubble;
                unit.Strategy = new BubbleStrategy(unit);
                this.ResetBubble(unit);
            }

            for (int i = 0; i < 32; i++)
            {
                Unit unit = new Unit();
                unit.Index = this.units.Count;
                this.units.Add(unit);
                unit.UnitType = UnitType.MarineSnow;
                unit.Strategy = new MarineSnowStrategy(unit);
                this.ResetMarineSnow(unit);
            }
            // Snow units are parked dead far below the screen, so none show until
            // CanGenerateMarineSnow lets Update respawn them.
            foreach (Unit unit in this.units)
            {
                if (unit.UnitType == UnitType.MarineSnow)
                {
                    unit.Position = new Vector2(0, -screenCenter.Y * 2);
                    unit.Life = 0;
                }
            }

            // ResetBubble and ResetMarineSnow set no frame set themselves, so this pass gives
            // every unit the frame set for its key.
            foreach (Unit unit in this.units)
            {
                unit.Animation.FrameSet = this.animations.FindFrameSet(unit.AnimationKey);
                unit.Animation.Loop = true;
            }
        }

        /// <summary>
        /// The unit texture is read from the archive the constructor opened; that archive stays
        /// open until Unload.
        /// </summary>
        protected override void Load()
        {
            this.spriteBuffer.Device = this.GraphicsDevice;
            this.glyphImage.Update(this.GraphicsDevice, new CharacterRange[]
            {
                CharacterRange.Ascii,
            });
            // A 32 by 32 gradient, stretched over the whole screen by Render, from the viewport
            // color at the top to a darker blue at the bottom.
            this.backgroundTexture = MakeGradientTexture(this.GraphicsDevice, new Vector2I(32, 32),
                Argb32Color.FromRgb(22, 64, 130), Argb32Color.FromRgb(10, 32, 60));
            this.unitTexture = LoadTexture(this.GraphicsDevice, this.textureArchive, "Unit.argb");
        }

        /// <summary>
        /// Each resource is checked for null because the archive, and what is read from it, is only
        /// created when the pack file exists.
        /// </summary>
        protected override void Unload()
        {
            if (this.unitTexture != null)
            {
                this.unitTexture.Dispose();
            }
            if (this.backgroundTexture != null)
            {
                this.backgroundTexture.Dispose();
            }
            if (this.textureArchive != null)
            {
                this.textureArchive.Dispose();
            }
            if (this.glyphImage != null)
            {
                this.glyphImage.Dispose();
            }
            if (this.font != null)
            {
                this.font.Dispose();
            }
            if (this.spriteBuffer != null)
            {
                this.spriteBuffer.Dispose();
            }
        }

        protected override void UpdateFrame()
        {
            this.Update();
        }

        protected override void RenderFrame()
        {
            // Scene, widgets and debug text are all drawn into the sprite buffer in that order,
            // and spriteBuffer.Render runs once after all of them.
            this.Render();

            // Render widgets
            this.widgetRenderer.Update();
            this.widgetRenderer.Draw(this.canvas);
            if (this.showDebugInformation)
            {
                this.RenderDebugInformation();
            }

            this.spriteBuffer.Render();
        }

        private void InitializeCanvas()
        {
            // A vertical stack of three 4-pixel-high timing bars, all hidden until
            // ShowDebugInformation turns them on.
            this.canvas = new StackLayout()
            {
                CustomRenderingContext = this.RenderingContext,
                Size = this.ViewportSize,
                Orientation = StackLayoutOrientation.Vertical
            };

            this.elapsedMillisecondsBar = new IndicatorBar()
            {
                Visible = false,
                Size = new Vector2I(0, 4)
            };
            this.canvas.Children.Add(this.elapsedMillisecondsBar);
            this.canvas.SetWidgetStyle(this.elapsedMillisecondsBar, StackLayoutWidgetStyle.SizeFixed);

            this.updateMillisecondsBar = new IndicatorBar()
            {
                Visible = false,
                Size = new Vector2I(0, 4)
            };
            this.canvas.Children.Add(this.updateMillisecondsBar);
            this.canvas.SetWidgetStyle(this.updateMillisecondsBar, StackLayoutWidgetStyle.SizeFixed);

            this.renderMillisecondsBar = new IndicatorBar()
            {
                Visible = false,
                Size = new Vector2I(0, 4)
            };
            this.canvas.Children.Add(this.renderMillisecondsBar);
            this.canvas.SetWidgetStyle(this.renderMillisecondsBar, StackLayoutWidgetStyle.SizeFixed);
        }

        private void ResetCanvas()
        {
            this.canvas.Size = this.ViewportSize;

            // A full bar is one whole frame budget: at 60 frames per second TargetFrameSeconds is
            // about 0.01667, which rounds to 17 milliseconds.
            int maximumMilliseconds = (int)Math.Round(this.FrameTimer.TargetFrameSeconds * 1000.0);
            this.elapsedMillisecondsBar.MaximumValue = maximumMilliseconds;
            this.updateMillisecondsBar.MaximumValue = maximumMilliseconds;
            this.renderMillisecondsBar.MaximumValue = maximumMilliseconds;
        }

        private void OpenTextureArchive(string path)
        {
            // If the pack file is missing, neither textureArchive nor animations is set.
            if (File.Exists(path))
            {
                this.textureArchive = Archive.FromStream(
                    new FileStream(path, FileMode.Open, FileAccess.Read));

                using (Stream source = this.textureArchive.LoadEntry("Unit.csv"))
                {
                    this.animations = new AnimationManager();
                    this.animations.Load(source);
                }
            }
        }
        
        private void ResetBubble(Unit target)
        {
            Vector2I screenSize = GameCore.Instance.ScreenSize;
            Vector2I screenCenter = screenSize / 2;
            MT19937 random = GameCore.Instance.Random;

            target.Life = 1;
            int posX = this.bubbleGeneratorX;
            // Bubbles start below the bottom edge: on a 480-pixel-high screen screenCenter.Y is
            // 240 and y lands between -960 and -240.
            int posY = random.Next(-screenCenter.Y * 4, -screenCenter.Y + 1);
            target.Position = new Vector2(posX, posY);
            target.ZOrder = random.Next(1, 5);
            // About one bubble in fifty is drawn at double size.
            target.SizeScaling = (random.NextDouble() <= 0.02) ? 2 : 1;
            target.AnimationKey = "bubble1";
            target.Color = Argb32Color.White;
        }

        private void ResetMarineSnow(Unit target)
        {
            Vector2I screenSize = GameCore.Instance.ScreenSize;
            Vector2I screenCenter = screenSize / 2;
            MT19937 random = GameCore.Instance.Random;

            target.Life = 1;
            int posX = random.Next(-screenCenter.X, screenCenter.X + 1);
            // Snow starts above the top edge, between 240 and 960 on a 480-pixel-high screen, and
            // sinks under the gravity term in Update.
            int posY = random.Next(screenCenter.Y, screenCenter.Y * 4 + 1);
            target.Position = new Vector2(posX, posY);
            target.ZOrder = 0;
            target.SizeScaling = 1;
            target.AnimationKey = "snow1";
            target.Color = Argb32Color.White;
        }

        private void ResetJellyfish(Unit target)
        {
            Vector2I screenSize = GameCore.Instance.ScreenSize;
            Vector2I screenCenter = screenSize / 2;
            MT19937 random = GameCore.Instance.Random;

            target.Life = 1;
            int posX = random.Next(-screenCenter.X, screenCenter.X + 1);
            // Jellyfish start at least 16 units below the bottom edge, where Update's bottom check
            // points them upward.
            int posY = random.Next(-screenCenter.Y * 4, -screenCenter.Y - 16 + 1);
            target.Position = new Vector2(posX, posY);
            target.ZOrder = random.Next(1, 5);
            target.SizeScaling = jellyfishSizeScalings[random.Next(jellyfishSizeScalings.Length)];
            // 90 degrees is straight up in this Y-up world, the heading Render draws without
            // rotation.
            target.Direction = Degrees.ToRadians(90);
            target.Velocity = Vector2.Zero;
            target.Acceleration = Vector2.Zero;
            target.AnimationKey = jellyfishAnimationKeys[random.Next(jellyfishAnimationKeys.Length)];
            // Set here because the animation key can change on every respawn.
            target.Animation.FrameSet = this.animations.FindFrameSet(target.AnimationKey);

            // Each channel drops to 200 independently one time in twenty, giving the odd tinted
            // jellyfish.
            byte r = (byte)((random.NextDouble() > 0.95) ? 200 : 255);
            byte g = (byte)((random.NextDouble() > 0.95) ? 200 : 255);
            byte b = (byte)((random.NextDouble() > 0.95) ? 200 : 255);
            target.Color = Argb32Color.FromRgb(r, g, b);
        }

        private void Update()
        {
            Vector2I screenSize = GameCore.Instance.ScreenSize;
            Vector2I screenCenter = screenSize / 2;
            // Each update advances the world by the fixed target frame time, not by measured time.
            double elapsedSeconds = this.FrameTimer.TargetFrameSeconds;

            // Timers run before spawning, so a phase change takes effect in the same update.
            this.bubbleGeneratorStopTimer.Update(elapsedSeconds);
            this.bubbleGeneratorResetTimer.Update(elapsedSeconds);
            this.marineSnowStopTimer.Update(elapsedSeconds);
            this.marineSnowResetTimer.Update(elapsedSeconds);

            // Reset marine snow
            if (this.CanGenerateMarineSnow)
            {
                foreach (Unit unit in this.units)
                {
                    if (unit.UnitType == UnitType.MarineSnow && !unit.IsAlive)
                    {
                        this.ResetMarineSnow(unit);
                    }
                }
            }

            // Move units
            foreach (Unit unit in this.units)
            {
                // The strategy runs first, so any velocity or acceleration it sets is used in this
                // update's move.
                unit.Update(elapsedSeconds);

                // Calculate area move (y = y0 + vt + 1/2 * a * t^2)
                Vector2 g = new Vector2(0, -8.0 * 8);       // Gravity
                Vector2 a = unit.Acceleration;              // Acceleration (Y-up)
                Vector2 velocity = unit.Velocity;           // Velocity (Y-up)
                double dx = velocity.X * elapsedSeconds + 0.5 * (g.X + a.X) * elapsedSeconds * elapsedSeconds;      // Displacement
                double dy = velocity.Y * elapsedSeconds + 0.5 * (g.Y + a.Y) * elapsedSeconds * elapsedSeconds;      // Displacement
                Vector2 position = unit.Position + new Vector2(dx, dy);
                velocity.X += a.X * elapsedSeconds;
                velocity.Y += a.Y * elapsedSeconds;

                unit.Velocity = velocity;

                // The radius used for wrapping and edge checks comes from the current frame size
                // times SizeScaling.
                AnimationFrame frame = this.animations.FindFrame(unit.AnimationKey, unit.Animation.CurrentFrameIndex);
                Rectangle2I bounds = frame.Bounds;
                Vector2I unitSize = bounds.Size * unit.SizeScaling;
                int radius = Unit.GetUnitRadius(unitSize);
                
                // Overflow left
                if (position.X < -screenCenter.X - radius)
                {
                    // Leaving a side by more than the radius wraps to just beyond the other side:
                    // with screenCenter.X 320 and radius 12, x below -332 becomes 332.
                    position.X = screenCenter.X + radius;
                }
                // Overflow right
                else if (position.X > screenCenter.X + radius)
                {
                    position.X = -screenCenter.X - radius;
                }

                unit.Position = position;

                // Check vertical overflow
                if (unit.IsAlive)
                {
                    // Overflow bottom
                    if (position.Y < -screenCenter.Y - radius)
                    {
                        // Jellyfish and bubbles start below the screen, so at the bottom they are
                        // turned upward instead of killed; snow that falls out the bottom dies.
                        switch (unit.UnitType)
                        {
                            case UnitType.Jellyfish:
                            case UnitType.Bubble:
                                unit.Direction = Degrees.ToRadians(90);
                                break;
                            case UnitType.MarineSnow:
                                unit.Life = 0;
                                break;
                        }
                    }
                    else if (position.Y > screenCenter.Y + radius)
                    {
                        // Snow is left out here because it spawns above the top edge and would
                        // otherwise die at once.
                        switch (unit.UnitType)
                        {
                            case UnitType.Jellyfish:
                            case UnitType.Bubble:
                                unit.Life = 0;
                                break;
                        }
                    }
                }
                else
                {
                    // Dead jellyfish respawn at once; dead bubbles wait for CanGenerateBubbles,
                    // and dead snow is handled by the reset pass above.
                    switch (unit.UnitType)
                    {
                        case UnitType.Jellyfish:
                            this.ResetJellyfish(unit);
                            break;
                        case UnitType.Bubble:
                            if (this.CanGenerateBubbles)
                            {
                                this.ResetBubble(unit);
                            }
                            break;
                    }
                }
            }
        }

        private void Render()
        {
            Vector2I screenSize = GameCore.Instance.ScreenSize;
            Rectangle2I screenRectangle = new Rectangle2I(screenSize);
            Vector2I screenCenter = screenSize / 2;
            // The camera stays at the world origin; the flip and rounding turn it into a screen
            // offset the same way unit positions are turned.
            Vector2 cameraPosition = Vector2.Zero;
            cameraPosition.Y = -cameraPosition.Y;
            Vector2I cameraOffset = Vector2I.Round(cameraPosition);

            // Background
            this.spriteBuffer.Texture = this.backgroundTexture;
            this.spriteBuffer.Draw(screenRectangle,
                new Rectangle2I(this.backgroundTexture.ImageSize), Argb32Color.White);

            this.spriteBuffer.Texture = this.unitTexture;

            // List.Sort is not stable, so Index breaks ZOrder ties to keep draw order steady;
            // lower ZOrder draws first, which puts snow at ZOrder 0 behind the rest. The sort also
            // reorders the list Update walks next frame.
            this.units.Sort(Unit.Compare);
            foreach (Unit unit in this.units)
            {
                if (unit.IsAlive)
                {
                    AnimationFrame frame =
                            this.animations.FindFrame(unit.AnimationKey, unit.Animation.CurrentFrameIndex);
                    Vector2I position = Vector2I.Round(unit.Position);
                    // World Y points up and screen Y down: on a 640 by 480 screen a unit at (100,
                    // 50) centers at screen (420, 190), and subtracting the scaled origin gives
                    // the rectangle's top-left.
                    position.Y = -position.Y;
                    Rectangle2I bounds = frame.Bounds;
                    Vector2I unitSize = bounds.Size * unit.SizeScaling;
                    Vector2I origin = frame.Origin * unit.SizeScaling;
                    Rectangle2I screenBounds = new Rectangle2I(screenCenter + position - cameraOffset - origin, unitSize);
                    int radius = Unit.GetUnitRadius(unitSize);
                    Circle2I screenCircle = new Circle2I(screenCenter + position - cameraOffset, radius);
                    // Units whose bounding circle misses the screen are not drawn.
                    if (screenCircle.Collides(screenRectangle))
                    {
                        if (unit.UnitType == UnitType.MarineSnow)
                        {
                            // Additive blending makes snow brighten whatever lies behind it.
                            this.spriteBuffer.BlendMode = BlendMode.Add;
                        }
                        else
                        {
                            this.spriteBuffer.BlendMode = BlendMode.Normal;
                        }

                        if (unit.UnitType == UnitType.Jellyfish)
                        {
                            double angle = Degrees.NormalizeAngle(Radians.ToDegrees(unit.Direction));
                            // Snaps the heading to the nearest quarter turn, then subtracts 90 so
                            // straight up draws unrotated: 90 gives 0, and 140 gives floor(185 /
                            // 90) * 90 - 90 = 90.
                            angle = Math.Floor((angle + 45) / 90) * 90 - 90;
                            this.spriteBuffer.Draw(screenBounds, bounds, unit.Color,
                                origin, Degrees.ToRadians(angle));
                        }
                        else
                        {
                            this.spriteBuffer.Draw(screenBounds, bounds, unit.Color);
                        }
                    }
                }
            }
            
            // Restores normal blending for the widgets and debug text drawn after the scene.
            this.spriteBuffer.BlendMode = BlendMode.Normal;
        }

        private void RenderDebugInformation()
        {
            this.elapsedMillisecondsBar.Value = this.ElapsedMilliseconds;
            this.updateMillisecondsBar.Value = this.UpdateMilliseconds;
            this.renderMillisecondsBar.Value = this.RenderMilliseconds;

            // Lists frame count, frames per second and each timer's seconds left, then the block
            // is moved to the bottom-right corner by its measured size.
            this.textCanvas.Append(this.FrameTimer.FrameCount, 10);
            this.textCanvas.AppendLine();
            this.textCanvas.Append(this.FramesPerSecond, 10);
            this.textCanvas.Append(' ');
            this.textCanvas.Append("fps");
            this.textCanvas.AppendLine();


            this.textCanvas.Append(GetTimerValue(this.bubbleGeneratorStopTimer), 10);
            this.textCanvas.AppendLine();
            this.textCanvas.Append(GetTimerValue(this.bubbleGeneratorResetTimer), 10);
            this.textCanvas.AppendLine();
            this.textCanvas.Append(GetTimerValue(this.marineSnowStopTimer), 10);
            this.textCanvas.AppendLine();
            this.textCanvas.Append(GetTimerValue(this.marineSnowResetTimer), 10);
            this.textCanvas.AppendLine();

            Vector2I screenSize = GameCore.Instance.ScreenSize;
            Vector2I textSize = this.textCanvas.MeasureSize();
            this.textCanvas.Position = new Vector2I(screenSize.X - textSize.X, screenSize.Y - textSize.Y);
            this.textCanvas.Render(this.spriteBuffer);
        }

        private static Texture LoadTexture(GraphicsDevice device, Archive archive, string name)
        {
            // The entry stream is disposed once the texture has been built from the decoded
            // bitmap.
            using (Stream source = archive.LoadEntry(name))
            {
                Argb32Bitmap bitmap = Argb32Image.FromStream(source);
                return Texture.FromBitmap(device, bitmap);
            }
        }

        private static unsafe Texture MakeGradientTexture(GraphicsDevice device, Vector2I size,
            Argb32Color color1, Argb32Color color2)
        {
            Texture texture = new Texture(device, size);
            TextureBlockData textureData = texture.Lock();
            try
            {
                if (textureData != null)
                {
                    int* pBits = (int*)textureData.Bits.ToPointer();
                    // Stride is in bytes, so dividing by sizeof(int) gives the row pitch in whole
                    // ARGB pixels.
                    int stride = textureData.Stride / sizeof(int);
                    for (int y = 0; y < size.Y; y++)
                    {
                        // One color per row: t = y / size.Y runs from 0 at the top to 31/32 for a
                        // 32-row texture, so the last row stops just short of color2.
                        int argb = LinearGradient.GetColor(color1, color2, (double)y / size.Y).Argb;
                        for (int x = 0; x < size.X; x++)
                        {
                            pBits[x + y * stride] = argb;
                        }
                    }
                }
            }
            finally
            {
                // Unlock runs even if filling throws; when Lock returns null the texture comes
                // back unfilled.
                texture.Unlock();
            }
            return texture;
        }

        private static int GetTimerValue(Timer target)
        {
            if (!target.Enabled)
            {
                return 0;
            }
            // Rounded seconds left: Seconds 420 and CurrentSeconds 100.4 give 320; a disabled
            // timer reads 0.
            return (int)Math.Round(target.Seconds - target.CurrentSeconds);
        }

    }

}
