using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using PeltaRia.Collections;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.UI.Windows;
using KeyCode = PeltaRia.UI.Windows.KeyCode;
using MouseButton = PeltaRia.UI.Windows.MouseButton;
using MouseButtons = PeltaRia.UI.Windows.MouseButtons;
using MouseButtonHelper = PeltaRia.UI.Windows.MouseButtonHelper;
using MouseEventArgs = PeltaRia.UI.Windows.MouseEventArgs;

namespace PeltaRia.UI.Widgets
{
  /// <summary>
  /// Pointer state is kept in two places. Hover, capture and drag targets are written on the Root,
  /// so MouseHovered and MouseCaptured agree no matter which widget in the tree is asked.
  /// Held-button sets and click counting live on the widget whose Perform* methods are called, so
  /// one input stream has to be fed to the same widget for click, double-click and drag moves to be
  /// recognized.
  /// </summary>
  public class Widget
  {
    
    /// <summary>
    /// Null here means the root's custom context is used; RenderingContext looks only at this field
    /// and at the Root's, so a context set on an intermediate ancestor is not seen by its
    /// descendants.
    /// </summary>
    private RenderingContext customRenderingContext;
    
    /// <summary>
    /// Starts true in the constructor. A hidden widget is skipped by GetAt, MeasureContentSize and
    /// both Invalidate overloads, but its geometry caches and its children are left as they are.
    /// </summary>
    private bool visible;

    /// <summary>
    /// ウィジェットの属性を表す<see cref="WidgetAttributes"/>値を取得します。
    /// </summary>
    /// <value>
    /// ウィジェットの属性を表す<see cref="WidgetAttributes"/>値。
    /// </value>
    public WidgetAttributes Attributes
    {
      get
      {
        return this.attributes;
      }
    }

    /// <summary>
    /// ウィジェットの<see cref="WidgetAttributes.Clickable"/>属性を取得または設定します。
    /// </summary>
    /// <value>
    /// <see langword="true"/> でウィジェットの属性に<see cref="WidgetAttributes.Clickable"/>を設定する。<see langword="false"/> で属性から取り除く。
    /// </value>
    public bool Clickable
    {
      get
      {
        // HasAttributes requires every bit of the flag to be set; for a single flag this is a
        // plain bit test.
        return Widget.HasAttributes(this.attributes, WidgetAttributes.Clickable);
      }

      set
      {
        // Compared with the current flag so PropertyChanged is raised only on a real change;
        // assigning the same value twice raises nothing.
        if (value != this.Clickable)
        {
          Widget.SetAttributes(ref this.attributes, WidgetAttributes.Clickable, value);
          this.OnPropertyChanged(new PropertyChangeEventArgs("Clickable"));
        }
      }
    }

    /// <summary>
    /// ウィジェットの<see cref="WidgetAttributes.ClickableWithWheel"/>属性を取得または設定します。
    /// </summary>
    /// <value>
    /// <see langword="true"/> でウィジェットの属性に<see cref="WidgetAttributes.ClickableWithWheel"/>を設定する。<see langword="false"/> で属性から取り除く。
    /// </value>
    public bool ClickableWithWheel
    {
      get
      {
        return Widget.HasAttributes(this.attributes, WidgetAttributes.ClickableWithWheel);
      }

      set
      {
        // Same pattern as Clickable; this flag decides which widget PerformMouseDown captures for
        // the Tertiary button and which widget PerformMouseWheel targets.
        if (value != this.ClickableWithWheel)
        {
          Widget.SetAttributes(ref this.attributes, WidgetAttributes.ClickableWithWheel, value);
          this.OnPropertyChanged(new PropertyChangeEventArgs("ClickableWithWheel"));
        }
      }
    }

    /// <summary>
    /// ウィジェットの<see cref="WidgetAttributes.Draggable"/>属性を取得または設定します。
    /// </summary>
    /// <value>
    /// <see langword="true"/> でウィジェットの属性に<see cref="WidgetAttributes.Draggable"/>を設定する。<see langword="false"/> で属性から取り除く。
    /// </value>
    public bool Draggable
    {
      get
      {
        return Widget.HasAttributes(this.attributes, WidgetAttributes.Draggable);
      }

      set
      {
        // Same pattern; only a captured widget with this flag starts a drag when the Primary
        // button goes down in PerformMouseDown.
        if (value != this.Draggable)
        {
          Widget.SetAttributes(ref this.attributes, WidgetAttributes.Draggable, value);
          this.OnPropertyChanged(new PropertyChangeEventArgs("Draggable"));
        }
      }
    }

    /// <summary>
    /// Bit set matched by GetAt with any-bit-in-common semantics, so a widget with no flags at all
    /// is never returned by GetAt, even when WidgetAttributes.All is requested.
    /// </summary>
    private WidgetAttributes attributes;

    /// <summary>
    /// Relative to the parent's content origin. After construction only the delegate built in the
    /// Bounds setter writes it, which keeps the non-negative location rule and the change events in
    /// one place.
    /// </summary>
    private Rectangle2I bounds;

    /// <summary>
    /// ウィジェットの左上隅の座標を親ウィジェットを基準として取得または設定します。
    /// </summary>
    /// <value>
    /// ウィジェットの左上隅の座標を表す<see cref="Vector2I"/>値。
    /// </value>
    public Vector2I Location
    {
      get
      {
        return this.bounds.Location;
      }

      set
      {
        // This comparison only skips the obvious no-op; Bounds still runs LocationSetter and
        // clamps, so the stored location may differ from value. Setting (-5, 3) ends as (0, 3).
        if (value != this.bounds.Location)
        {
          this.Bounds = new Rectangle2I(value, this.bounds.Size);
        }
      }
    }

    /// <summary>
    /// <see cref="Location"/>を設定する前に呼び出される。
    /// <para>呼び出された時点での<see cref="Location"/>の設定値が引数<c>value</c>に渡されるので、
    /// 設定値を自由に変更できる。</para>
    /// </summary>
    /// <value>
    /// <see cref="Location"/>を設定する前に呼び出される<see cref="ValueSetter{T}"/>デリゲート。
    /// </value>
    public ValueSetter<Vector2I> LocationSetter { get; set; }

    /// <summary>
    /// ウィジェットの大きさを取得または設定します。
    /// </summary>
    /// <value>
    /// ウィジェットの大きさを表す<see cref="Vector2I"/>値。
    /// </value>
    public Vector2I Size
    {
      get
      {
        return this.bounds.Size;
      }

      set
      {
        // Either negative axis throws ArgumentOutOfRangeException; zero is allowed, so a widget
        // may be empty on one or both axes.
        if (value.X < 0 || value.Y < 0)
        {
          throw new ArgumentOutOfRangeException("value");
        }

        if (value != this.bounds.Size)
        {
          // Rebuilt through Bounds so location and size changes share one change path and one
          // paint batch.
          this.Bounds = new Rectangle2I(this.bounds.Location, value);
        }
      }
    }

    /// <summary>
    /// ウィジェットの左上隅の座標と大きさを親ウィジェットを基準として取得または設定します。
    /// </summary>
    /// <value>
    /// ウィジェットの左上隅の座標と大きさを表す<see cref="Rectangle2I"/>値。
    /// </value>
    public Rectangle2I Bounds
    {
      get
      {
        return this.bounds;
      }

      set
      {
        // Only the size is validated; a negative location is not an error and is clamped to zero
        // below.
        if (value.SizeX < 0 || value.SizeY < 0)
        {
          throw new ArgumentOutOfRangeException("value");
        }

        var location = value.Location;
        // The hook receives the proposed location by reference and may rewrite it. It runs before
        // clamping, so anything it produces below zero is still pulled back: a hook result of
        // (-10, 20) is stored as (0, 20).
        if (this.LocationSetter != null)
        {
          this.LocationSetter(ref location);
        }

        if (location.X < 0)
        {
          location.X = 0;
        }

        if (location.Y < 0)
        {
          location.Y = 0;
        }

        value.Location = location;

        // Compared after LocationSetter and clamping, so a request that normalizes to the current
        // bounds does nothing and raises no events.
        if (value != this.bounds)
        {
          // The whole update runs inside SuspendPaint, so the invalidations caused by the events,
          // by ChangeLocationCore and ChangeSizeCore and by the triggered layout fall between one
          // SuspendPaint and ResumePaint pair on the rendering context.
          MethodInvoker method = delegate()
          {
            var prevBounds = this.bounds;
            // Read before the caches are cleared, so this is still the old on-screen clip area and
            // it can be repainted after the widget leaves it.
            var prevClipBoundsOnScreen = this.ClipBoundsOnScreen;

            this.bounds = value;
            // Every descendant's screen location and clip are built from this widget's bounds, so
            // the caches are dropped for the whole subtree before any handler below can read them.
            this.ClearBoundsCache();

            // Location handling runs before size handling. The parent subscribes to
            // LocationChanged and SizeChanged in AttachChild, so each of these events can start a
            // PerformLayout on the parent.
            if (this.bounds.Location != prevBounds.Location)
            {
              this.ChangeLocationCore();
              this.OnPropertyChanged(new PropertyChangeEventArgs("Location"));
              this.OnLocationChanged(EventArgs.Empty);
            }

            if (this.bounds.Size != prevBounds.Size)
            {
              this.ChangeSizeCore();
              this.OnPropertyChanged(new PropertyChangeEventArgs("Size"));
              this.OnSizeChanged(EventArgs.Empty);
              // Only a size change lays out this widget's own children; a pure move leaves their
              // relative positions alone.
              this.PerformLayout();
            }

            // The old area first, then the new clip area, so both the uncovered and the newly
            // covered region are repainted; both calls do nothing while the widget is hidden.
            this.Invalidate(prevClipBoundsOnScreen);
            this.Invalidate();
          };

          this.SuspendPaint(method);
        }
      }
    }

    /// <inheritdoc cref="Widget.Size"/>
    /// <remarks>
    /// 子ウィジェットから計算して求められる大きさであり、
    /// クリッピングを行わないため<see cref="Widget.Size"/>よりも大きくなる可能性があります。
    /// あくまで子ウィジェットからのみ計算され、
    /// <see cref="Widget.MaximumContentSize"/>の値は反映されないので注意してください。
    /// </remarks>
    public Vector2I ContentSize
    {
      get
      {
        return this.contentSize;
      }

      // Only PerformLayout assigns this, with the MeasureContentSize result after the core layout
      // has finished.
      private set
      {
        if (value != this.contentSize)
        {
          this.contentSize = value;
          this.OnPropertyChanged(new PropertyChangeEventArgs("ContentSize"));
          this.OnContentSizeChanged(EventArgs.Empty);
        }
      }
    }

    private Vector2I contentSize;

    /// <summary>
    /// 子ウィジェットをドラッグで移動できる範囲の大きさを取得または設定します。
    /// </summary>
    /// <remarks>
    /// ドラッグ中の子ウィジェットは、この大きさから子ウィジェット自身の<see cref="Widget.Size"/>を
    /// 引いた範囲に収まるように位置が制限されます。
    /// </remarks>
    public Vector2I MaximumContentSize
    {
      get
      {
        return this.maximumContentSize;
      }

      // Only repaints; no layout runs. PerformMouseMove reads this value as the area within which
      // this widget's children can be dragged.
      set
      {
        if (value != this.maximumContentSize)
        {
          this.maximumContentSize = value;
          this.OnPropertyChanged(new PropertyChangeEventArgs("MaximumContentSize"));
          this.Invalidate();
        }
      }
    }

    private Vector2I maximumContentSize;

    /// <summary>
    /// Null means stale. Filled on the first read of LocationOnScreen and dropped by
    /// ClearBoundsCache, which runs when this widget or an ancestor changes bounds and when the
    /// widget is attached or detached.
    /// </summary>
    private Vector2I? locationOnScreenCache;

    /// <summary>
    /// ウィジェットの左上隅の座標をルートウィジェットの左上隅を(0, 0)とした座標系を基準として取得します。
    /// </summary>
    /// <value>
    /// ウィジェットの左上隅の座標を表す<see cref="Vector2I"/>値。
    /// </value>
    public Vector2I LocationOnScreen
    {
      get
      {
        if (!this.locationOnScreenCache.HasValue)
        {
          // Sums Location over this widget and every ancestor, the root included, and for each
          // scrollable ancestor adds its content padding minus its scroll position. A widget at
          // (5, 5) inside a parent at (10, 20) scrolled to (0, 30) with padding (2, 2), under a
          // root at (0, 0), lands at (17, -3).
          var point = this.bounds.Location;
          for (Widget parent = this.Parent; parent != null; parent = parent.Parent)
          {
            point += parent.bounds.Location;
            var scrollable = parent as IScrollable;
            if (scrollable != null)
            {
              point += -scrollable.ScrollPosition + scrollable.ContentPadding;
            }
          }

          this.locationOnScreenCache = point;
        }

        return this.locationOnScreenCache.Value;
      }
    }

    /// <summary>
    /// ウィジェットの領域をルートウィジェットの左上隅を(0, 0)とした座標系を基準として取得します。
    /// </summary>
    /// <value>
    /// ウィジェットの領域を表す<see cref="Rectangle2I"/>値。
    /// </value>
    public Rectangle2I BoundsOnScreen
    {
      get
      {
        // Not cached itself, but cheap because it reuses the cached LocationOnScreen.
        return new Rectangle2I(this.LocationOnScreen, this.bounds.Size);
      }
    }

    /// <summary>
    /// Null means stale; ClearBoundsCache clears it together with locationOnScreenCache.
    /// </summary>
    private Rectangle2I? clipBoundsOnScreenCache;

    /// <summary>
    /// ウィジェットとその親全ての領域の交差領域をルートウィジェットの左上隅を(0, 0)とした座標系を基準として取得します。
    /// </summary>
    /// <value>
    /// ウィジェットとその親全ての領域の交差領域を表す<see cref="Rectangle2I"/>値。
    /// </value>
    public Rectangle2I ClipBoundsOnScreen
    {
      get
      {
        // Computed by CalculateClipBounds from this widget's and every ancestor's screen bounds;
        // the result can be empty when an ancestor does not overlap the widget at all.
        if (!this.clipBoundsOnScreenCache.HasValue)
        {
          Rectangle2I result;
          Widget.CalculateClipBounds(this, out result);
          this.clipBoundsOnScreenCache = result;
        }

        return this.clipBoundsOnScreenCache.Value;
      }
    }

    /// <summary>
    /// 子ウィジェットを取得します。
    /// </summary>
    /// <value>
    /// 子ウィジェットを表す<see cref="WidgetCollection"/>値。
    /// </value>
    public WidgetCollection Children { get; private set; }

    /// <summary>
    /// ウィジェットの親である<see cref="Widget"/>値を取得します。
    /// </summary>
    /// <value>
    /// ウィジェットの親である<see cref="Widget"/>値。
    /// </value>
    public Widget Parent { get; private set; }

    /// <summary>
    /// 親を辿った先にある最上位のウィジェットを取得します。
    /// </summary>
    /// <value>
    /// 最上位の<see cref="Widget"/>値。親がない場合はこのウィジェット自身。
    /// </value>
    public Widget Root
    {
      get
      {
        // Walks the whole parent chain on every read, so its cost grows with depth;
        // RenderingContext, MouseHovered, MouseCaptured and every Perform* method call it.
        Widget root = null;
        for (Widget widget = this; widget != null; widget = widget.Parent)
        {
          root = widget;
        }

        return root;
      }
    }

    /// <summary>
    /// ウィジェットが表示されているかどうかを取得または設定します。
    /// </summary>
    /// <value>
    /// <see langword="true"/> でウィジェットが表示されている。<see langword="false"/> でウィジェットが表示されていない。
    /// </value>
    public bool Visible
    {
      get
      {
        return this.visible;
      }

      set
      {
        if (value != this.visible)
        {
          this.visible = value;
          this.OnPropertyChanged(new PropertyChangeEventArgs("Visible"));
          this.OnVisibleChanged(EventArgs.Empty);

          // Calls InvalidateCore directly instead of Invalidate, because Invalidate returns early
          // for hidden widgets; this way the area is repainted both when the widget appears and
          // when it disappears.
          var prevClipBoundsOnScreen = this.ClipBoundsOnScreen;
          this.InvalidateCore(ref prevClipBoundsOnScreen);
        }
      }
    }

    /// <summary>
    /// 再描画に使用する<see cref="RenderingContext"/>値を取得します。
    /// </summary>
    /// <value>
    /// 再描画に使用する<see cref="RenderingContext"/>値。
    /// <see cref="CustomRenderingContext"/>の値がウィジェットに設定されておらず、さらにルートウィジェットの
    /// <see cref="CustomRenderingContext"/>がnullのとき、プロパティRenderingContextの値もnullになります。
    /// </value>
    /// <remarks>
    /// 継承先で色情報を扱う場合は、<see cref="GetColorProperty"/>メソッドと
    /// <see cref="SetColorProperty"/>メソッドを使用してプロパティを作成します。
    /// <code><![CDATA[
    /// public Argb32Color Border
    /// {
    ///   get
    ///   {
    ///     return this.GetColorProperty("Border");
    ///   }
    ///   set
    ///   {
    ///     this.SetColorProperty("Border", value);
    ///   }
    /// }
    /// ]]></code>
    /// </remarks>
    public RenderingContext RenderingContext
    {
      get
      {
        // When both are null, invalidation and paint suspension are skipped and color properties
        // read as the default color.
        return this.customRenderingContext ?? this.Root.customRenderingContext;
      }
    }

    /// <summary>
    /// ウィジェットの<see cref="RenderingContext"/>値を取得または設定します。
    /// </summary>
    /// <value>
    /// ウィジェットの<see cref="RenderingContext"/>値。
    /// </value>
    public RenderingContext CustomRenderingContext
    {
      get
      {
        return this.customRenderingContext;
      }

      set
      {
        // A new non-null context makes this widget and all of its descendants run
        // SetupRenderingContextCore; assigning null only clears the field and notifies nobody.
        if (value != this.customRenderingContext)
        {
          this.customRenderingContext = value;
          if (this.customRenderingContext != null)
          {
            this.SetupRenderingContext();
          }
        }
      }
    }

    /// <summary>
    /// While locked, the child collection handlers skip attach, detach, layout and repaint;
    /// BringToFront holds it while it reorders the list.
    /// </summary>
    private LockCounter childrenLockCounter;
    /// <summary>
    /// Created on the first SuspendLayout call; while it is locked, PerformLayout returns without
    /// doing anything.
    /// </summary>
    private LockCounter suspendLayoutLockCounter;
    /// <summary>
    /// Held while PerformLayoutCore runs, so layout requests raised by children moving during that
    /// call are dropped rather than nested.
    /// </summary>
    private LockCounter layoutCoreLockCounter;

    /// <summary>
    /// Buttons currently held, as seen by the widget receiving the Perform* calls: added in
    /// PerformMouseDown and removed in PerformMouseUp. PerformMouseMove drags only while Primary is
    /// in this set.
    /// </summary>
    private MouseButtons mouseMoveMouseButtons;

    /// <summary>
    /// ウィジェットの上にマウスカーソルがあるかどうかを取得します。
    /// </summary>
    /// <value>
    /// ウィジェットの上にマウスカーソルがあるかどうかを表す<see cref="bool"/>値。
    /// </value>
    public bool MouseHovered
    {
      get
      {
        // Compares with the root's field because the Perform* methods only ever update the root's
        // mouseHoveredWidget.
        return this == this.Root.mouseHoveredWidget;
      }
    }

    /// <summary>
    /// Meaningful only on the root; on other widgets the Perform* methods never assign it.
    /// </summary>
    private Widget mouseHoveredWidget;

    /// <summary>
    /// ウィジェットの上にあるマウスカーソルを拾うウィジェットを取得します。
    /// <see cref="WidgetAttributes.All"/>を指定して<see cref="GetAt"/>メソッドを呼んだときの
    /// 戻り値と等しくなります。
    /// </summary>
    /// <value>
    /// ウィジェットの上にあるマウスカーソルを拾うウィジェットを表す<see cref="Widget"/>値。
    /// ウィジェットの上にマウスカーソルがない場合はnull値になります。
    /// </value>
    public Widget MouseHoveredWidget
    {
      get
      {
        return this.mouseHoveredWidget;
      }

      private set
      {
        // Both the old and the new widget are invalidated, so hover-dependent drawing is refreshed
        // on the one being left and the one being entered. Handlers of the change event already
        // see the new value.
        if (value != this.mouseHoveredWidget)
        {
          if (this.mouseHoveredWidget != null)
          {
            this.mouseHoveredWidget.Invalidate();
          }

          this.mouseHoveredWidget = value;
          this.OnPropertyChanged(new PropertyChangeEventArgs("MouseHoveredWidget"));
          this.OnMouseHoveredWidgetChanged(EventArgs.Empty);

          if (this.mouseHoveredWidget != null)
          {
            this.mouseHoveredWidget.Invalidate();
          }
        }
      }
    }

    /// <summary>
    /// ウィジェットがマウスをキャプチャしているかどうかを取得します。
    /// </summary>
    /// <value>
    /// ウィジェットがマウスをキャプチャしているかどうかを表す<see cref="bool"/>値。
    /// </value>
    public bool MouseCaptured
    {
      get
      {
        return this == this.Root.mouseCapturedWidget;
      }
    }

    /// <summary>
    /// Meaningful only on the root. It is set on mouse down to the clickable widget under the
    /// cursor, and cleared on mouse up or wheel unless that widget is dragging.
    /// </summary>
    private Widget mouseCapturedWidget;

    /// <summary>
    /// マウスをキャプチャしているウィジェットを取得します。
    /// マウスボタンが押下されたときのカーソルの位置にある、クリック可能なウィジェットが設定されます。
    /// </summary>
    /// <value>
    /// マウスをキャプチャしているウィジェットを表す<see cref="Widget"/>値。
    /// キャプチャしているウィジェットがない場合null値になります。
    /// </value>
    public Widget MouseCapturedWidget
    {
      get
      {
        return this.mouseCapturedWidget;
      }

      private set
      {
        // Same repaint pattern as MouseHoveredWidget: the previous and the new captured widget are
        // both invalidated.
        if (value != this.mouseCapturedWidget)
        {
          if (this.mouseCapturedWidget != null)
          {
            this.mouseCapturedWidget.Invalidate();
          }

          this.mouseCapturedWidget = value;
          this.OnPropertyChanged(new PropertyChangeEventArgs("MouseCapturedWidget"));
          this.OnMouseCapturedWidgetChanged(EventArgs.Empty);

          if (this.mouseCapturedWidget != null)
          {
            this.mouseCapturedWidget.Invalidate();
          }
        }
      }
    }

    /// <summary>
    /// ウィジェットがドラッグ中かどうかを取得します。
    /// </summary>
    /// <value>
    /// このウィジェットが<see cref="MouseCapturedWidget"/>に指定され、
    /// ドラッグ中であるなら<see langword="true"/> 、それ以外なら<see langword="false"/>。
    /// </value>
    public bool MouseDragging { get; private set; }

    /// <summary>
    /// The cursor position minus the widget's LocationOnScreen at the moment the drag starts, that
    /// is, where inside the widget it was grabbed. Pressing at (120, 60) on a widget whose screen
    /// location is (100, 50) gives (20, 10).
    /// </summary>
    private Vector2I mouseDraggingAnchor;

    /// <summary>
    /// このウィジェットの左上隅からドラッグを開始した点までの距離を取得または設定します。
    /// </summary>
    /// <value>
    /// <see cref="Vector2I"/>値。
    /// </value>
    public Vector2I MouseDraggingAnchor
    {
      get
      {
        return this.mouseDraggingAnchor;
      }

      set
      {
        this.mouseDraggingAnchor = value;
      }
    }

    /// <summary>
    /// Written by UpdateMouseDraggingOffset when a drag starts. Subtracting it from a screen point
    /// gives a point in the parent's content coordinates, because LocationOnScreen equals this
    /// offset plus Location.
    /// </summary>
    private Vector2I mouseDraggingOffset;

    /// <summary>
    /// 親ウィジェットの位置とスクロール、表示領域の余白を合わせた座標を取得または設定します。
    /// ルートウィジェットを基準とした座標からこの値を引くことで、
    /// 親ウィジェットを基準とした座標へと変換できます。
    /// </summary>
    /// <value>
    /// 親ウィジェットの位置とスクロールと余白から計算した
    /// <see cref="Vector2I"/>値。
    /// </value>
    /// <remarks>
    /// 親ウィジェットが存在しない場合、<see cref="Vector2I.Zero"/>が設定されます。
    /// </remarks>
    public Vector2I MouseDraggingOffset
    {
      get
      {
        return this.mouseDraggingOffset;
      }

      set
      {
        this.mouseDraggingOffset = value;
      }
    }

    /// <summary>このコンポーネントに結び付けられている<see cref="T:System.Object"/>を取得または設定します。</summary>
    /// <returns>
    /// このコンポーネントに結び付けられている<see cref="T:System.Object"/>。既定値は null です。
    /// </returns>
    public object Tag
    {
      get
      {
        return this.tag;
      }

      set
      {
        // The != on object compares references, so assigning an equal but distinct instance, such
        // as a second boxed copy of the same number, still counts as a change and raises both
        // events.
        if (value != this.tag)
        {
          this.tag = value;
          this.OnPropertyChanged(new PropertyChangeEventArgs("Tag"));
          this.OnTagChanged(EventArgs.Empty);
        }
      }
    }

    private object tag;

    /// <summary>
    /// Created only when the first handler is added through an event accessor. Invoke reads the
    /// field directly, so raising an event on a widget without handlers allocates nothing.
    /// </summary>
    private EventHandlerList eventHandlers;

    private EventHandlerList EventHandlers
    {
      get
      {
        if (this.eventHandlers == null)
        {
          this.eventHandlers = new EventHandlerList();
        }

        return this.eventHandlers;
      }
    }

    /// <summary>
    /// プロパティが変更されたときに発生します。
    /// </summary>
    public event EventHandler<PropertyChangeEventArgs> PropertyChanged;

    /// <summary>
    /// Identity-only keys shared by all instances; each event uses its own object to find its
    /// delegate in the per-instance EventHandlerList.
    /// </summary>
    private static readonly object visibleChangedEventKey = new object();

    /// <summary>
    /// プロパティ<see cref="Visible"/>が変更されたときに発生します。
    /// </summary>
    public event EventHandler VisibleChanged
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.visibleChangedEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.visibleChangedEventKey, value);
      }
    }

    private static readonly object locationChangedEventKey = new object();

    /// <summary>
    /// プロパティ<see cref="Location"/>が変更されたときに発生します。
    /// </summary>
    public event EventHandler LocationChanged
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.locationChangedEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.locationChangedEventKey, value);
      }
    }

    private static readonly object sizeChangedEventKey = new object();

    /// <summary>
    /// プロパティ<see cref="Size"/>が変更されたときに発生します。
    /// </summary>
    public event EventHandler SizeChanged
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.sizeChangedEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.sizeChangedEventKey, value);
      }
    }

    private static readonly object contentSizeChangedEventKey = new object();

    /// <summary>
    /// プロパティ<see cref="ContentSize"/>が変更されたときに発生します。
    /// </summary>
    public event EventHandler ContentSizeChanged
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.contentSizeChangedEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.contentSizeChangedEventKey, value);
      }
    }

    private static readonly object mouseHoveredWidgetChangedEventKey = new object();

    /// <summary>
    /// プロパティ<see cref="MouseHoveredWidget"/>が変更されたときに発生します。
    /// </summary>
    public event EventHandler MouseHoveredWidgetChanged
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.mouseHoveredWidgetChangedEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.mouseHoveredWidgetChangedEventKey, value);
      }
    }

    private static readonly object mouseCapturedWidgetChangedEventKey = new object();

    /// <summary>
    /// プロパティ<see cref="MouseCapturedWidget"/>が変更されたときに発生します。
    /// </summary>
    public event EventHandler MouseCapturedWidgetChanged
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.mouseCapturedWidgetChangedEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.mouseCapturedWidgetChangedEventKey, value);
      }
    }

    private static readonly object tagChangedEventKey = new object();

    /// <summary>
    /// プロパティ<see cref="Tag"/>が変更されたときに発生します。
    /// </summary>
    public event EventHandler TagChanged
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.tagChangedEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.tagChangedEventKey, value);
      }
    }

    private static readonly object mouseMoveEventKey = new object();

    /// <summary>
    /// マウスカーソルを移動したときに発生します。
    /// </summary>
    public event EventHandler<MouseEventArgs> MouseMove
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.mouseMoveEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.mouseMoveEventKey, value);
      }
    }

    private static readonly object mouseDownEventKey = new object();

    /// <summary>
    /// マウスボタンを押下したときに発生します。
    /// </summary>
    public event EventHandler<MouseEventArgs> MouseDown
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.mouseDownEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.mouseDownEventKey, value);
      }
    }

    private static readonly object mouseUpEventKey = new object();

    /// <summary>
    /// マウスボタンを離したときに発生します。
    /// </summary>
    public event EventHandler<MouseEventArgs> MouseUp
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.mouseUpEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.mouseUpEventKey, value);
      }
    }

    private static readonly object mouseWheelEventKey = new object();

    /// <summary>
    /// マウスホイールを回したときに発生します。
    /// </summary>
    public event EventHandler<MouseEventArgs> MouseWheel
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.mouseWheelEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.mouseWheelEventKey, value);
      }
    }

    /// <summary>
    /// Click tracking on the widget receiving the Perform* calls: the button of the last press, the
    /// running press count, the widget that was pressed, and the buttons pressed and not yet
    /// released.
    /// </summary>
    private MouseButton mouseClickLastDownButton;
    private int mouseClickCount;
    private Widget mouseClickTarget;
    private MouseButtons mouseClickButtons;

    private static readonly object mouseClickEventKey = new object();

    /// <summary>
    /// マウスボタンを離したときに、直前に発生した<see cref="Widget.MouseDown"/>イベントの
    /// 発生先であれば<see cref="Widget.MouseHoveredWidget"/>に対して発生します。
    /// </summary>
    public event EventHandler<MouseClickEventArgs> MouseClick
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.mouseClickEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.mouseClickEventKey, value);
      }
    }

    private static readonly object clickEventKey = new object();

    /// <summary>
    /// マウスボタンをクリックしたときに<see cref="Widget.MouseHoveredWidget"/>に対して発生します。
    /// </summary>
    public event EventHandler Click
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.clickEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.clickEventKey, value);
      }
    }

    private static readonly object doubleClickEventKey = new object();

    /// <summary>
    /// マウスボタンをダブルクリックしたときに<see cref="Widget.MouseHoveredWidget"/>に対して発生します。
    /// </summary>
    public event EventHandler DoubleClick
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.doubleClickEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.doubleClickEventKey, value);
      }
    }

    private static readonly object enterMouseDraggingEventKey = new object();

    /// <summary>
    /// マウスのドラッグが始まったとき<see cref="Widget.MouseCapturedWidget"/>
    /// に対して発生します。
    /// </summary>
    public event EventHandler EnterMouseDragging
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.enterMouseDraggingEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.enterMouseDraggingEventKey, value);
      }
    }

    private static readonly object exitMouseDraggingEventKey = new object();

    /// <summary>
    /// マウスのドラッグが終わったとき<see cref="Widget.MouseCapturedWidget"/>
    /// に対して発生します。
    /// </summary>
    public event EventHandler ExitMouseDragging
    {
      add
      {
        this.EventHandlers.AddHandler(Widget.exitMouseDraggingEventKey, value);
      }

      remove
      {
        this.EventHandlers.RemoveHandler(Widget.exitMouseDraggingEventKey, value);
      }
    }

    /// <summary>
    /// <see cref="Widget"/>クラスのインスタンスを初期化します。
    /// </summary>
    public Widget()
    {
      // The suspend-layout counter is not created here; SuspendLayout creates it on first use, and
      // the other members check it for null.
      this.visible = true;
      this.Children = new WidgetCollection();
      // Both collection events are wired before any child can be added, so every inserted child is
      // attached and every removed one detached.
      this.Children.CollectionChanging += new EventHandler<ObservableCollectionChangeEventArgs<Widget>>(this.Children_CollectionChanging);
      this.Children.CollectionChanged += new EventHandler<ObservableCollectionChangeEventArgs<Widget>>(this.Children_CollectionChanged);
      this.childrenLockCounter = new LockCounter();
      this.layoutCoreLockCounter = new LockCounter();
    }

    /// <summary>
    /// 子ウィジェットが必要とする大きさを計算します。
    /// </summary>
    public Vector2I MeasureContentSize()
    {
      // Takes the largest X2 and Y2 over the visible, non-null children, in this widget's content
      // coordinates. Starting at zero keeps the result non-negative: no children gives (0, 0), and
      // children with X2 of 10 and 35 and Y2 of 25 and 10 give (35, 25).
      int cx = 0, cy = 0;
      foreach (var child in this.Children)
      {
        if (child != null && child.visible)
        {
          cx = Math.Max(child.bounds.X2, cx);
          cy = Math.Max(child.bounds.Y2, cy);
        }
      }

      return new Vector2I(cx, cy);
    }

    /// <summary>
    /// Reused between GetAt calls and cleared at the start of each call, so hit testing does not
    /// allocate a new stack for every mouse event.
    /// </summary>
    private Stack<Widget> getAtStack;

    /// <summary>
    /// <paramref name="point"/>のカーソルがある<paramref name="attributes"/>属性を持つ
    /// ウィジェットを呼び出し先である<see cref="Widget"/>から辿って探します。
    /// </summary>
    /// <param name="point">
    /// ウィジェットを探すポイントを<see cref="Vector2I"/>値で指定します。
    /// </param>
    /// <param name="attributes">
    /// ウィジェットに関連がある<see cref="WidgetAttributes"/>値を指定します。
    /// </param>
    /// <returns>
    /// 見つかったら<see cref="Widget"/>値が返されます。ウィジェットが見つからない
    /// 場合<see langword="null"/> が返されます。
    /// </returns>
    public Widget GetAt(Vector2I point, WidgetAttributes attributes)
    {
      Widget result = null;
      if (this.visible)
      {
        var clipBoundsOnScreen = this.ClipBoundsOnScreen;

        // A widget that is being dragged is excluded together with its subtree, so hit tests
        // during a drag see what lies behind the dragged widget.
        if (clipBoundsOnScreen.Contains(point) && !this.MouseDragging)
        {
          if (this.getAtStack == null)
          {
            this.getAtStack = new Stack<Widget>();
          }
          else
          {
            this.getAtStack.Clear();
          }

          // The walk descends a single path. Children containing the point are pushed in
          // collection order, so the last one, which is also drawn in front, is popped next.
          this.getAtStack.Push(this);

          while (this.getAtStack.Count > 0)
          {
            var target = this.getAtStack.Pop();

            // Any shared bit is enough. Later pops lie deeper on the path and overwrite result, so
            // the deepest matching widget wins even when the widget under the cursor matches
            // nothing: with a Clickable panel holding a label that has no flags, pointing at the
            // label returns the panel.
            if (BitUtil.GetPopCount((int)target.attributes & (int)attributes) > 0)
            {
              result = target;
            }

            // The count after the pop; the check below compares against it to tell whether this
            // target had any child under the point.
            var prevCount = this.getAtStack.Count;

            foreach (var child in target.Children)
            {
              if (child != null && child.visible)
              {
                if (child.ClipBoundsOnScreen.Contains(point) && !child.MouseDragging)
                {
                  this.getAtStack.Push(child);
                }
              }
            }

            // 子ウィジェットへスタックプッシュしたか（点の上に子ウィジェットがあったか）
            if (this.getAtStack.Count == prevCount)
            {
              // Stops at the first widget that has no child under the point. Siblings still on the
              // stack are never visited, so only the frontmost child at each level is followed.
              // The loop cannot end with an empty stack, so the final return null is reached only
              // when this widget is hidden, being dragged, or does not contain the point.
              return result;
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// 指定する条件に一致する子ウィジェットを取得します。
    /// </summary>
    /// <param name="match">
    /// 一致を確認する<see cref="System.Predicate{Widget}"/>デリゲート。
    /// </param>
    public Widget FindChild(Predicate<Widget> match)
    {
      if (match == null)
      {
        throw new ArgumentNullException("match");
      }

      // Depth-first search that starts with this widget itself, so a predicate matching the caller
      // returns the caller. Children are pushed in order, so the last child's subtree is searched
      // first; hidden widgets are included, and the first match ends the search.
      var stack = new Stack<Widget>();
      stack.Push(this);

      while (stack.Count > 0)
      {
        var target = stack.Pop();
        if (match(target))
        {
          return target;
        }

        if (target.Children.Count > 0)
        {
          foreach (var child in target.Children)
          {
            if (child != null)
            {
              stack.Push(child);
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// ウィジェットが描画の段階で前面へ配置されるよう<see cref="Widget.Parent"/>の
    /// 子ウィジェットの末尾に配置します。
    /// </summary>
    public void BringToFront()
    {
      if (this.Parent == null)
      {
        return;
      }

      // Remove and Add run under the parent's children lock, so the collection handlers skip
      // detaching and reattaching: Parent, event subscriptions and caches stay as they are, and no
      // layout runs. The widget ends up last in Children, which is drawn in front, popped first by
      // GetAt and visited first by the reversed event dispatch.
      this.Parent.childrenLockCounter.Lock(delegate()
      {
        this.Parent.Children.Remove(this);
        this.Parent.Children.Add(this);
      });

      // Only this widget's area is repainted; the parent is not invalidated.
      this.Invalidate();
    }

    /// <summary>
    /// ウィジェットの描画領域を無効にします。
    /// </summary>
    public void Invalidate()
    {
      if (this.visible)
      {
        // Uses the clip rectangle, so parts cut off by ancestors are not sent for repaint.
        var boundsOnScreen = this.ClipBoundsOnScreen;
        this.InvalidateCore(ref boundsOnScreen);
      }
    }

    /// <summary>
    /// The rectangle is in root coordinates and is passed on unclipped; it is ignored while this
    /// widget is hidden.
    /// </summary>
    public void Invalidate(Rectangle2I boundsOnScreen)
    {
      if (this.visible)
      {
        this.InvalidateCore(ref boundsOnScreen);
      }
    }

    /// <summary>
    /// ウィジェット群の配置を中断し、
    /// <see cref="ResumeLayout()"/>メソッドが呼び出されるまで
    /// ウィジェットの位置とサイズが正しい状態に調整されません。
    /// </summary>
    public void SuspendLayout()
    {
      if (this.suspendLayoutLockCounter == null)
      {
        this.suspendLayoutLockCounter = new LockCounter();
      }

      // Calls nest: each SuspendLayout needs a matching ResumeLayout before PerformLayout does
      // anything again.
      this.suspendLayoutLockCounter.Lock();
    }

    /// <summary>
    /// <paramref name="method"/>の処理が終了するまでウィジェット群の配置を中断します。
    /// </summary>
    /// <param name="method">
    /// 実行する<see cref="MethodInvoker"/>デリゲートメソッド。
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="method"/>がnullです。
    /// </exception>
    public void SuspendLayout(MethodInvoker method)
    {
      if (method == null)
      {
        throw new ArgumentNullException("method");
      }

      this.SuspendLayout();

      // The finally block makes ResumeLayout run even when method throws, so an exception cannot
      // leave layout suspended.
      try
      {
        method();
      }
      finally
      {
        this.ResumeLayout();
      }
    }

    /// <summary>
    /// <see cref="SuspendLayout()"/>メソッドによって中断されたウィジェット群の
    /// 位置とサイズを正しい状態に調整する処理を再開します。
    /// </summary>
    public void ResumeLayout()
    {
      // Layout runs only when Unlock returns true; a null counter means SuspendLayout was never
      // called, and the call then does nothing.
      if (this.suspendLayoutLockCounter != null && this.suspendLayoutLockCounter.Unlock())
      {
        this.PerformLayout();
      }
    }

    /// <summary>
    /// ウィジェット群の位置とサイズを正しい状態に調整します。
    /// </summary>
    public void PerformLayout()
    {
      // Requests made while suspended are not recorded; only the layout that ResumeLayout performs
      // catches up on them.
      if (this.suspendLayoutLockCounter != null && this.suspendLayoutLockCounter.IsLocked)
      {
        return;
      }

      // Guards against reentry: moving or resizing children inside PerformLayoutCore raises their
      // LocationChanged or SizeChanged, which call this method again on the parent, and those
      // calls return here.
      if (this.layoutCoreLockCounter.IsLocked)
      {
        return;
      }

      this.layoutCoreLockCounter.Lock(delegate()
      {
        this.PerformLayoutCore();
      });
      // Measured outside the lock after the core layout, so ContentSize reflects the final child
      // positions; the assignment raises its events only if the size changed.
      this.ContentSize = this.MeasureContentSize();
    }

    public void PerformKeyDown(KeyCode code)
    {
    }

    public void PerformKeyUp(KeyCode code)
    {
    }

    public void PerformMouseMove(Vector2I point)
    {
      this.SuspendPaint(delegate()
      {
        var root = this.Root;
        // Hover uses WidgetAttributes.All, so the hovered widget is the deepest widget on the hit
        // path that has any attribute set.
        root.MouseHoveredWidget = this.GetAt(point, WidgetAttributes.All);

        if (root.mouseHoveredWidget != null)
        {
          // A captured widget that is not dragging receives the move even when the cursor is
          // elsewhere; otherwise the hovered widget does. Nothing is dispatched while no widget is
          // hovered, even if one is captured.
          this.MouseMoveInner(root.mouseCapturedWidget != null && !root.mouseCapturedWidget.MouseDragging ? root.mouseCapturedWidget : root.mouseHoveredWidget, point);
        }

        // Any move between presses resets the count, so a double click is recognized only when no
        // move arrives between the two presses on the same target.
        if (this.mouseClickTarget != null)
        {
          this.mouseClickCount = 0;
        }

        if (MouseButtonHelper.Contains(this.mouseMoveMouseButtons, MouseButton.Primary) &&
            root.mouseCapturedWidget != null &&
            root.mouseCapturedWidget.MouseDragging)
        {
          // Puts the grabbed point back under the cursor, in parent content coordinates. With
          // anchor (20, 10), offset (100, 50) and cursor (180, 90), the new location is (60, 30).
          var newLocation = point - root.mouseCapturedWidget.mouseDraggingAnchor - root.mouseCapturedWidget.mouseDraggingOffset;

          var parentArea = Vector2I.Zero;
          if (root.mouseCapturedWidget.Parent != null)
          {
            parentArea = root.mouseCapturedWidget.Parent.maximumContentSize;
          }

          // The parent's MaximumContentSize minus the child's size gives the allowed range. With a
          // parent maximum of (200, 100) and a child of (50, 20), x is clamped to 0..150 and y to
          // 0..80, so a cursor far to the right stops at x = 150. An axis with a negative range,
          // including the default zero maximum with a non-empty child, is not clamped here, and
          // only the non-negative rule in Bounds applies.
          var range = parentArea - root.mouseCapturedWidget.Size;
          if (range.X >= 0)
          {
            newLocation.X = MathUtil.Clamp(newLocation.X, 0, range.X);
          }

          if (range.Y >= 0)
          {
            newLocation.Y = MathUtil.Clamp(newLocation.Y, 0, range.Y);
          }

          // Goes through Location and Bounds, so LocationSetter, clamping, events and parent
          // layout all apply during a drag.
          root.mouseCapturedWidget.Location = newLocation;
        }
      });
    }

    public void PerformMouseDown(Vector2I point, MouseButton button)
    {
      this.mouseMoveMouseButtons = MouseButtonHelper.AttachButton(this.mouseMoveMouseButtons, button);

      this.SuspendPaint(delegate()
      {
        var root = this.Root;
        root.MouseHoveredWidget = this.GetAt(point, WidgetAttributes.All);
        // The Tertiary button looks for ClickableWithWheel widgets and every other button looks
        // for Clickable ones; the result is null when nothing suitable is under the cursor.
        var newMouseCapturedWidget = this.GetAt(point, button == MouseButton.Tertiary ? WidgetAttributes.ClickableWithWheel : WidgetAttributes.Clickable);

        // A dragging capture is kept, so pressing another button in the middle of a drag does not
        // take the capture away.
        if (root.mouseCapturedWidget == null ||
            !root.mouseCapturedWidget.MouseDragging)
        {
          root.MouseCapturedWidget = newMouseCapturedWidget;
        }

        this.mouseClickButtons = MouseButtonHelper.AttachButton(this.mouseClickButtons, button);
        // A different target or a different button starts counting again. Pressing the same button
        // on the same widget keeps the count, which PerformMouseUp then increments.
        if (this.mouseClickTarget != newMouseCapturedWidget ||
            this.mouseClickLastDownButton != button)
        {
          this.mouseClickTarget = newMouseCapturedWidget;
          this.mouseClickLastDownButton = button;
          this.mouseClickCount = 0;
        }

        // Only the Primary button starts a drag, and only on a captured Draggable widget that is
        // not already dragging. The anchor and offset are taken before BringToFront, and
        // MouseDragging is set before the hooks, so EnterMouseDraggingCore and its event already
        // read true.
        if (button == MouseButton.Primary &&
            root.mouseCapturedWidget != null &&
            root.mouseCapturedWidget.Draggable &&
            !root.mouseCapturedWidget.MouseDragging)
        {
          root.mouseCapturedWidget.mouseDraggingAnchor = point - root.mouseCapturedWidget.LocationOnScreen;
          root.mouseCapturedWidget.UpdateMouseDraggingOffset();

          // Reordering keeps the dragged widget in front of its siblings for drawing, hit testing
          // and dispatch.
          root.mouseCapturedWidget.BringToFront();

          root.mouseCapturedWidget.MouseDragging = true;
          root.mouseCapturedWidget.EnterMouseDraggingCore();
          root.mouseCapturedWidget.OnEnterMouseDragging(EventArgs.Empty);
        }

        if (newMouseCapturedWidget != null)
        {
          // The press goes to the widget just hit, even while an older drag keeps the capture.
          this.MouseDownInner(newMouseCapturedWidget, point, button);
        }
      });
    }

    public void PerformMouseUp(Vector2I point, MouseButton button)
    {
      this.mouseMoveMouseButtons = MouseButtonHelper.DetachButton(this.mouseMoveMouseButtons, button);

      this.SuspendPaint(delegate()
      {
        var root = this.Root;
        root.MouseHoveredWidget = this.GetAt(point, WidgetAttributes.All);

        if (root.mouseHoveredWidget != null)
        {
          // Same target choice as for moves; a release outside every widget with attributes is not
          // dispatched, not even to the captured widget.
          this.MouseUpInner(root.mouseCapturedWidget != null && !root.mouseCapturedWidget.MouseDragging ? root.mouseCapturedWidget : root.mouseHoveredWidget, point, button);
        }

        // A click needs the press and the release on the same widget: the click target comes from
        // a Clickable or ClickableWithWheel hit test and has to equal the hovered widget, and the
        // button has to be still recorded as pressed.
        if (this.mouseClickTarget != null && this.mouseClickTarget == root.mouseHoveredWidget &&
            MouseButtonHelper.Contains(this.mouseClickButtons, button))
        {
          // When another button was pressed after this one, the release starts a fresh count and
          // reports a count of one.
          if (this.mouseClickLastDownButton != button)
          {
            this.mouseClickCount = 0;
          }

          // The count grows with each release on the same target and button. Three Primary clicks
          // with no move in between raise Click on the first, DoubleClick on the second and, on
          // the third, only MouseClick with a count of 3.
          ++this.mouseClickCount;
          root.mouseHoveredWidget.OnMouseClick(new MouseClickEventArgs(point, button, this.mouseClickCount));

          // MouseClick is raised for any button; Click and DoubleClick are raised only for
          // Primary.
          if (button == MouseButton.Primary)
          {
            switch (this.mouseClickCount)
            {
            case 1:
              root.mouseHoveredWidget.OnClick(EventArgs.Empty);
              break;
            case 2:
              root.mouseHoveredWidget.OnDoubleClick(EventArgs.Empty);
              break;
            }
          }
        }

        // Removed after the click check so that the check above still sees the button.
        this.mouseClickButtons = MouseButtonHelper.DetachButton(this.mouseClickButtons, button);

        // Only a Primary release ends a drag. The exit hook and event run before MouseDragging is
        // cleared, so they still read true.
        if (button == MouseButton.Primary &&
            root.mouseCapturedWidget != null &&
            root.mouseCapturedWidget.MouseDragging)
        {
          root.mouseCapturedWidget.ExitMouseDraggingCore();
          root.mouseCapturedWidget.OnExitMouseDragging(EventArgs.Empty);
          root.mouseCapturedWidget.MouseDragging = false;
        }

        // Capture is released only when no drag remains, so releasing another button during a drag
        // keeps the capture.
        if (root.mouseCapturedWidget != null && !root.mouseCapturedWidget.MouseDragging)
        {
          root.MouseCapturedWidget = null;
        }
      });
    }

    public void PerformMouseWheel(Vector2I point, int notches)
    {
      this.SuspendPaint(delegate()
      {
        var root = this.Root;
        root.MouseHoveredWidget = this.GetAt(point, WidgetAttributes.All);

        // Wheel input drops a capture that is not dragging, then targets the ClickableWithWheel
        // widget under the cursor; click counting and held buttons are left untouched.
        if (root.mouseCapturedWidget != null && !root.mouseCapturedWidget.MouseDragging)
        {
          root.MouseCapturedWidget = null;
        }

        var target = this.GetAt(point, WidgetAttributes.ClickableWithWheel);
        if (target != null)
        {
          this.MouseWheelInner(target, point, notches);
        }
      });
    }

    /// <summary>
    /// 親ウィジェットの位置とスクロール、余白から<see cref="MouseDraggingOffset"/>を計算し直します。
    /// </summary>
    public void UpdateMouseDraggingOffset()
    {
      // Reset first so a widget without a parent gets Vector2I.Zero. With a parent, the offset
      // equals the parent's LocationOnScreen plus its padding-minus-scroll shift, which is exactly
      // what LocationOnScreen adds on top of this widget's own Location.
      this.mouseDraggingOffset = Vector2I.Zero;
      if (this.Parent != null)
      {
        this.mouseDraggingOffset += this.Parent.LocationOnScreen;
        var scrollable = this.Parent as IScrollable;
        if (scrollable != null)
        {
          this.mouseDraggingOffset += -scrollable.ScrollPosition + scrollable.ContentPadding;
        }
      }
    }

    /// <summary>
    /// ウィジェットの描画処理に関わるプロパティが変更されたとき
    /// <see cref="Widget.RenderingContext"/>のパラメータをプロパティ値を元に調整します。
    /// </summary>
    protected virtual void SetupRenderingContextCore()
    {
    }

    /// <summary>
    /// <see cref="Widget.Location"/>プロパティが変更されたタイミングを知らせます。
    /// </summary>
    protected virtual void ChangeLocationCore()
    {
    }

    /// <summary>
    /// <see cref="Widget.Size"/>プロパティが変更されたタイミングを知らせます。
    /// </summary>
    protected virtual void ChangeSizeCore()
    {
    }

    /// <summary>
    /// ウィジェット群の位置とサイズを調整します。
    /// </summary>
    protected virtual void PerformLayoutCore()
    {
    }

    /// <see cref="OnMouseMove"/>メソッドを参照してください。
    protected virtual void MouseMoveCore(Widget target, Vector2I point)
    {
    }

    /// <see cref="OnMouseDown"/>メソッドを参照してください。
    protected virtual void MouseDownCore(Widget target, Vector2I point, MouseButton button)
    {
    }

    /// <see cref="OnMouseUp"/>メソッドを参照してください。
    protected virtual void MouseUpCore(Widget target, Vector2I point, MouseButton button)
    {
    }

    /// <see cref="OnMouseWheel"/>メソッドを参照してください。
    protected virtual void MouseWheelCore(Widget target, Vector2I point, int notches)
    {
    }

    /// <summary>
    /// マウスのドラッグが始まったタイミングを知らせます。
    /// </summary>
    protected virtual void EnterMouseDraggingCore()
    {
    }

    /// <summary>
    /// マウスのドラッグが終わったタイミングを知らせます。
    /// </summary>
    protected virtual void ExitMouseDraggingCore()
    {
    }

    /// <summary>
    /// ウィジェットのキャッシュ領域を失効させます。
    /// </summary>
    protected void ClearBoundsCache()
    {
      // Resets both caches on this widget and, through recursion, on every descendant, since each
      // of their screen positions is built from ancestor locations.
      this.locationOnScreenCache = null;
      this.clipBoundsOnScreenCache = null;

      foreach (var child in this.Children)
      {
        if (child != null)
        {
          child.ClearBoundsCache();
        }
      }
    }

    /// <summary>
    /// <see cref="Widget.RenderingContext"/>の色情報から指定した名前の色を取得します。
    /// </summary>
    /// <param name="name">
    /// 色情報の名前。
    /// </param>
    /// <returns>
    /// 色を表す<see cref="Argb32Color"/>値。<see cref="Widget.RenderingContext"/>がnullの場合は既定値。
    /// </returns>
    protected Argb32Color GetColorProperty(string name)
    {
      // Colors are stored in the rendering context under this widget and the name, so they cannot
      // be read while no context is reachable; the default color is returned then.
      var renderingContext = this.RenderingContext;
      if (renderingContext != null)
      {
        return renderingContext.Colors.GetColor(this, name);
      }

      return default(Argb32Color);
    }

    /// <summary>
    /// <see cref="Widget.RenderingContext"/>の色情報に指定した名前の色を設定します。
    /// </summary>
    /// <param name="name">
    /// 色情報の名前。
    /// </param>
    /// <param name="value">
    /// 設定する<see cref="Argb32Color"/>値。
    /// </param>
    protected void SetColorProperty(string name, Argb32Color value)
    {
      // Compared with the stored value so equal assignments raise nothing. Without a rendering
      // context the value is dropped without notice. The reported property name appends "Color",
      // so "Border" is reported as "BorderColor".
      if (value != this.GetColorProperty(name))
      {
        var renderingContext = this.RenderingContext;
        if (renderingContext != null)
        {
          renderingContext.Colors.SetColor(this, name, value);
          this.OnPropertyChanged(new PropertyChangeEventArgs(name + "Color"));
          this.Invalidate();
        }
      }
    }

    /// <summary>
    /// ウィジェットのプロパティが変更されたことを知らせます。
    /// </summary>
    /// <param name="e">
    /// 変更されたプロパティの情報。
    /// </param>
    protected virtual void OnPropertyChanged(PropertyChangeEventArgs e)
    {
      // Copied to a local so that a handler removed on another thread between the null check and
      // the call cannot lead to a call on null.
      var handler = this.PropertyChanged;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    /// <summary>
    /// Each raiser looks up its own key in the handler list; an override that does not call the
    /// base method suppresses the event.
    /// </summary>
    protected virtual void OnVisibleChanged(EventArgs e)
    {
      this.Invoke(Widget.visibleChangedEventKey, e);
    }

    protected virtual void OnLocationChanged(EventArgs e)
    {
      this.Invoke(Widget.locationChangedEventKey, e);
    }

    protected virtual void OnSizeChanged(EventArgs e)
    {
      this.Invoke(Widget.sizeChangedEventKey, e);
    }

    protected virtual void OnContentSizeChanged(EventArgs e)
    {
      this.Invoke(Widget.contentSizeChangedEventKey, e);
    }

    protected virtual void OnMouseHoveredWidgetChanged(EventArgs e)
    {
      this.Invoke(Widget.mouseHoveredWidgetChangedEventKey, e);
    }

    protected virtual void OnMouseCapturedWidgetChanged(EventArgs e)
    {
      this.Invoke(Widget.mouseCapturedWidgetChangedEventKey, e);
    }

    protected virtual void OnTagChanged(EventArgs e)
    {
      this.Invoke(Widget.tagChangedEventKey, e);
    }

    /// <summary>
    /// マウスカーソルを移動したことを知らせます。
    /// </summary>
    protected virtual void OnMouseMove(MouseEventArgs e)
    {
      this.Invoke<MouseEventArgs>(Widget.mouseMoveEventKey, e);
    }

    /// <summary>
    /// マウスボタンを押下したことを知らせます。
    /// </summary>
    protected virtual void OnMouseDown(MouseEventArgs e)
    {
      this.Invoke<MouseEventArgs>(Widget.mouseDownEventKey, e);
    }

    /// <summary>
    /// マウスボタンを離したことを知らせます。
    /// </summary>
    protected virtual void OnMouseUp(MouseEventArgs e)
    {
      this.Invoke<MouseEventArgs>(Widget.mouseUpEventKey, e);
    }

    /// <summary>
    /// マウスホイールを回したことを知らせます。
    /// </summary>
    protected virtual void OnMouseWheel(MouseEventArgs e)
    {
      this.Invoke<MouseEventArgs>(Widget.mouseWheelEventKey, e);
    }

    /// <summary>
    /// マウスボタンが押下されたあと、離されたことを知らせます。
    /// </summary>
    protected virtual void OnMouseClick(MouseClickEventArgs e)
    {
      this.Invoke<MouseClickEventArgs>(Widget.mouseClickEventKey, e);
    }

    /// <summary>
    /// ウィジェットがクリックされたことを知らせます。
    /// </summary>
    protected virtual void OnClick(EventArgs e)
    {
      this.Invoke(Widget.clickEventKey, e);
    }

    /// <summary>
    /// ウィジェットがダブルクリックされたことを知らせます。
    /// </summary>
    protected virtual void OnDoubleClick(EventArgs e)
    {
      this.Invoke(Widget.doubleClickEventKey, e);
    }

    /// <summary>
    /// ドラッグが開始されたことを知らせます。
    /// </summary>
    protected virtual void OnEnterMouseDragging(EventArgs e)
    {
      this.Invoke(Widget.enterMouseDraggingEventKey, e);
    }

    /// <summary>
    /// ドラッグが終了したことを知らせます。
    /// </summary>
    protected virtual void OnExitMouseDragging(EventArgs e)
    {
      this.Invoke(Widget.exitMouseDraggingEventKey, e);
    }

    /// <summary>
    /// このウィジェットと子ウィジェットの描画に関わる設定を
    /// <see cref="Widget.RenderingContext"/>に反映します。
    /// </summary>
    private void SetupRenderingContext()
    {
      // Pre-order: this widget's hook runs before its children's, so a child's setup can rely on
      // its parent's.
      this.SetupRenderingContextCore();
      foreach (var child in this.Children)
      {
        if (child != null)
        {
          child.SetupRenderingContext();
        }
      }
    }

    /// <summary>
    /// ref only avoids copying the rectangle, which is not modified; without a reachable rendering
    /// context the request is dropped.
    /// </summary>
    private void InvalidateCore(ref Rectangle2I boundsOnScreen)
    {
      var renderingContext = this.RenderingContext;
      if (renderingContext != null)
      {
        renderingContext.Invalidate(boundsOnScreen);
      }
    }

    /// <summary>
    /// The context is read once, so the same instance is resumed even if method changes
    /// CustomRenderingContext; the finally block runs ResumePaint after an exception too. Without a
    /// context, method still runs.
    /// </summary>
    private void SuspendPaint(MethodInvoker method)
    {
      var renderingContext = this.RenderingContext;
      if (renderingContext != null)
      {
        renderingContext.SuspendPaint();
      }

      try
      {
        method();
      }
      finally
      {
        if (renderingContext != null)
        {
          renderingContext.ResumePaint();
        }
      }
    }

    /// <summary>
    /// Visits the whole subtree, children in reverse order so the frontmost comes first,
    /// depth-first, with each widget's hook running after its children's. MouseMoveCore therefore
    /// sees every move at every widget whatever the target, while only the target raises MouseMove.
    /// The three methods below follow the same traversal.
    /// </summary>
    private void MouseMoveInner(Widget target, Vector2I point)
    {
      LightweightListUtil.ReversedForEach(this.Children, delegate(Widget child)
      {
        if (child != null)
        {
          child.MouseMoveInner(target, point);
        }
      });

      this.MouseMoveCore(target, point);
      if (target == this)
      {
        this.OnMouseMove(new MouseEventArgs(point));
      }
    }

    private void MouseDownInner(Widget target, Vector2I point, MouseButton button)
    {
      LightweightListUtil.ReversedForEach(this.Children, delegate(Widget child)
      {
        if (child != null)
        {
          child.MouseDownInner(target, point, button);
        }
      });

      this.MouseDownCore(target, point, button);
      if (target == this)
      {
        this.OnMouseDown(new MouseEventArgs(point, button));
      }
    }

    private void MouseUpInner(Widget target, Vector2I point, MouseButton button)
    {
      LightweightListUtil.ReversedForEach(this.Children, delegate(Widget child)
      {
        if (child != null)
        {
          child.MouseUpInner(target, point, button);
        }
      });

      this.MouseUpCore(target, point, button);
      if (target == this)
      {
        this.OnMouseUp(new MouseEventArgs(point, button));
      }
    }

    private void MouseWheelInner(Widget target, Vector2I point, int notches)
    {
      LightweightListUtil.ReversedForEach(this.Children, delegate(Widget child)
      {
        if (child != null)
        {
          child.MouseWheelInner(target, point, notches);
        }
      });

      this.MouseWheelCore(target, point, notches);
      if (target == this)
      {
        this.OnMouseWheel(new MouseEventArgs(point, notches));
      }
    }

    /// <summary>
    /// The stored delegate is cast with as; a delegate under this key that is not a plain
    /// EventHandler is ignored rather than called.
    /// </summary>
    private void Invoke(object key, EventArgs e)
    {
      if (this.eventHandlers != null)
      {
        var @delegate = this.eventHandlers[key] as EventHandler;
        if (@delegate != null)
        {
          @delegate(this, e);
        }
      }
    }

    /// <summary>
    /// Generic counterpart used by the mouse events, whose handlers are
    /// EventHandler&lt;TEventArgs&gt;.
    /// </summary>
    private void Invoke<TEventArgs>(object key, TEventArgs e)
        where TEventArgs : EventArgs
    {
      if (this.eventHandlers != null)
      {
        var @delegate = this.eventHandlers[key] as EventHandler<TEventArgs>;
        if (@delegate != null)
        {
          @delegate(this, e);
        }
      }
    }

    /// <summary>
    /// Caches are cleared first because the child's screen location now depends on this widget.
    /// Subscribing to the three events makes this widget re-run layout when the child changes. When
    /// this widget has a context and the child has none of its own, the child and its descendants
    /// run their setup.
    /// </summary>
    private void AttachChild(Widget child)
    {
      child.ClearBoundsCache();

      child.Parent = this;
      child.VisibleChanged += this.Child_VisibleChanged;
      child.LocationChanged += this.Child_LocationChanged;
      child.SizeChanged += this.Child_SizeChanged;

      if (child.customRenderingContext == null && this.RenderingContext != null)
      {
        child.SetupRenderingContext();
      }
    }

    /// <summary>
    /// Mirrors AttachChild; caches are cleared because the child becomes the root of its own tree.
    /// Rendering context setup is not undone.
    /// </summary>
    private void DetachChild(Widget child)
    {
      child.ClearBoundsCache();

      child.Parent = null;
      child.VisibleChanged -= this.Child_VisibleChanged;
      child.LocationChanged -= this.Child_LocationChanged;
      child.SizeChanged -= this.Child_SizeChanged;
    }

    /// <summary>
    /// True only when all bits of value are set, so an empty value always gives true.
    /// </summary>
    private static bool HasAttributes(WidgetAttributes attributes, WidgetAttributes value)
    {
      return (attributes & value) == value;
    }

    /// <summary>
    /// ORs the bits in or masks them out, and leaves the other flags as they are.
    /// </summary>
    private static void SetAttributes(ref WidgetAttributes attributes, WidgetAttributes value, bool flag)
    {
      if (flag)
      {
        attributes = attributes | value;
      }
      else
      {
        attributes = attributes & ~value;
      }
    }

    /// <summary>
    /// Intersects the widget's screen rectangle with each ancestor's full screen rectangle up to
    /// the root. Once the result is empty, further ancestors cannot enlarge it, so the walk stops
    /// early.
    /// </summary>
    private static void CalculateClipBounds(Widget target, out Rectangle2I result)
    {
      result = target.BoundsOnScreen;

      for (Widget parent = target.Parent; parent != null; parent = parent.Parent)
      {
        result.Intersect(parent.BoundsOnScreen);
        if (result.IsEmpty)
        {
          return;
        }
      }
    }

    /// <summary>
    /// Runs before the collection changes, while removed items are still in it. Inserting or
    /// setting a widget that already has a parent throws, so a widget must be removed from one
    /// parent before it is added to another; a Set that puts a widget in place of itself also
    /// throws, because that widget still has this parent.
    /// </summary>
    private void Children_CollectionChanging(object sender, ObservableCollectionChangeEventArgs<Widget> e)
    {
      if (this.childrenLockCounter.IsLocked)
      {
        return;
      }

      switch (e.Action)
      {
      case ObservableCollectionChangeAction.Set:
      case ObservableCollectionChangeAction.Insert:
        if (e.NewItem != null && e.NewItem.Parent != null)
        {
          throw new InvalidOperationException("Cannot set the child.");
        }

        break;
      }

      switch (e.Action)
      {
      case ObservableCollectionChangeAction.Clear:
        // Detaches every current child before the list is emptied, since the Changed handler can
        // no longer reach them afterwards.
        foreach (var child in this.Children)
        {
          if (child != null)
          {
            this.DetachChild(child);
          }
        }

        break;
      case ObservableCollectionChangeAction.Set:
      case ObservableCollectionChangeAction.Remove:
        if (e.OldItem != null)
        {
          this.DetachChild(e.OldItem);
        }

        break;
      }
    }

    /// <summary>
    /// Attaches the new item once it is in the list; then, for every action including Remove and
    /// Clear, lays out and repaints this widget.
    /// </summary>
    private void Children_CollectionChanged(object sender, ObservableCollectionChangeEventArgs<Widget> e)
    {
      if (this.childrenLockCounter.IsLocked)
      {
        return;
      }

      switch (e.Action)
      {
      case ObservableCollectionChangeAction.Set:
      case ObservableCollectionChangeAction.Insert:
        if (e.NewItem != null)
        {
          this.AttachChild(e.NewItem);
        }

        break;
      }

      this.PerformLayout();
      this.Invalidate();
    }

    /// <summary>
    /// A child's visibility, location or size change can alter this widget's layout and
    /// ContentSize; reentry from this widget's own PerformLayoutCore is blocked by
    /// layoutCoreLockCounter.
    /// </summary>
    private void Child_VisibleChanged(object sender, EventArgs e)
    {
      this.PerformLayout();
    }

    private void Child_LocationChanged(object sender, EventArgs e)
    {
      this.PerformLayout();
    }

    private void Child_SizeChanged(object sender, EventArgs e)
    {
      this.PerformLayout();
    }
  }
}
