namespace Jalrinix.SopWork.Commons
{
    /// <summary>
    /// Kind of a base data row.
    /// </summary>
    public enum BaseDataType
    {

    }
}
