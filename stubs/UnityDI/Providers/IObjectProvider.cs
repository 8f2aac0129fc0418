// Stand-in for the UnityDI dependency injection library: custom object providers.
namespace UnityDI.Providers
{
    /// <summary>
    /// Supplies the object for a registered type on every resolve.
    /// </summary>
    public interface IObjectProvider<T>
    {
        T GetObject(Container container);
    }
}
