using Framework.Presentation.PWA.Shared.Interface;
using FrameworkPresentation.Shared.Services;

namespace FrameworkPresentation.Shared.Global
{
    /// <summary>
    /// The modules that the program registers at start; the drawer is built from them.
    /// </summary>
    public static class MainApplication
    {
        public static List<BaseModule> Modules { get; } = new();
    }

    public class BaseModule
    {
        public string Name { get; set; }
        public Guid ID { get; set; }
        public List<BaseModuleGroup> ModuleGroups { get; set; } = new();
    }

    public class BaseModuleGroup
    {
        public string Caption { get; set; }
        public Guid ID { get; set; }
        public List<IBaseModuleCommand> ModuleCommands { get; set; } = new();

        /// <summary>
        /// The commands that the server holds for this group, by its ID.
        /// </summary>
        public async Task<List<IBaseModuleCommand>> GetDynamicModuelCommands()
        {
            var commands = await SharedApplication.GetAsync<List<BaseModuleCommand>>($"api/modules/groups/{ID}/commands", CancellationToken.None);
            return commands.Cast<IBaseModuleCommand>().ToList();
        }
    }

    public class BaseModuleCommand : IBaseModuleCommand
    {
        public string Caption { get; set; }
        public string URL { get; set; }
        public Guid ID { get; set; }
    }
}
