namespace PeltaRia.Toybox {
    /// <summary>
    /// Toybox のAPIコード。
    /// </summary>
    public static class ToyboxDll {
        /// <summary>
        /// Toybox API。
        /// </summary>
        public const string Api = "ToyboxApi.dll";
    }
}
