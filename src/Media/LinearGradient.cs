namespace PeltaRia.Media
{
    /// <summary>
    /// 2 つの色の間を線形に補間するクラスです。
    /// </summary>
    public static class LinearGradient
    {
        /// <summary>
        /// 2 つの色の間で指定した割合の位置にある色を、アルファを含む各要素ごとに線形補間して取得します。
        /// </summary>
        /// <param name="from">割合が 0 のときの色。</param>
        /// <param name="to">割合が 1 のときの色。</param>
        /// <param name="ratio"><paramref name="from"/> から <paramref name="to"/> へ向かう割合。</param>
        /// <returns>補間した <see cref="Argb32Color"/>。</returns>
        public static Argb32Color GetColor(Argb32Color from, Argb32Color to, double ratio)
        {
            int argb = 0;
            for (int shift = 0; shift < 32; shift += 8)
            {
                int fromValue = from.Argb >> shift & 0xFF;
                int toValue = to.Argb >> shift & 0xFF;
                argb |= (int)(fromValue + (toValue - fromValue) * ratio) << shift;
            }

            return new Argb32Color(argb);
        }
    }
}
