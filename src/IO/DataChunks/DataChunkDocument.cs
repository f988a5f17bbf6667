/*
 * Builds a tree of named nodes from a flat sequence of chunks and writes it back the same way.
 * Load reads chunks with DataChunkReader and decodes the first character of each name: '>' opens a
 * header node, '<' closes the header on top of a stack, and any other nonempty name becomes a
 * field node. Nesting is therefore carried entirely by these name prefixes. Save walks Nodes depth
 * first through DataChunkWriter, emitting a header chunk, then its children, then a matching
 * footer chunk. A DataChunkDocumentException signals a footer that does not close the innermost
 * open header.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using PeltaRia.Collections;

namespace PeltaRia.IO.DataChunks
{
    /// <summary>
    /// データ ノードの構造が異常な場合にスローされる例外です。
    /// </summary>
    [Serializable]
    public class DataChunkDocumentException : Exception
    {
        /// <summary>
        /// <see cref="DataChunkDocumentException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DataChunkDocumentException()
            : base()
        {
        }

        /// <summary>
        /// 指定したメッセージを使用して、
        /// <see cref="DataChunkDocumentException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">例外の説明が格納されたメッセージ。</param>
        public DataChunkDocumentException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 指定したメッセージおよび内部例外への参照を使用して、
        /// <see cref="DataChunkDocumentException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">例外の説明が格納されたメッセージ。</param>
        /// <param name="inner">現在の例外の原因である内部例外。内部例外が指定されていない場合は <c>null</c> 参照。</param>
        public DataChunkDocumentException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// シリアル化したデータを使用して、
        /// <see cref="DataChunkDocumentException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="info">スローされている例外に関する、シリアル化されたオブジェクト データを含む <see cref="T:System.Runtime.Serialization.SerializationInfo"/>。</param>
        /// <param name="context">転送元または転送先に関するコンテキスト情報を含む <see cref="T:System.Runtime.Serialization.StreamingContext"/>。</param>
        protected DataChunkDocumentException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// 二次元ゲームの制作のためのデータを階層構造で格納するクラスです。
    /// </summary>
    /// <seealso cref="DataChunk"/>
    /// <seealso cref="DataChunkNode"/>
    public class DataChunkDocument
    {
        /// <summary>
        /// 現在のドキュメントのルート <see cref="DataChunkNode"/> オブジェクトを含むコレクションを取得します。
        /// </summary>
        /// <value>現在のドキュメントのルート <see cref="DataChunkNode"/> オブジェクトを含むコレクション。</value>
        public Collection<DataChunkNode> Nodes
        {
            // Holds root nodes only; children hang off each header's own Nodes collection. Load
            // appends to this collection without clearing it first.
            get;
            private set;
        }

        /// <summary>
        /// <see cref="DataChunkDocument"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DataChunkDocument()
        {
            this.Nodes = new Collection<DataChunkNode>();
        }

        /// <summary>
        /// 指定したストリームから現在のドキュメントにデータを読み込みます。
        /// </summary>
        /// <param name="sourceStream">読み取り元のストリーム。</param>
        /// <exception cref="ArgumentNullException"><paramref name="sourceStream"/> は <c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        /// <exception cref="DataChunkDocumentException">データ ノードの構造が異常です。</exception>
        /// <exception cref="EndOfStreamException">
        /// <paramref name="sourceStream"/> が終端に達しました。
        /// たとえば、<paramref name="sourceStream"/> から読み込むバイト数から小さなデータを読み込んだ場合です。
        /// </exception>
        /// <exception cref="IOException">I/O エラーが発生しました。</exception>
        /// <exception cref="ObjectDisposedException">ストリームは閉じられています。</exception>
        public void Load(Stream sourceStream)
        {
            if (sourceStream == null)
            {
                throw new ArgumentNullException("sourceStream");
            }

            // Holds the headers that are still open; the top of the stack is the parent of the
            // next node read.
            var stack = new Stack<DataChunkNode>();

            var reader = new DataChunkReader(sourceStream);

            // Loading stops at the first chunk that cannot be read completely, so a truncated
            // stream ends the load without an error.
            while (reader.Read() && reader.CurrentChunk != null)
            {
                string name = reader.CurrentChunk.Name;
                var nodeType = DataChunkNodeType.Unknown;

                // A chunk with an empty name stays Unknown. It creates no node and leaves the
                // stack alone, so it is dropped.
                if (!string.IsNullOrEmpty(name))
                {
                    switch (name[0])
                    {
                        // The prefix is removed so the node keeps the bare name: >a becomes a
                        // header named a, and the footer <a is later matched against that bare
                        // name.
                        case '>':
                            nodeType = DataChunkNodeType.ObjectHeader;
                            name = name.Substring(1);
                            break;
                        case '<':
                            nodeType = DataChunkNodeType.ObjectFooter;
                            name = name.Substring(1);
                            break;
                        default:
                            nodeType = DataChunkNodeType.ObjectField;
                            break;
                    }
                }

                // Footers produce no node; only headers and fields are added to the tree.
                DataChunkNode node = null;

                switch (nodeType)
                {
                    case DataChunkNodeType.ObjectHeader:
                    case DataChunkNodeType.ObjectField:
                        node = new DataChunkNode
                        {
                            NodeType = nodeType,
                            Name = name,
                            Data = reader.CurrentChunk.Data
                        };
                        break;
                }

                // The parent is read before a header is pushed, so a new header is attached to the
                // header that encloses it, not to itself.
                DataChunkNode parent = (stack.Count > 0) ? stack.Peek() : null;

                switch (nodeType)
                {
                    case DataChunkNodeType.ObjectHeader:
                        stack.Push(node);
                        break;
                    case DataChunkNodeType.ObjectFooter:
                        // A footer must name the innermost open header. For the sequence >a, >b,
                        // <a the top of the stack is b, so the load throws.
                        if (parent != null && parent.Name == name)
                        {
                            stack.Pop();
                        }
                        else
                        {
                            throw new DataChunkDocumentException("Invalid node tree.");
                        }
                        break;
                }

                // Headers still open at the end of the stream are not reported; they stay in the
                // tree with the children read so far.
                if (node != null)
                {
                    // With no open header the node becomes a root. For the sequence >a, x, <a the
                    // field x ends up in a.Nodes and a ends up in this.Nodes.
                    var collection = (parent != null) ? parent.Nodes : this.Nodes;
                    collection.Add(node);
                }
            }
        }

        /// <summary>
        /// 現在のドキュメントを指定したストリームに保存します。
        /// </summary>
        /// <param name="outputStream">書き込み先のストリーム。</param>
        /// <exception cref="ArgumentNullException"><paramref name="outputStream"/> は <c>null</c> 参照 (Visual Basic では Nothing) です。</exception>
        /// <exception cref="ArgumentException"><paramref name="outputStream"/> が閉じられています。</exception>
        /// <exception cref="IOException">I/O エラーが発生しました。</exception>
        /// <exception cref="ObjectDisposedException">ストリームは閉じられています。</exception>
        public void Save(Stream outputStream)
        {
            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }

            // Null entries are skipped here and at every level of Write.
            var writer = new DataChunkWriter(outputStream);
            foreach (var node in this.Nodes)
            {
                if (node != null)
                {
                    Write(writer, node);
                }
            }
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

            // Matches only root headers whose name equals the argument exactly; fields and deeper
            // nodes are never returned.
            return
                CollectionUtil.FindAll(this.Nodes, item =>
                    item != null
                    && item.NodeType == DataChunkNodeType.ObjectHeader
                    && item.Name == name);
        }

        private static void Write(DataChunkWriter writer, DataChunkNode node)
        {
            // ChunkName puts back the prefix that Load removed, so a header a is written as >a
            // while a field keeps its bare name.
            writer.Write(node.ChunkName, node.Data);

            // Only headers write their children; nodes added to a field's Nodes are not saved.
            if (node.NodeType == DataChunkNodeType.ObjectHeader)
            {
                foreach (var childNode in node.Nodes)
                {
                    if (childNode != null)
                    {
                        Write(writer, childNode);
                    }
                }
            }

            if (node.NodeType == DataChunkNodeType.ObjectHeader)
            {
                // The footer passes null data, which DataChunkWriter writes as a zero length with
                // no payload bytes.
                writer.Write(node.MakeChunkName(DataChunkNodeType.ObjectFooter), null);
            }
        }
    }
}
