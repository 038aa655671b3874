namespace FrameworkPresentation.Shared
{
    /// <summary>
    /// Injected by the layout; it holds no state of its own yet.
    /// </summary>
    public class TranscriptService
    {
    }
}
