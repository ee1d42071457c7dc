/*
 * Lists two serialization formats, Binary and Document.
 */
namespace RENMETO.NE.Util.XML
{
    public enum SerializedFormat
    {
        Binary,
        Document
    }
}
