using System;
using System.Text;

namespace PeltaRia.IO.DataChunks
{
    /// <summary>
    /// 二次元ゲームの製作のためのデータを格納するクラスです。
    /// </summary>
    /// <seealso cref="DataChunkDocument"/>
    /// <seealso cref="DataChunkReader"/>
    /// <seealso cref="DataChunkWriter"/>
    public class DataChunk
    {
        private static readonly Encoding nameEncoding = Encoding.ASCII;

        private string name;

        /// <summary>
        /// データの名前を取得または設定します。
        /// </summary>
        /// <value>データの名前。</value>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> は <c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        /// <exception cref="ArgumentException"><paramref name="value"/> の文字列の長さは <see cref="MaximumNameLength"/> を超えています。</exception>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                AssertValidName(value);
                this.name = value;
            }
        }

        /// <summary>
        /// データを格納している配列を取得または設定します。
        /// </summary>
        /// <value>データを格納している配列。</value>
        public byte[] Data
        {
            get;
            set;
        }

        /// <summary>
        /// ファイルの読み込み・書き込みのために使用する文字列変換エンコーディングを取得します。
        /// </summary>
        /// <value>文字列変換エンコーディング。</value>
        /// <see cref="Encoding.ASCII"/>
        public static Encoding NameEncoding
        {
            get
            {
                return nameEncoding;
            }
        }

        /// <summary>
        /// データの名前の最大長を取得します。
        /// </summary>
        /// <value>データの名前の最大長。</value>
        public static int MaximumNameLength
        {
            get
            {
                return 255;
            }
        }

        /// <summary>
        /// <see cref="DataChunk"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DataChunk()
        {
            this.name = string.Empty;
        }

        /// <summary>
        /// 現在のインスタンスと同じ値を持つ新しいインスタンスを生成します。
        /// </summary>
        /// <returns>現在のインスタンスと同じ値を持つ新しいインスタンス。</returns>
        public DataChunk CreateCopy()
        {
            return new DataChunk
            {
                Name = this.Name,
                Data = this.Data
            };
        }

        /// <summary>
        /// 指定した名前の妥当性を確認します。
        /// </summary>
        /// <param name="value">名前。</param>
        public static void AssertValidName(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (value.Length > MaximumNameLength)
            {
                throw new ArgumentException(
                    "Value is too long.",
                    "value");
            }
        }
    }
}
