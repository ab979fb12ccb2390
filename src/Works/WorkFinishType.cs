namespace Jalrinix.SopWork.Works
{
    /// <summary>
    /// How a work task result is finished.
    /// </summary>
    public enum WorkFinishType
    {

    }
}
