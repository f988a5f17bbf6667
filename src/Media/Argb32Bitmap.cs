using System;
using System.Diagnostics.CodeAnalysis;
using PeltaRia.Geometry;

namespace PeltaRia.Media
{
    /// <summary>
    /// 32 ビットの ARGB 方式で書式設定されたビットマッピングされる画像を表すクラスです。
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public class Argb32Bitmap
    {
        private Vector2I size;

        private int[] pixels;

        /// <summary>
        /// <see cref="Argb32Bitmap"/> の大きさをピクセルで取得します。
        /// </summary>
        /// <value><see cref="Argb32Bitmap"/> の大きさをピクセルで取得します。</value>
        public Vector2I Size
        {
            get
            {
                return this.size;
            }
        }

        /// <summary>
        /// 各色の要素をそれぞれ ARGB の順に連ねた値で表すピクセルの配列を取得します。
        /// </summary>
        /// <value>
        /// 各色の要素をそれぞれ ARGB の順に 8 ビット符号なし整数で連ねた値で表すピクセルの配列。
        /// </value>
        public int[] Pixels
        {
            get
            {
                return this.pixels;
            }
        }

        /// <summary>
        /// <see cref="Argb32Bitmap"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="size">作成する <see cref="Argb32Bitmap"/> の大きさ。</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="size"/> の要素のいずれかが0未満です。</exception>
        public Argb32Bitmap(Vector2I size)
        {
            if (size.X < 0 || size.Y < 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }

            this.size = size;
            this.pixels = new int[size.X * size.Y];
        }

        /// <summary>
        /// 指定した位置にあるピクセルを取得します。
        /// </summary>
        /// <param name="point"><see cref="Vector2I"/> 構造体で表す取得するピクセルの位置。</param>
        /// <returns>取得した <see cref="Argb32Color"/> 構造体で表すピクセルの色。</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="point"/> の要素のいずれかが0未満または <see cref="Size"/> の対応する要素以上です。</exception>
        public Argb32Color GetPixel(Vector2I point)
        {
            return new Argb32Color(this.pixels[this.GetPixelIndex(ref point)]);
        }

        /// <summary>
        /// 指定した位置にあるピクセルの色を設定します。
        /// </summary>
        /// <param name="point"><see cref="Vector2I"/> 構造体で表す設定するピクセルの位置。</param>
        /// <param name="color">設定する <see cref="Argb32Color"/> 構造体で表すピクセルの色。</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="point"/> の要素のいずれかが0未満または <see cref="Size"/> の対応する要素以上です。</exception>
        public void SetPixel(Vector2I point, Argb32Color color)
        {
            this.pixels[this.GetPixelIndex(ref point)] = color.Argb;
        }

        /// <summary>
        /// 指定した <see cref="Argb32Bitmap"/> からピクセル情報をコピーします。
        /// </summary>
        /// <param name="source">コピー元の <see cref="Argb32Bitmap"/>。</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> は <c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        public void Copy(Argb32Bitmap source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            this.Copy(source, new Rectangle2I(source.size));
        }

        /// <summary>
        /// 指定した <see cref="Argb32Bitmap"/> から指定した範囲のピクセル情報をコピーします。
        /// </summary>
        /// <param name="source">コピー元の <see cref="Argb32Bitmap"/>。</param>
        /// <param name="bounds">コピーを行うピクセルの範囲。</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> は <c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        public void Copy(Argb32Bitmap source, Rectangle2I bounds)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            var sourceRect = new Rectangle2I(source.size);
            var thisRect = new Rectangle2I(this.size);

            bounds.Intersect(sourceRect);
            bounds.Intersect(thisRect);

            if (bounds.IsEmpty)
            {
                return;
            }

            if (bounds == thisRect && source.size.X == this.size.X)
            {
                Buffer.BlockCopy(source.pixels, 0, this.pixels, 0, this.pixels.Length * sizeof(int));
            }
            else
            {
                bounds.Scan((point) => {
                    this.pixels[this.GetPixelIndex(ref point)] =
                        source.pixels[source.GetPixelIndex(ref point)];
                });
            }
        }

        /// <summary>
        /// 指定した <see cref="Argb32Bitmap"/> の指定した範囲に指定した色のピクセルを描きます。
        /// </summary>
        /// <param name="color"><see cref="Argb32Color"/> 構造体で表す塗りつぶす色。</param>
        /// <param name="bounds">塗りつぶす範囲。</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        public void Fill(Argb32Color color, Rectangle2I bounds)
        {
            var thisRect = new Rectangle2I(this.size);

            bounds.Intersect(thisRect);

            if (bounds.IsEmpty)
            {
                return;
            }

            int argb = color.Argb;

            bounds.Scan((point) =>
                {
                    this.pixels[this.GetPixelIndex(ref point)] = argb;
                });
        }

        private int GetPixelIndex(ref Vector2I point)
        {
            if (point.X < 0 || point.X >= size.X)
            {
                throw new ArgumentOutOfRangeException("point");
            }
            if (point.Y < 0 || point.Y >= size.Y)
            {
                throw new ArgumentOutOfRangeException("point");
            }

            return point.X + point.Y * this.size.X;
        }
    }
}
