/*
 * Draws filled rectangles, frames and sprites onto a SpriteBuffer, clipping each call to
 * ClipBounds first. A call is skipped without error when RenderTarget is null or the color is
 * Transparent. DrawFrame builds its outline from four DrawRectangle calls, so frames are clipped
 * the same way. The scaled DrawSprite splits a clipped sprite into up to nine pieces: a body of
 * whole scaled source pixels, plus edge strips and corners where the clip cuts through a block,
 * each stretched from a single source row, column or pixel.
 */
using System;
using PeltaRia.Geometry;
using PeltaRia.Media;

namespace PeltaRia.Toybox.Graphics {
  public class WindowDrawer {
    private Rectangle2I clipBounds;

    public SpriteBuffer RenderTarget {
      get;
      set;
    }

    public Rectangle2I ClipBounds {
      get { return this.clipBounds; }
      set { this.clipBounds = value; }
    }

    public void DrawRectangle(Rectangle2I bounds, Argb32Color color) {
      if (this.RenderTarget == null) {
        return;
      }
      if (color == Argb32Color.Transparent) {
        return;
      }

      bounds.Intersect(this.clipBounds);
      if (bounds.IsEmpty) {
        return;
      }

      this.RenderTarget.DrawRectangle(bounds, color);
    }

    public void DrawFrame(Rectangle2I bounds, Int32 lineWidth, Argb32Color color) {
      // Checked before the null-target and transparent checks, so a bad width throws even when
      // nothing would be drawn.
      if (lineWidth <= 0) {
        throw new ArgumentOutOfRangeException("lineWidth");
      }
      if (this.RenderTarget == null) {
        return;
      }
      if (color == Argb32Color.Transparent) {
        return;
      }

      // The outline is full-width top and bottom bars lineWidth tall, then left and right bars
      // filling the height between them. For bounds (0,0) size 10x10 with Y2 at 10 and lineWidth
      // 2: top (0,0,10,2), bottom (0,8,10,2), sides (0,2,2,6) and (8,2,2,6).
      var rect = Rectangle2I.Zero;

      rect.X1 = bounds.X1;
      rect.Y1 = bounds.Y1;
      rect.SizeX = bounds.SizeX;
      rect.SizeY = lineWidth;
      this.DrawRectangle(rect, color);

      rect.X1 = bounds.X1;
      rect.Y1 = bounds.Y2 - lineWidth;
      rect.SizeX = bounds.SizeX;
      rect.SizeY = lineWidth;
      this.DrawRectangle(rect, color);

      rect.X1 = bounds.X1;
      rect.Y1 = bounds.Y1 + lineWidth;
      rect.SizeX = lineWidth;
      // Math.Max keeps the side bars at least one row tall even when twice lineWidth reaches the
      // frame height, so they then overlap the top and bottom bars.
      rect.SizeY = Math.Max(1, bounds.SizeY - lineWidth * 2);
      this.DrawRectangle(rect, color);

      rect.X1 = bounds.X2 - lineWidth;
      rect.Y1 = bounds.Y1 + lineWidth;
      rect.SizeX = lineWidth;
      rect.SizeY = Math.Max(1, bounds.SizeY - lineWidth * 2);
      this.DrawRectangle(rect, color);
    }

    public void DrawSprite(Vector2I position, Rectangle2I sourceBounds, Argb32Color color) {
      if (this.RenderTarget == null) {
        return;
      }
      if (color == Argb32Color.Transparent) {
        return;
      }

      var targetBounds = new Rectangle2I(position, sourceBounds.Size);
      targetBounds.Intersect(this.clipBounds);
      if (targetBounds.IsEmpty) {
        return;
      }

      // Clipping the target's top-left moves the source origin by the same amount. Example:
      // position (-3,5), source (10,0) size 8x8 and a clip starting at (0,0) give target (0,5)
      // size 5x8 and source (13,0) size 5x8.
      this.RenderTarget.Draw(
        targetBounds,
        new Rectangle2I(sourceBounds.Location + targetBounds.Location - position, targetBounds.Size),
        color);
    }

    public void DrawSprite(Vector2I position, Int32 scaling, Rectangle2I sourceBounds, Argb32Color color) {
      // Each source pixel becomes a scaling-by-scaling block in the target.
      if (scaling <= 0) {
        throw new ArgumentOutOfRangeException("scaling");
      }
      if (this.RenderTarget == null) {
        return;
      }
      if (color == Argb32Color.Transparent) {
        return;
      }

      var targetBounds = new Rectangle2I(position, sourceBounds.Size * scaling);
      var drawnBounds = Rectangle2I.CreateIntersection(this.clipBounds, targetBounds);
      if (drawnBounds.IsEmpty) {
        return;
      }

      // Offset of the visible area inside the scaled sprite; it is never negative because
      // drawnBounds lies within targetBounds.
      var adjustedLocation = drawnBounds.Location - targetBounds.Location;
      // Source columns touched: ceiling of visible width over scaling, plus one when the view
      // starts partway into a block. Example used below: source (0,0) size 4x4, scaling 3,
      // position (0,0), clip X from 1 to 11 over all rows; drawnBounds (1,0) size 10x12,
      // adjustedLocation (1,0), sizeX 4 + 1 = 5, sizeY 4.
      var sizeX = (Int32)Math.Ceiling((Double)drawnBounds.SizeX / (Double)scaling) + ((adjustedLocation.X % scaling) > 0 ? 1 : 0);
      var sizeY = (Int32)Math.Ceiling((Double)drawnBounds.SizeY / (Double)scaling) + ((adjustedLocation.Y % scaling) > 0 ? 1 : 0);
      // Intersecting with the source size keeps the range inside the sprite; in the example 5
      // columns shrink to 4.
      var adjustedCanvasBounds = new Rectangle2I(sourceBounds.Size);
      adjustedCanvasBounds.Intersect(new Rectangle2I(adjustedLocation / scaling, sizeX, sizeY));
      if (adjustedCanvasBounds.IsEmpty) {
        return;
      }

      adjustedCanvasBounds.Location += sourceBounds.Location;

      // Sides where the clip cuts into the scaled sprite; in the example left (1 > 0) and right
      // (11 < 12) are cut, top and bottom are not.
      var hasClipX1 = adjustedLocation.X > 0;
      var hasClipY1 = adjustedLocation.Y > 0;
      var hasClipX2 = drawnBounds.X2 < targetBounds.X2;
      var hasClipY2 = drawnBounds.Y2 < targetBounds.Y2;

      // Body source range, dropping the first or last column or row on a cut side; example gives
      // columns from 1, SizeX 2, and all 4 rows.
      var adjustedCanvasX1 = adjustedCanvasBounds.X1 + (hasClipX1 ? 1 : 0);
      var adjustedCanvasY1 = adjustedCanvasBounds.Y1 + (hasClipY1 ? 1 : 0);
      var adjustedCanvasSizeX = adjustedCanvasBounds.SizeX - ((hasClipX1 ? 1 : 0) + (hasClipX2 ? 1 : 0));
      var adjustedCanvasSizeY = adjustedCanvasBounds.SizeY - ((hasClipY1 ? 1 : 0) + (hasClipY2 ? 1 : 0));

      // First target pixel of a whole block, skipping the rest of a partial block on a cut side;
      // example 1 + (3 - 1) = 3.
      var targetX1 = drawnBounds.X1 + (hasClipX1 ? scaling - (adjustedLocation.X % scaling) : 0);
      var targetY1 = drawnBounds.Y1 + (hasClipY1 ? scaling - (adjustedLocation.Y % scaling) : 0);

      var targetSizeX = adjustedCanvasSizeX * scaling;
      var targetSizeY = adjustedCanvasSizeY * scaling;
      var targetClipiX2 = 0;
      var targetClipiY2 = 0;
      // If the whole-block body still runs past the visible edge, its last source column is
      // dropped and the side is treated as cut; targetClipiX2 = 1 then moves the right strip's
      // source column one further left.
      if ((targetX1 + targetSizeX) > drawnBounds.X2) {
        adjustedCanvasSizeX--;
        targetSizeX = (adjustedCanvasSizeX) * scaling;
        hasClipX2 = true;
        targetClipiX2 = 1;
      }
      if ((targetY1 + targetSizeY) > drawnBounds.Y2) {
        adjustedCanvasSizeY--;
        targetSizeY = (adjustedCanvasSizeY) * scaling;
        hasClipY2 = true;
        targetClipiY2 = 1;
      }

      // Width of the partial left block, or the whole visible width when that is at most one
      // block; example 3 - 1 = 2.
      var targetClipX1 = (drawnBounds.SizeX > scaling) ? (scaling - adjustedLocation.X % scaling) : drawnBounds.SizeX;
      var targetClipY1 = (drawnBounds.SizeY > scaling) ? (scaling - adjustedLocation.Y % scaling) : drawnBounds.SizeY;
      // Width left on the right after the left strip and body; example 10 - 2 - 6 = 2.
      var targetClipSizeX = drawnBounds.SizeX - (hasClipX1 ? targetClipX1 : 0) - targetSizeX;
      var targetClipSizeY = drawnBounds.SizeY - (hasClipY1 ? targetClipY1 : 0) - targetSizeY;

      var targetX0 = drawnBounds.X1;
      var targetY0 = drawnBounds.Y1;

      // Draw left-top corner.
      if (hasClipX1 || hasClipY1) {
        // Corners stretch one source pixel over a partial block; this one needs both the left and
        // top partial areas to exist.
        if (targetX1 > targetX0 && targetY1 > targetY0) {
          var x = targetClipX1;
          var y = targetClipY1;
          if (x > 0 && y > 0) {
            var dest_x = targetX0;
            var dest_y = targetY0;
            this.RenderTarget.Draw(
              new Rectangle2I(dest_x, dest_y, x, y),
              new Rectangle2I(adjustedCanvasBounds.X1, adjustedCanvasBounds.Y1, 1, 1),
              color);
          }
        }
      }

      // Draw top-bar.
      if (hasClipY1) {
        var x = targetSizeX;
        var y = targetClipY1;
        if (x > 0 && y > 0) {
          var dest_x = targetX1;
          var dest_y = targetY0;
          // Stretches one source row across the body's width to fill the partly visible top rows.
          this.RenderTarget.Draw(
            new Rectangle2I(dest_x, dest_y, x, y),
            new Rectangle2I(adjustedCanvasX1, adjustedCanvasBounds.Y1, adjustedCanvasSizeX, 1),
            color);
        }
      }

      var clipX2 = targetX1 + targetSizeX;

      // Draw right-top corner.
      if (hasClipX2 || hasClipY1) {
        if (targetY1 > targetY0) {
          var x = targetClipSizeX;
          var y = targetClipY1;
          if (x > 0 && y > 0) {
            var dest_x = clipX2;
            var dest_y = targetY0;
            this.RenderTarget.Draw(
              new Rectangle2I(dest_x, dest_y, x, y),
              new Rectangle2I(adjustedCanvasBounds.X2 - targetClipiX2 - 1, adjustedCanvasBounds.Y1, 1, 1),
              color);
          }
        }
      }

      // Draw left-bar.
      if (hasClipX1) {
        var x = targetClipX1;
        var y = targetSizeY;
        if (x > 0 && y > 0) {
          var dest_x = targetX0;
          var dest_y = targetY1;
          this.RenderTarget.Draw(
            new Rectangle2I(dest_x, dest_y, x, y),
            new Rectangle2I(adjustedCanvasBounds.X1, adjustedCanvasY1, 1, adjustedCanvasSizeY),
            color);
        }
      }

      // Draw body.
      if (targetSizeX > 0 && targetSizeY > 0) {
        // Each source pixel maps to exactly scaling-by-scaling target pixels; example target (3,0)
        // size 6x12 from source (1,0) size 2x4.
        this.RenderTarget.Draw(
          new Rectangle2I(targetX1, targetY1, targetSizeX, targetSizeY),
          new Rectangle2I(adjustedCanvasX1, adjustedCanvasY1, adjustedCanvasSizeX, adjustedCanvasSizeY),
          color);
      }

      // Draw right-bar.
      if (hasClipX2) {
        var x = targetClipSizeX;
        var y = targetSizeY;
        if (x > 0 && y > 0) {
          var dest_x = targetX1 + targetSizeX;
          var dest_y = targetY1;
          // Example: target (9,0) size 2x12 from source column 4 - 0 - 1 = 3 (X2 of 4), two thirds
          // of its block visible.
          this.RenderTarget.Draw(
            new Rectangle2I(dest_x, dest_y, x, y),
            new Rectangle2I(adjustedCanvasBounds.X2 - targetClipiX2 - 1, adjustedCanvasY1, 1, adjustedCanvasSizeY),
            color);
        }
      }

      var clipY2 = targetY1 + targetSizeY;

      // Draw left-bottom corner.
      if (hasClipX1 || hasClipY2) {
        if (targetX1 > targetX0) {
          var x = targetClipX1;
          var y = targetClipSizeY;
          if (x > 0 && y > 0) {
            var dest_x = targetX0;
            var dest_y = clipY2;
            this.RenderTarget.Draw(
              new Rectangle2I(dest_x, dest_y, x, y),
              new Rectangle2I(adjustedCanvasBounds.X1, adjustedCanvasBounds.Y2 - targetClipiY2 - 1, 1, 1),
              color);
          }
        }
      }

      // Draw bottom-bar.
      if (hasClipY2) {
        var x = targetSizeX;
        var y = targetClipSizeY;
        if (x > 0 && y > 0) {
          var dest_x = targetX1;
          var dest_y = targetY1 + targetSizeY;
          this.RenderTarget.Draw(
            new Rectangle2I(dest_x, dest_y, x, y),
            new Rectangle2I(adjustedCanvasX1, adjustedCanvasBounds.Y2 - targetClipiY2 - 1, adjustedCanvasSizeX, 1),
            color);
        }
      }

      // Draw right-bottom corner.
      if (hasClipX2 || hasClipY2) {
        var x = targetClipSizeX;
        var y = targetClipSizeY;
        // Unlike the other corners, this one only checks that the leftover width and height are
        // positive.
        if (x > 0 && y > 0) {
          var dest_x = targetX1 + targetSizeX;
          var dest_y = targetY1 + targetSizeY;
          this.RenderTarget.Draw(
            new Rectangle2I(dest_x, dest_y, x, y),
            new Rectangle2I(adjustedCanvasBounds.X2 - targetClipiX2 - 1, adjustedCanvasBounds.Y2 - targetClipiY2 - 1, 1, 1),
            color);
        }
      }
    }
  }
}
