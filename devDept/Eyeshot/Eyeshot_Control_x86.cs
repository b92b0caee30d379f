/// <summary>
/// Declares contracts only: providers create resettable value descriptors, generic variants return
/// typed results, and separate interfaces cover file loading and a name property.
/// </summary>
internal interface ISourceProvider
{
    IDescriptor CreateDescriptor();
}

internal interface IGenericSourceProvider<T> : ISourceProvider
{
    new ITypedDescriptor<T> CreateDescriptor();
}

internal interface IDescriptor
{
    object GetValue();

    void Reset();
}

internal interface ITypedDescriptor<T> : IDescriptor, IReleasable
{
    /// <summary>
    /// Hides the object-returning GetValue, so implementers must provide both versions.
    /// </summary>
    new T GetValue();
}

internal interface IFileLoader
{
    void LoadFile(string path);
}

namespace devDept.Eyeshot
{
    #region IDataEx

    public interface IDataEx
    {
        string XRefName { get; }
    }

    #endregion
}
