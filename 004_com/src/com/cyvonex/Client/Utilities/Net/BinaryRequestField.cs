/*
 * Carries binary content for a Binary request field, together with its MIME type and file name,
 * all set once in the constructor.
 */
namespace com.cyvonex.Client.Utilities.Net
{
    public class BinaryRequestField : BaseRequestField
    {

        public BinaryRequestField(string name, byte[] data, string mimeType, string filename)
            : base(RequestFieldType.Binary, name)
        {
            // The array reference is stored as passed, so later changes the caller makes to the
            // same array show up here.
            this.Data = data;
            this.MimeType = mimeType;
            this.FileName = filename;
        }

        public byte[] Data
        {
            get;
            private set;
        }

        public string MimeType
        {
            get;
            private set;
        }

        public string FileName
        {
            get;
            private set;
        }
    }
}
