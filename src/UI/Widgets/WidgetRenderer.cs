using System;
using System.Collections.Generic;
using PeltaRia.Geometry;

namespace PeltaRia.UI.Widgets
{
	/// <summary>
	/// Provides rendering functions for universal displays.
	/// </summary>
	public class WidgetRenderer :
		IWidgetRenderer
	{
		Dictionary<Type, IWidgetRenderer> renderers;



		/// <summary>
		/// Gets the supported <see cref="Widget"/> type.
		/// </summary>
		public Type TargetType
		{
			get { return typeof(Widget); }
		}



		/// <summary>
		/// Creates an instance of <see cref="WidgetRenderer"/>.
		/// </summary>
		public WidgetRenderer()
		{
			this.renderers = new Dictionary<Type, IWidgetRenderer>();
		}



		/// <summary>
		/// Updates the current settings to the target device.
		/// </summary>
		/// <remarks>
		/// Please be sure to call it in advance before calling <see cref="M:PeltaRia.UI.Widgets.WidgetRenderer.Draw(PeltaRia.UI.Widgets.Widget)"/>.
		/// </remarks>
		public void Update()
		{
			foreach (var entry in this.renderers) {
				entry.Value.Update();
			}
		}

		/// <summary>
		/// Draws the instance and subordinates of <see cref="Widget"/>.
		/// </summary>
		/// <param name="target">The target to draw.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/> is <see langword="null"/>.</exception>
		public void Draw(Widget target)
		{
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (!target.Visible) {
				return;
			}

			RenderingContext renderingCtx = target.RenderingContext;
			if (renderingCtx == null) {
				return;
			}

			Rectangle2I clipRect = target.ClipBoundsOnScreen;
			if (clipRect.IsEmpty) {
				return;
			}

			if (!renderingCtx.HasPaint(clipRect)) {
				return;
			}

			IWidgetRenderer renderer;
			if (renderers.TryGetValue(target.GetType(), out renderer) && (renderer != null)) {
				renderer.Draw(target);
			}

			foreach (Widget child in target.Children) {
				if (child != null && child.Visible) {
					this.Draw(child);
				}
			}
		}

		/// <summary>
		/// Attach the specified external renderer to the instance.
		/// </summary>
		/// <param name="renderer">An external renderer object.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="renderer"/> is <see langword="null"/>.</exception>
		public void AttachRenderer(IWidgetRenderer renderer)
		{
			if (renderer == null) {
				throw new ArgumentNullException("renderer");
			}

			if (renderer.TargetType != null) {
				if (renderers.ContainsKey(renderer.TargetType)) {
					renderers[renderer.TargetType] = renderer;
				}
				else {
					renderers.Add(renderer.TargetType, renderer);
				}
			}
		}

		/// <summary>
		/// Detach the specified external renderer from the instance.
		/// </summary>
		/// <param name="renderer">An external renderer object.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="renderer"/> is <see langword="null"/>.</exception>
		public void DetachRenderer(IWidgetRenderer renderer)
		{
			if (renderer == null) {
				throw new ArgumentNullException("renderer");
			}

			if (renderer.TargetType != null) {
				renderers.Remove(renderer.TargetType);
			}
		}
	}
}
