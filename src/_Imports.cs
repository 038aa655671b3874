namespace Framework.Presentation.PWA
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::Microsoft.AspNetCore.Components.Routing;
    using global::Microsoft.AspNetCore.Components.Web;
    using global::Microsoft.AspNetCore.Components.Authorization;
    using global::Microsoft.AspNetCore.Components;
    public partial class _Imports : global::Microsoft.AspNetCore.Components.ComponentBase
    {
    }
}
