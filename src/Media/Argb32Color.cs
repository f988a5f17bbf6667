namespace PeltaRia.Media
{
    /// <summary>
    /// 各色の要素をそれぞれ ARGB の順に 8 ビットずつ連ねた 32 ビットの値 (0xAARRGGBB) で表す色の構造体です。
    /// </summary>
    public struct Argb32Color
    {
        /// <summary>
        /// 1 ピクセルのバイト数。
        /// </summary>
        public const int Size = 4;

        /// <summary>
        /// 透明色 (0x00000000)。既定値と等しい値です。
        /// </summary>
        public static readonly Argb32Color Transparent = new Argb32Color(0);

        /// <summary>
        /// 白色 (0xFFFFFFFF)。
        /// </summary>
        public static readonly Argb32Color White = FromRgb(255, 255, 255);

        /// <summary>
        /// 黒色 (0xFF000000)。
        /// </summary>
        public static readonly Argb32Color Black = FromRgb(0, 0, 0);

        /// <summary>
        /// 灰色 (0xFF808080)。
        /// </summary>
        public static readonly Argb32Color Gray = FromRgb(128, 128, 128);

        /// <summary>
        /// ライム色 (0xFF00FF00)。
        /// </summary>
        public static readonly Argb32Color Lime = FromRgb(0, 255, 0);

        /// <summary>
        /// 赤色 (0xFFFF0000)。
        /// </summary>
        public static readonly Argb32Color Red = FromRgb(255, 0, 0);

        private int argb;

        /// <summary>
        /// 色を表す 0xAARRGGBB 形式の値を取得します。
        /// </summary>
        /// <value>色を表す 0xAARRGGBB 形式の値。</value>
        public int Argb
        {
            get
            {
                return this.argb;
            }
        }

        /// <summary>
        /// 0xAARRGGBB 形式の値から <see cref="Argb32Color"/> 構造体の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="argb">色を表す 0xAARRGGBB 形式の値。</param>
        public Argb32Color(int argb)
        {
            this.argb = argb;
        }

        /// <summary>
        /// 指定したアルファ、赤、緑、青の要素から <see cref="Argb32Color"/> を作成します。
        /// </summary>
        /// <param name="alpha">アルファ要素。</param>
        /// <param name="red">赤の要素。</param>
        /// <param name="green">緑の要素。</param>
        /// <param name="blue">青の要素。</param>
        /// <returns>作成した <see cref="Argb32Color"/>。</returns>
        public static Argb32Color FromArgb(byte alpha, byte red, byte green, byte blue)
        {
            return new Argb32Color(alpha << 24 | red << 16 | green << 8 | blue);
        }

        /// <summary>
        /// 指定した色のアルファ要素を指定した値に置き換えた <see cref="Argb32Color"/> を作成します。
        /// </summary>
        /// <param name="alpha">アルファ要素。</param>
        /// <param name="baseColor">赤、緑、青の要素を取り出す色。</param>
        /// <returns>作成した <see cref="Argb32Color"/>。</returns>
        public static Argb32Color FromArgb(byte alpha, Argb32Color baseColor)
        {
            return new Argb32Color(alpha << 24 | baseColor.argb & 0x00FFFFFF);
        }

        /// <summary>
        /// 指定した赤、緑、青の要素から不透明な <see cref="Argb32Color"/> を作成します。
        /// </summary>
        /// <param name="red">赤の要素。</param>
        /// <param name="green">緑の要素。</param>
        /// <param name="blue">青の要素。</param>
        /// <returns>作成した <see cref="Argb32Color"/>。</returns>
        public static Argb32Color FromRgb(byte red, byte green, byte blue)
        {
            return FromArgb(255, red, green, blue);
        }

        /// <summary>
        /// 指定したオブジェクトがこの <see cref="Argb32Color"/> と等しいかどうかを判断します。
        /// </summary>
        /// <param name="obj">比較するオブジェクト。</param>
        /// <returns>等しい場合は <c>true</c> 。それ以外の場合は <c>false</c> 。</returns>
        public override bool Equals(object obj)
        {
            return obj is Argb32Color && this == (Argb32Color)obj;
        }

        /// <summary>
        /// このインスタンスのハッシュ コードを返します。
        /// </summary>
        /// <returns>ハッシュ コード。</returns>
        public override int GetHashCode()
        {
            return this.argb;
        }

        /// <summary>
        /// 2 つの <see cref="Argb32Color"/> が等しいかどうかを判断します。
        /// </summary>
        /// <param name="left">比較する 1 つ目の値。</param>
        /// <param name="right">比較する 2 つ目の値。</param>
        /// <returns>等しい場合は <c>true</c> 。それ以外の場合は <c>false</c> 。</returns>
        public static bool operator ==(Argb32Color left, Argb32Color right)
        {
            return left.argb == right.argb;
        }

        /// <summary>
        /// 2 つの <see cref="Argb32Color"/> が等しくないかどうかを判断します。
        /// </summary>
        /// <param name="left">比較する 1 つ目の値。</param>
        /// <param name="right">比較する 2 つ目の値。</param>
        /// <returns>等しくない場合は <c>true</c> 。それ以外の場合は <c>false</c> 。</returns>
        public static bool operator !=(Argb32Color left, Argb32Color right)
        {
            return left.argb != right.argb;
        }
    }
}
