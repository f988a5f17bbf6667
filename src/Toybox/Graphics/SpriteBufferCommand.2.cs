namespace PeltaRia.Toybox.Graphics {
    //--------------------------------------------------
    // スプライトバッファのコマンド
    //--------------------------------------------------
    /// <summary>
    /// スプライトバッファがデバイスに渡すコマンドです。
    /// Parameter はブレンドモードの値、テクスチャの番号、またはセグメントの番号です。
    /// </summary>
    internal struct SpriteBufferCommand {
        public SpriteBufferCommandOperation Operation;
        public int Parameter;

        public SpriteBufferCommand(SpriteBufferCommandOperation operation, int parameter) {
            this.Operation = operation;
            this.Parameter = parameter;
        }
    }
}
