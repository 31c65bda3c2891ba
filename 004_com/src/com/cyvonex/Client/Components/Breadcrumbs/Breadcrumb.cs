using com.cyvonex.Shared.DbManagement;

namespace com.cyvonex.Client.Components.Breadcrumbs
{
    /// <summary>
    /// Stored record of a breadcrumb that was raised and not seen yet, keyed by its initiator's
    /// BreadcrumbIdentifier, so the 'new' marker comes back in the next session
    /// </summary>
    public class Breadcrumb : IModelObject
    {
        public Breadcrumb()
        {
        }

        public Breadcrumb(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; set; }
    }
}
