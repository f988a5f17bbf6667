namespace PeltaRia.UI.Widgets {
	/// <summary>
	/// ウィジェットの描画に使用するレンダリングコンテキストを表します。
	/// </summary>
	public class RenderingContext {
		private LockCounter paintLockCounter;
		private bool saveInvalidBounds;
		private bool needsUpdate;
		private Geometry.Rectangle2I invalidBounds;

		/// <summary>
		/// 表示の更新を強制するかどうかを取得または設定します。
		/// </summary>
		/// <returns>
		/// 表示の更新を強制する場合は<c>true</c> 。それ以外の場合は <c>false</c> 。
		/// </returns>
		public bool ForceUpdate {
			get;
			set;
		}

		/// <summary>
		/// 更新領域を保持するかどうかを取得または設定します。
		/// </summary>
		/// <returns>
		/// 更新領域を保持する場合は <c>true</c> 。それ以外の場合は <c>false</c> 。
		/// </returns>
		public bool SaveInvalidBounds {
			get {
				return saveInvalidBounds;
			}
			set {
				if (value != saveInvalidBounds) {
					saveInvalidBounds = value;

					if (!saveInvalidBounds) {
						invalidBounds = Geometry.Rectangle2I.Zero;
					}
				}
			}
		}

		/// <summary>
		/// 更新が必要かどうかを取得または設定します。
		/// </summary>
		/// <returns>
		/// 更新が必要ならば <c>true</c> 。それ以外の場合は <c>false</c> 。
		/// </returns>
		public bool NeedsUpdate {
			get {
				return needsUpdate || ForceUpdate;
			}
			set {
				needsUpdate = value;
			}
		}

		/// <summary>
		/// 更新領域を取得します。
		/// </summary>
		/// <returns>
		/// 更新領域。
		/// </returns>
		public Geometry.Rectangle2I InvalidBounds {
			get {
				return invalidBounds;
			}
		}

		/// <summary>
		/// ウィジェットの色情報を取得します。
		/// </summary>
		/// <returns>
		/// ウィジェットの色情報。
		/// </returns>
		public WidgetColors Colors {
			get;
			private set;
		}

		/// <summary>
		/// 描画が必要になった時に発生します。
		/// </summary>
		public event System.EventHandler Paint;

		/// <summary>
		/// <see cref="RenderingContext"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public RenderingContext() {
			paintLockCounter = new LockCounter();
			saveInvalidBounds = true;
			Colors = new WidgetColors();
		}

		/// <summary>
		/// 更新領域をクリアします。
		/// </summary>
		public void Clear() {
			needsUpdate = false;
			invalidBounds = Geometry.Rectangle2I.Zero;
		}

		/// <summary>
		/// <see cref="Paint"/> イベントを発生させます。
		/// </summary>
		public void Invalidate() {
			needsUpdate = true;

			if (!paintLockCounter.IsLocked) {
				OnPaint(System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// <see cref="Paint"/> イベントを発生させます。
		/// </summary>
		/// <param name="bounds">
		/// 更新領域。
		/// </param>
		public void Invalidate(Geometry.Rectangle2I bounds) {
			if (bounds.IsEmpty) {
				return;
			}

			needsUpdate = true;

			if (saveInvalidBounds) {
				invalidBounds = invalidBounds.IsEmpty ? bounds : Geometry.Rectangle2I.CreateUnion(invalidBounds, bounds);
			}

			if (!paintLockCounter.IsLocked) {
				OnPaint(System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// <see cref="Paint"/> イベントを発生させないようにして更新が必要な状態にします。
		/// </summary>
		public void InvalidateWithoutPaint() {
			needsUpdate = true;
		}

		/// <summary>
		/// 指定した領域の描画が必要かどうかを確認します。
		/// </summary>
		/// <param name="bounds">
		/// 更新領域。
		/// </param>
		/// <returns>
		/// 描画が必要ならば <c>true</c> 。それ以外の場合は <c>false</c> 。
		/// </returns>
		public bool HasPaint(Geometry.Rectangle2I bounds) {
			return NeedsUpdate && (invalidBounds.IsEmpty || (saveInvalidBounds && invalidBounds.Intersects(bounds)));
		}

		/// <summary>
		/// <see cref="Paint"/> イベントのロック数を増やします。
		/// </summary>
		/// <remarks>
		/// 複数回 <see cref="SuspendPaint"/> メソッド が呼び出された場合は <see cref="ResumePaint"/> メソッド が同じ回数呼び出されるまで <see cref="Paint"/> イベントを発生させません。
		/// </remarks>
		public void SuspendPaint() {
			paintLockCounter.Lock();
		}

		/// <summary>
		/// <see cref="Paint"/> イベントのロック数を減らします。
		/// </summary>
		/// <remarks>
		/// <see cref="Paint"/> イベントのロックが解除され、更新が必要な場合は <see cref="Paint"/> イベントを発生させます。
		/// </remarks>
		public void ResumePaint() {
			if (paintLockCounter.Unlock() && needsUpdate) {
				OnPaint(System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// <see cref="Paint"/> イベントを発生させます。
		/// </summary>
		/// <param name="e">
		/// イベントのデータを格納している <see cref="System.EventArgs"/> 。
		/// </param>
		protected virtual void OnPaint(System.EventArgs e) {
			var h = Paint;
			if (h != null) h(this, e);
		}
	}
}
