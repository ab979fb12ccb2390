namespace Jalrinix.SopWork.Works
{
    /// <summary>
    /// Marks the classes that describe one check item.
    /// </summary>
    public interface IWorkItem
    {
    }
}
