/*
 * A plain string value sent as a Basic request field; its name and value cannot change after
 * construction.
 */
namespace com.cyvonex.Client.Utilities.Net
{
    public class BasicRequestField : BaseRequestField
    {

        public BasicRequestField(string name, string value)
            : base(RequestFieldType.Basic, name)
        {
            this.Value = value;
        }

        public string Value
        {
            get;
            private set;
        }
    }
}
