namespace PeltaRia.Toybox {
    /// <summary>
    /// Win32 API を提供する DLL ファイル名を管理します。
    /// </summary>
    public static class Win32Dll {
        /// <summary>
        /// カーネル。
        /// </summary>
        public const string Kernel = "kernel32.dll";
        /// <summary>
        /// グラフィックエンジン。
        /// </summary>
        public const string Gdi = "gdi32.dll";
        /// <summary>
        /// ユーザーインターフェース。
        /// </summary>
        public const string User = "user32.dll";
        /// <summary>
        /// シェル・インテグレーション。
        /// </summary>
        public const string Shell = "shell32.dll";
        /// <summary>
        /// Microsoft DirectX (ビジュアル系)。
        /// </summary>
        public const string DirectXGraphics = "d3d9.dll";
        /// <summary>
        /// Microsoft DirectX (サウンド系)。
        /// </summary>
        public const string DirectXAudio = "dsound.dll";
        /// <summary>
        /// Microsoft DirectX (入力系)。
        /// </summary>
        public const string DirectXInput = "dinput8.dll";
    }
}
