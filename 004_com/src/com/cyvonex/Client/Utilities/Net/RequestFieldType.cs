/*
 * Names the two kinds a request field can be: Basic or Binary.
 */
namespace com.cyvonex.Client.Utilities.Net
{
    public enum RequestFieldType
    {
        Basic,
        Binary
    }
}
