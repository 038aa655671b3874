namespace Framework.Presentation.PWA.Shared.Interface
{
    /// <summary>
    /// A command of a module group: a drawer entry that navigates to URL.
    /// </summary>
    public interface IBaseModuleCommand
    {
        string Caption { get; }
        string URL { get; }
        Guid ID { get; }
    }
}
