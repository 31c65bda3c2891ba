/*
 * Base for named request fields: FieldType tells the subclasses apart, and both values are fixed
 * at construction.
 */
namespace com.cyvonex.Client.Utilities.Net
{
    public abstract class BaseRequestField
    {

        protected BaseRequestField(RequestFieldType type, string name)
        {
            this.FieldType = type;
            this.Name = name;
        }

        public RequestFieldType FieldType
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }
    }
}
