namespace com.cyvonex.Client.Components.Breadcrumbs
{
    /// <summary>
    /// A widget that carries a breadcrumb: the key its breadcrumb is stored under and the breadcrumb
    /// component (on the same object)
    /// </summary>
    public interface IBreadcrumbInitiatorController
    {
        string BreadcrumbIdentifier { get; }

        BreadcrumbController Breadcrumb { get; }
    }
}
