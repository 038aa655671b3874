namespace Framework.Common
{
    public enum AlertType
    {
        Success,
        Warning,
        Error
    }

    public class AlertEventArgs : EventArgs
    {
        public AlertType AlertType { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Raises alerts for the layout, which shows each one as a notification.
    /// </summary>
    public static class AlertManager
    {
        public static event EventHandler<AlertEventArgs> NewAlert;

        public static void Show(AlertType alertType, string message) =>
            NewAlert?.Invoke(null, new AlertEventArgs { AlertType = alertType, Message = message });
    }

    public class LoaderEventArgs : EventArgs
    {
        public bool Show { get; set; }
    }

    /// <summary>
    /// Shows or hides the layout's loader.
    /// </summary>
    public static class LoaderManager
    {
        public static event EventHandler<LoaderEventArgs> OnShowLoader;

        public static void Show(bool show) => OnShowLoader?.Invoke(null, new LoaderEventArgs { Show = show });
    }
}
