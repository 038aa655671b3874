// Stand-in for Telerik UI for Blazor: the enums, settings and event types that this project names.
using System.Collections;

namespace Telerik.Blazor
{
    public enum AnimationType { SlideDown, ZoomOut }
    public enum AvatarType { Text }
    public enum LoaderPosition { Top }
    public enum LoaderType { InfiniteSpinner }
    public enum NotificationHorizontalPosition { Center }
    public enum NotificationVerticalPosition { Top }
    public enum PopupTriggerEvent { Click }
}

namespace Telerik.Blazor.Components
{
    public enum DrawerMode { Push, Overlay }
    public enum DrawerPosition { Left, Right }
    public enum PanelBarExpandMode { Single }

    public class DropDownListReadEventArgs
    {
        public IEnumerable Data { get; set; }
    }

    public class NotificationModel
    {
        public string Text { get; set; }
        public string ThemeColor { get; set; }
        public bool ShowIcon { get; set; }
        public bool Closable { get; set; }
        public int CloseAfter { get; set; }
    }
}

namespace Telerik.Blazor.Components.Common
{
    public enum PopupHorizontalAlign { Right }
    public enum PopupVerticalAlign { Bottom }
}

namespace Telerik.Blazor.Components.Popup
{
    using Telerik.Blazor.Components.Common;

    public record PopupAlignSettings(PopupHorizontalAlign HorizontalAlign, PopupVerticalAlign VerticalAlign);
}

namespace Telerik.SvgIcons
{
    /// <summary>
    /// Telerik's icons carry SVG content to draw, whereas in this stub each icon is only a name and
    /// a text character.
    /// </summary>
    public interface ISvgIcon
    {
        string Name { get; }
        string Glyph { get; }
    }

    /// <summary>Each icon is its name and a plain text glyph.</summary>
    public record SvgIconBase(string Name, string Glyph) : ISvgIcon;

    public static class SvgIcon
    {
        public static ISvgIcon CheckCircle { get; } = new SvgIconBase("check-circle", "✔");
        public static ISvgIcon ChevronDown { get; } = new SvgIconBase("chevron-down", "⌄");
        public static ISvgIcon ChevronLeft { get; } = new SvgIconBase("chevron-left", "‹");
        public static ISvgIcon InfoCircle { get; } = new SvgIconBase("info-circle", "ℹ");
        public static ISvgIcon Menu { get; } = new SvgIconBase("menu", "☰");
        public static ISvgIcon QuestionCircle { get; } = new SvgIconBase("question-circle", "•");
        public static ISvgIcon User { get; } = new SvgIconBase("user", "☺");
    }
}
