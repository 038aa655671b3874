/*
 * Configures and starts the Blazor WebAssembly client: it registers the root components and the
 * local-storage, token and transcript services as singletons, points the shared HttpClient at the
 * configured server, and fills MainApplication.Modules with the menu the drawer is built from. The
 * HttpClient and the modules are set before Build. The token manager is put into SharedApplication
 * after Build and before RunAsync, so data managers that send requests use the same instance the
 * components are injected with.
 */
using Blazored.LocalStorage;
using Framework.Presentation.PWA.Shared.Interface;
using FrameworkPresentation.Shared;
using FrameworkPresentation.Shared.Global;
using FrameworkPresentation.Shared.Services;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<Framework.Presentation.PWA.Host.App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// The singleton variant also registers ISyncLocalStorageService, the synchronous store that
// TokenManager's constructor takes, so both live for the whole app.
builder.Services.AddBlazoredLocalStorageAsSingleton();
// One instance matters because TokenManager caches the chosen application and domain in memory.
builder.Services.AddSingleton<ITokenManager, TokenManager>();
builder.Services.AddSingleton<TranscriptService>();

// A missing ServerAddress setting makes the Uri constructor throw at start. Relative paths such as
// api/identity/login resolve against this base, which keeps its path only if it ends with a slash.
SharedApplication.HttpClient = new HttpClient { BaseAddress = new Uri(builder.Configuration["ServerAddress"]) };

MainApplication.Modules.Add(new BaseModule
{
    Name = "برنامه‌ها",
    ID = Guid.Parse("0b6f3c52-4d0e-4a57-9d35-1f0a6a3c1001"),
    ModuleGroups =
    {
        new BaseModuleGroup
        {
            // Group IDs are fixed because BaseModuleGroup.GetDynamicModuelCommands puts the ID
            // into api/modules/groups/{ID}/commands, so they must match the IDs the server keys
            // its commands by.
            Caption = "مدیریت برنامه‌ها",
            ID = Guid.Parse("0b6f3c52-4d0e-4a57-9d35-1f0a6a3c1101"),
            ModuleCommands =
            {
                new BaseModuleCommand { Caption = "فهرست برنامه‌ها", URL = "/app/applications", ID = Guid.Parse("0b6f3c52-4d0e-4a57-9d35-1f0a6a3c1111") },
                new BaseModuleCommand { Caption = "دامنه‌ها", URL = "/app/domains", ID = Guid.Parse("0b6f3c52-4d0e-4a57-9d35-1f0a6a3c1112") }
            }
        },
        new BaseModuleGroup
        {
            Caption = "گزارش‌ها",
            ID = Guid.Parse("0b6f3c52-4d0e-4a57-9d35-1f0a6a3c1201"),
            ModuleCommands =
            {
                new BaseModuleCommand { Caption = "گزارش استفاده", URL = "/app/reports/usage", ID = Guid.Parse("0b6f3c52-4d0e-4a57-9d35-1f0a6a3c1211") }
            }
        }
    }
});
// A second module with one group of one command.
MainApplication.Modules.Add(new BaseModule
{
    Name = "کاربران",
    ID = Guid.Parse("0b6f3c52-4d0e-4a57-9d35-1f0a6a3c2001"),
    ModuleGroups =
    {
        new BaseModuleGroup
        {
            Caption = "مدیریت کاربران",
            ID = Guid.Parse("0b6f3c52-4d0e-4a57-9d35-1f0a6a3c2101"),
            ModuleCommands =
            {
                new BaseModuleCommand { Caption = "فهرست کاربران", URL = "/identity/users", ID = Guid.Parse("0b6f3c52-4d0e-4a57-9d35-1f0a6a3c2111") }
            }
        }
    }
});

var host = builder.Build();
// This is the same singleton that components receive by injection, so the header's choice and the
// token sent with requests come from one place.
SharedApplication.TokenManager = host.Services.GetRequiredService<ITokenManager>();
await host.RunAsync();
