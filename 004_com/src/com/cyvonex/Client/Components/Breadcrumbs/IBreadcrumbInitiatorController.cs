namespace com.cyvonex.Client.Components.Breadcrumbs
{
    /// <summary>
    /// A widget that carries a breadcrumb: the key its breadcrumb is stored under
    /// </summary>
    public interface IBreadcrumbInitiatorController
    {
        string BreadcrumbIdentifier { get; }
    }
}
