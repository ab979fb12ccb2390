namespace Jalrinix.SopWork.PatrolModels
{
    /// <summary>
    /// Kind of object a patrol model or work inspects.
    /// </summary>
    public enum PatrolModelType
    {
        ASSETS
    }
}
