/*
 * Holds one per-instance user string and one static, app-wide user string.
 */
namespace Framework.Presentation.PWA
{
    public class Test
    {
        public string UserNormal { get; set; }

        public static string User { get; set; }
    }
}
