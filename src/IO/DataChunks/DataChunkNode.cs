/*
 * Models one node of the chunk tree: a name, a node type, raw data and a collection of child
 * nodes. The type decides the on-disk chunk name through MakeChunkName, which prefixes '>' for
 * headers and '<' for footers. The type also gates lookups, since Select and GetFieldData search
 * children only when this node is a header. Name is limited to one character less than the chunk
 * name limit so the prefixed form still fits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PeltaRia.Collections;

namespace PeltaRia.IO.DataChunks
{
    /// <summary>
    /// 二次元ゲームの制作のためのデータ ドキュメントのノードを表すクラスです。
    /// </summary>
    public class DataChunkNode
    {
        /// <summary>
        /// Never null: it starts empty and the setter rejects null.
        /// </summary>
        private string name;

        /// <summary>
        /// ノードの種類を取得または設定します。
        /// </summary>
        /// <value>ノードの種類。</value>
        /// <seealso cref="DataChunkNodeType"/>
        public DataChunkNodeType NodeType
        {
            get;
            set;
        }

        /// <summary>
        /// ノードの名前を取得または設定します。
        /// </summary>
        /// <value>ノードの名前。</value>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> は <c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        /// <exception cref="ArgumentException"><paramref name="value"/> の文字列の長さは <see cref="DataChunk.MaximumNameLength"/> に一文字足した長さを超えています。</exception>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // One character is reserved for the prefix. With the chunk limit of 255, the
                // longest accepted name has 254 characters, so '>' plus the name is 255 and still
                // fits the one-byte length.
                if (value.Length + 1 > DataChunk.MaximumNameLength)
                {
                    throw new ArgumentException(
                        "Value is too long.",
                        "value");
                }
                this.name = value;
            }
        }

        /// <summary>
        /// ノードの名前に文字列を接頭語またきは接尾語として付加したものを取得します。
        /// </summary>
        /// <value>ノードの名前に文字列を接頭語またきは接尾語として付加したもの。</value>
        public string ChunkName
        {
            get
            {
                // Recomputed on every read from the current type and name, so changing NodeType
                // changes the chunk name that gets written.
                return this.MakeChunkName(this.NodeType);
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
        /// 現在のオブジェクトの直下に属しているノードで構成されるコレクションを取得します。
        /// </summary>
        /// <value>現在のオブジェクトの直下に属しているノードで構成されるコレクション。</value>
        public Collection<DataChunkNode> Nodes
        {
            get;
            private set;
        }

        /// <summary>
        /// <see cref="DataChunkNode"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DataChunkNode()
        {
            this.name = string.Empty;
            // Created for every node type, but only headers use it when saving and searching.
            this.Nodes = new Collection<DataChunkNode>();
        }

        /// <summary>
        /// 現在のオブジェクトの直接の子とみなされる名前と一致する
        /// <see cref="DataChunkNode"/> オブジェクトで構成されるコレクションを取得します。
        /// </summary>
        /// <param name="name">使用する名前。</param>
        /// <returns><see cref="DataChunkNode"/> オブジェクトで構成されるコレクション。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> は <c>null</c> 参照です。</exception>
        public IEnumerable<DataChunkNode> Select(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Only header nodes are searched. Any other type answers with an empty array, even if
            // its Nodes collection holds items.
            if (this.NodeType == DataChunkNodeType.ObjectHeader)
            {
                // Compares the bare names of child headers against the argument exactly; field
                // children never match.
                return
                    CollectionUtil.FindAll(this.Nodes, item =>
                        item != null
                        && item.NodeType == DataChunkNodeType.ObjectHeader
                        && item.name == name);
            }
            else
            {
                return new DataChunkNode[0];
            }
        }

        /// <summary>
        /// 現在のオブジェクトの直接の子とみなされる名前と一致する
        /// <see cref="DataChunkNodeType.ObjectField"/> ノードに含まれているデータを取得します。
        /// </summary>
        /// <param name="name">使用する名前。</param>
        /// <returns>
        /// <see cref="DataChunkNodeType.ObjectField"/> ノードに含まれているデータ。
        /// 現在のオブジェクトの直接の子とみなされる名前と一致する
        /// <see cref="DataChunkNodeType.ObjectField"/> ノードが存在しない場合は空の配列。
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> は <c>null</c> 参照です。</exception>
        public byte[] GetFieldData(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            var data = default(byte[]);

            // A field is looked up only among the direct children of a header. The result is the
            // data of the node that CollectionUtil.Find returns.
            if (this.NodeType == DataChunkNodeType.ObjectHeader)
            {
                var node =
                    CollectionUtil.Find(this.Nodes, item =>
                        item != null
                        && item.NodeType == DataChunkNodeType.ObjectField
                        && item.name == name);

                if (node != null)
                {
                    data = node.Data;
                }
            }

            // Callers never get null. No matching field, a non-header node, or a field whose Data
            // is null all give an empty array.
            return data ?? new byte[0];
        }

        /// <summary>
        /// ノードの名前に文字列を接頭語またきは接尾語として付加したものを取得します。
        /// </summary>
        /// <value>ノードの名前に文字列を接頭語またきは接尾語として付加したもの。</value>
        public string MakeChunkName(DataChunkNodeType nodeType)
        {
            switch (nodeType)
            {
                // Headers and footers gain a prefix, so for the name a this returns >a or <a.
                // Every other type, fields and Unknown included, returns the name unchanged.
                case DataChunkNodeType.ObjectHeader:
                    return '>' + this.name;
                case DataChunkNodeType.ObjectFooter:
                    return '<' + this.name;
                default:
                    return this.name;
            }
        }
    }
}
