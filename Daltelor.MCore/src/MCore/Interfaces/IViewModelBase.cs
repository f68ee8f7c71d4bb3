namespace Daltelor.MCore.Interfaces
{
    /// <summary>
    /// Marks the view models that the navigation service can open.
    /// </summary>
    public interface IViewModelBase
    {
    }
}
