/*
 * Tags each data chunk node as an object header, footer or field, with Unknown as default.
 */
namespace PeltaRia.IO.DataChunks {
    //--------------------------------------------------
    // ノードの種別
    //--------------------------------------------------
    public enum DataChunkNodeType {
        Unknown,
        ObjectHeader,
        ObjectFooter,
        ObjectField,
    }
}
