/*
 * Lays out the application shell: a Telerik drawer menu built from the application's modules,
 * their groups and their commands, with the page body inside it, plus a loader overlay and a
 * notification popup. OnInitializedAsync builds the menu tree once through GetData, and
 * OnItemSelect then rebuilds the flat visible list in Data each time an item is clicked, expanding
 * or collapsing modules. Media query callbacks, the first render and browser resize events share
 * SizeDetected, DrawerType, DrawerPos and Expanded to choose overlay or push mode and whether the
 * drawer is open. Static alert, loader and resize events are subscribed during startup and removed
 * in Dispose. Without a token, the drawer is skipped and the header and body render directly.
 */
using Framework.Common;
using Framework.Presentation.PWA;
using Framework.Presentation.PWA.InteropService;
using Framework.Presentation.PWA.Shared;
using static Framework.Presentation.PWA.Shared.AppHeader;
using Framework.Presentation.PWA.Shared.Interface;
using Framework.Presentation.PWAComponents;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using FrameworkPresentation.Shared;
using FrameworkPresentation.Shared.Global;
using Microsoft.JSInterop;
using Telerik.SvgIcons;
using Framework.Presentation.PWAComponents.Controls;

namespace Framework.Presentation.PWA.Layout
{
    /// <summary>
    /// Nests this layout inside BaseLayout, so BaseLayout's markup wraps everything BuildRenderTree
    /// produces.
    /// </summary>
    [Layout(typeof(BaseLayout))]

    public class MainAppLayout : LayoutComponentBase, IDisposable
    {
  
        #region Inject & CascadingValues
        [Inject]
        private TranscriptService transcriptService { get; set; }

        [Inject]
        public IJSRuntime JS { get; set; }

        [CascadingParameter]
        private RouteData RouteData { get; set; }

        /// <summary>
        /// Also set by LoaderManager_OnShowLoader, which then re-renders, so the loader's
        /// visibility can change without a parent passing a new value.
        /// </summary>
        [Parameter]
        public bool LoaderVisible { get; set; } = false;
        /// <summary>
        /// Filled by the reference capture in BuildRenderTree after the first render;
        /// AlertManager_NewAlert calls Show on it.
        /// </summary>
        public TelerikNotification Notification { get; set; }
        [Parameter]
        public Guid ApplicationMenuValue { get; set; }
        /// <summary>
        /// A non-empty Token switches BuildRenderTree to the drawer layout; an empty one renders
        /// only the header and body.
        /// </summary>
        [Inject]
        public ITokenManager _TokenManager { get; set; }
        [Inject]
        NavigationManager navigationManager { get; set; }

        #endregion
        #region Properties

        /// <summary>
        /// Filled in OnInitialized with two sample entries whose Ids are new Guids on every
        /// initialization.
        /// </summary>
        public List<ApplicationMenuItems> ApplicationMenuData { get; set; }
        public DrawerMode CurrentDrawerMode { get; set; }

        /// <summary>
        /// The list the drawer renders: top-level items plus the children of whichever modules are
        /// currently expanded. OnItemSelect replaces it with a new list on each click.
        /// </summary>
        public List<DrawerItem> Data
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
            }
        }

        private List<DrawerItem> data = new List<DrawerItem>();
        /// <summary>
        /// Builds the menu tree on the first call and returns the data field on every call. After
        /// the first call isLoad is true, so later calls return whatever list the field holds,
        /// which is the last list OnItemSelect built. The work runs inside Task.Run, and
        /// OnInitializedAsync assigns the result to Data.
        /// </summary>
        private Task<List<DrawerItem>> GetData()
        {
            return Task.Run(async () =>
            {
                if (!isLoad)
                {
                    isLoad = true;
                    data = new List<DrawerItem>();

                    // The dashboard entry always comes first, at level 0 with URL "/", and
                    // IsDashboard marks it for special handling in OnItemSelect.
                    DrawerItem dashboard = new DrawerItem();
                    dashboard.Text = "داشبورد";
                    dashboard.IsDashboard = true;
                    dashboard.Icon = SvgIcon.QuestionCircle;
                    dashboard.Url = "/";
                    dashboard.Level = 0;
                    data.Add(dashboard);

                    foreach (var item in MainApplication.Modules)
                    {
                        // Module items keep the default Level of 0, so OnItemSelect treats them as
                        // top-level items alongside the dashboard.
                        DrawerItem module = new DrawerItem();
                        module.Text = item.Name;
                        module.Id = item.ID;
                        module.Icon = SvgIcon.QuestionCircle;

                        // A module with no groups gets no Children and is never added to data, so
                        // it does not appear in the drawer.
                        if (item.ModuleGroups.Any())
                        {

                            module.Children = new List<DrawerItem>();

                            foreach (var group in item.ModuleGroups)
                            {
                                // Each group becomes a level-1 separator heading inside its
                                // module's Children; the drawer template renders it as a label
                                // that cannot be clicked.
                                DrawerItem gr = new DrawerItem();
                                gr.Text = group.Caption;
                                gr.Icon = SvgIcon.QuestionCircle;
                                gr.Level = 1;
                                gr.Id = group.ID;
                                gr.IsSeparator = true;
                                gr.MainParentId = module.Id;
                                module.Children.Add(gr);


                                // Static and dynamic commands go into the module's own Children,
                                // directly after this separator, so each module holds one flat
                                // list in which separators mark the start of each group. This list
                                // on the group item stays empty.
                                gr.Children = new List<DrawerItem>();
                                foreach (var menuItem in group.ModuleCommands)
                                {
                                    DrawerItem childMenu = new DrawerItem();
                                    childMenu.Text = menuItem.Caption;
                                    childMenu.Icon = SvgIcon.QuestionCircle;
                                    childMenu.Url = menuItem.URL;
                                    childMenu.Level = 1;
                                    childMenu.Id = menuItem.ID;
                                    // MainParentId ties every command back to its top-level
                                    // module.
                                    childMenu.MainParentId = module.Id;
                                    module.Children.Add(childMenu);
                                }

                                // Dynamic commands are fetched per group after the static ones. If
                                // the lookup throws, the exception is dropped and that group keeps
                                // only its static commands; a null result adds nothing.
                                try
                                {
                                    List<IBaseModuleCommand> moduleCommands = await group.GetDynamicModuelCommands();

                                    if (moduleCommands != null)
                                    {
                                        foreach (var menuItem in moduleCommands)
                                        {
                                            DrawerItem childMenu = new DrawerItem();
                                            childMenu.Text = menuItem.Caption;
                                            childMenu.Icon = SvgIcon.QuestionCircle;
                                            childMenu.Url = menuItem.URL;
                                            childMenu.Level = 1;
                                            childMenu.Id = menuItem.ID;
                                            childMenu.MainParentId = module.Id;
                                            module.Children.Add(childMenu);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }

                            data.Add(module);
                        }
                    }
                }

                return data;
            });
        }

        public TelerikDrawer<DrawerItem> Drawer { get; set; }
        #endregion
        #region Drawer items
        /// <summary>
        /// Node type for the drawer. Level 0 is used for the dashboard and modules, and level 1 for
        /// group separators and commands.
        /// </summary>
        public class DrawerItem
        {
            public string Text { get; set; }
            public Guid Id { get; set; }
            public ISvgIcon Icon { get; set; }
            public bool Expanded { get; set; }
            public int Level { get; set; }
            public string Description { get; set; }
            public List<DrawerItem> Children { get; set; }
            public string Url { get; set; }

            /// <summary>
            /// Id of the top-level module the item belongs to; set on group separators and
            /// commands.
            /// </summary>
            public Guid MainParentId { get; set; }

         

            /// <summary>
            /// Marks a group heading; RenderDrawerTemplate renders it without a click handler or
            /// icon.
            /// </summary>
            public bool IsSeparator { get; set; }

            /// <summary>
            /// True only for the dashboard entry; OnItemSelect uses it to keep the previously open
            /// module expanded.
            /// </summary>
            public bool IsDashboard { get; set; }
        }
        /// <summary>
        /// Compared by reference in RenderDrawerTemplate to add the k-selected class.
        /// </summary>
        public DrawerItem SelectedItem { get; set; }
        #endregion       
        bool _Expanded = false;
        /// <summary>
        /// Two-way bound to the drawer's Expanded parameter through ExpandedChanged in
        /// BuildRenderTree, and also set by the width checks.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return this._Expanded;
            }
            set
            {
                this._Expanded = value;
            }
        }

        /// <summary>
        /// Guards GetData so the module tree is built only once per component instance.
        /// </summary>
        bool isLoad = false;
        bool oldIsDashboard = false;
        /// <summary>
        /// Id of the item that was selected before the dashboard was clicked; null after any other
        /// click.
        /// </summary>
        Guid? oldSelected = null;
        /// <summary>
        /// On the first render this hooks browser resize events, reads the window width and sets
        /// the drawer's mode, side and open state from it. The check at the end runs on every
        /// render.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
           
            if (firstRender)
            {
                // new subscriber
                BrowserHelper.OnResize += BrowserHasResized;
                //Start the browser resize JS listener
                await JS.InvokeAsync<object>("browserResize.registerResizeCallback");

                //Set the inner width of the page for a baseline
                InnerWidth = await BrowserHelper.GetInnerWidth(JS);

                // Widths below 600 px get an overlay drawer on the right; anything from 600 px up
                // gets a push drawer on the left. For example, 599 gives overlay and right, while
                // 600 gives push and left.
                if (InnerWidth < 600)
                {
                    ShowMenu = true;
                    if (!SizeDetected.HasValue)
                    {
                        SizeDetected = true;
                    }
                    DrawerType = DrawerMode.Overlay;
                    DrawerPos = DrawerPosition.Right;
                    StateHasChanged();
                }
                else
                {
                    ShowMenu = true;
                    if (!SizeDetected.HasValue)
                    {
                        SizeDetected = true;
                    }
                    DrawerType = DrawerMode.Push;
                    DrawerPos = DrawerPosition.Left;
                    StateHasChanged();
                }
                // Same 600 px threshold: narrow screens start closed, wider ones start open.
                if (InnerWidth < 600)
                {
                    Expanded = false;
                }
                else
                {
                    Expanded = true;
                }
         

            }



            // Runs on every render. The first render with SizeDetected true and the drawer
            // collapsed opens it once in push mode (wide screens) and leaves the overlay closed,
            // then SizeDetected drops to false so this never fires again. SizeDetected can only be
            // null, true or false, and it is set to true only while it is still null.
            if (!_Expanded)
            {
                if (SizeDetected == true)
                {
                    _Expanded = DrawerType == DrawerMode.Push;
                    SizeDetected = false;
                }
            }

        }
        /// <summary>
        /// InnerWidth is refreshed from the browser on the first render, on each resize and after
        /// each navigating click; InnerHeight is not assigned in this class.
        /// </summary>
        int InnerHeight;
        int InnerWidth;
        /// <summary>
        /// Drawer stays null until the reference capture in BuildRenderTree runs, and it remains
        /// null while no token is present because the drawer is not rendered then, so the toggle
        /// does nothing in that case.
        /// </summary>
        public async Task ToggleDrawer()
        {
            if (Drawer != null)
            {
                await Drawer.ToggleAsync();
            }
        }




        /// <summary>
        /// Blazor calls this before OnInitializedAsync, so Data is still the empty initial list
        /// here and SelectedItem starts out null.
        /// </summary>
        protected override async void OnInitialized()
        {
            ApplicationMenuData = new List<ApplicationMenuItems>();
            ApplicationMenuData.Add(new ApplicationMenuItems() { Id = Guid.NewGuid(), Title = "کلینیک 1" });
            ApplicationMenuData.Add(new ApplicationMenuItems() { Id = Guid.NewGuid(), Title = "کلینیک 2" });

            // These handlers are subscribed to static events and removed in Dispose.
            AlertManager.NewAlert += AlertManager_NewAlert;
            LoaderManager.OnShowLoader += LoaderManager_OnShowLoader;

            if (Data is not null)
            {
                SelectedItem = Data.FirstOrDefault();
            }
        }
       





        /// <summary>
        /// Raised by LoaderManager; e.Show toggles the loader container, and StateHasChanged pushes
        /// the new Visible value into the render tree.
        /// </summary>
        private void LoaderManager_OnShowLoader(object sender, LoaderEventArgs e)
        {
            LoaderVisible = e.Show;
            StateHasChanged();
        }

        /// <summary>
        /// Maps the alert type to a Telerik theme color: Error gives "error", Warning gives
        /// "warning", and every other type gives "success". The notification can be closed by the
        /// user and closes by itself after 2500 ms.
        /// </summary>
        private void AlertManager_NewAlert(object sender, AlertEventArgs e)
        {
            string typ = "success";
            if (e.AlertType == AlertType.Error)
            {
                typ = "error";
            }
            else if (e.AlertType == AlertType.Warning)
            {
                typ = "warning";

            }
            Notification.Show(new NotificationModel
            {
                Text = e.Message,
                ThemeColor = typ,
                ShowIcon = true,
                Closable = true,
                CloseAfter = 2500
            });



        }
        /// <summary>
        /// Handles a click on any non-separator drawer item. It navigates if the item has a URL,
        /// toggles the item's Expanded flag and rebuilds Data so that only top-level items and the
        /// children of expanded modules are listed.
        /// </summary>
        public async void OnItemSelect(DrawerItem selectedItem)
        {


            // Clicking the dashboard while something is selected remembers the old item's Id, so
            // the loop below can keep that item's module open.
            if (selectedItem.IsDashboard && SelectedItem is not null)
            {
                oldSelected = SelectedItem.Id;
            }
            else
            {
                oldSelected = null;
            }

            SelectedItem = selectedItem;

            // NavigateTo is called with forceLoad and replace both false. The width is then read
            // again so that, on screens below 600 px, the drawer closes after the user picks a
            // page.
            if (!string.IsNullOrEmpty(SelectedItem.Url))
            {
                navigationManager.NavigateTo(SelectedItem.Url, false, false);
                InnerWidth = await BrowserHelper.GetInnerWidth(JS);
                if (InnerWidth < 600)
                {
                    Expanded = false;
                    StateHasChanged();
                }
            }

          

            //toogle status
            selectedItem.Expanded = !selectedItem.Expanded;

            List<DrawerItem> items = new List<DrawerItem>();


            // Keeps only items at or above the clicked item's level. Example: Data holds the
            // dashboard and modules A and B, all at level 0, and A is clicked. The filter keeps
            // all three, A now has Expanded true, so A's children are inserted right after A,
            // giving dashboard, A, A's children, B. Clicking A again sets Expanded to false, so
            // the children are not re-added and A collapses.
            foreach (var item in Data.Where(x => x.Level <= selectedItem.Level))
            {

                items.Add(item);

                // Children are inserted only for the clicked item itself, and only when the toggle
                // above just opened it.
                if (item == selectedItem && selectedItem.Expanded)
                {
                    if (item.Children?.Any() ?? false)
                    {
                        foreach (var child in item.Children)
                        {
                            items.Add(child);
                        }
                    }
                }


                // After a dashboard click the filter keeps only level-0 items, so the module whose
                // children include the previously selected Id gets its children inserted again.
                if (oldSelected != null)
                {
                    if (item.Children is not null)
                    {
                        if (item.Children.Any(c => c.Id == oldSelected))
                        {
                            foreach (var child in item.Children)
                            {
                                items.Add(child);
                            }
                        }
                    }
                }
                // Every other item collapses unless it contains the clicked item or holds the
                // remembered selection. This keeps the parent module open when a level-1 command
                // is clicked.
                if (item != selectedItem)
                {
                    if (!(item.Children?.Contains(selectedItem) ?? false))
                    {

                        if (oldSelected != null && item.Children is not null && item.Children.Any(c => c.Id == oldSelected))
                        {
                            item.Expanded = true;
                        }
                        else
                        {
                            item.Expanded = false;
                        }

                    }
                }
            }

            // The new list reaches the drawer on the re-render that follows the EventCallback.
            Data = items;
        }
        /// <summary>
        /// Runs after OnInitialized; the first render still shows the empty Data list until GetData
        /// completes.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            Data = await GetData();

        }







        /// <summary>
        /// Runs on each browser resize. It changes only Expanded, closing the drawer below 600 px
        /// and opening it from 600 px up, and re-renders only when the value actually changes. Mode
        /// and side are left to the media query handlers.
        /// </summary>
        private async Task BrowserHasResized()
        {




            InnerWidth = await BrowserHelper.GetInnerWidth(JS);
            if (InnerWidth < 600)
            {

                if (Expanded)
                {
                    Expanded = false;
                    StateHasChanged();
                }

            }
            else
            {

                if (Expanded == false)
                {
                    Expanded = true;
                    StateHasChanged();
                }

            }

        }
        #region Media Queries
        /// <summary>
        /// Null until the first media query match or the first render; either one sets it to true,
        /// and the check at the end of OnAfterRenderAsync then uses it once and sets it to false.
        /// </summary>
        public bool? SizeDetected { get; set; }

        /// <summary>
        /// Set to true by every matching media query and by the first render; nothing here sets it
        /// back to false.
        /// </summary>
        public bool ShowMenu { get; set; } = false;
        public DrawerMode DrawerType { get; set; }

        public DrawerPosition DrawerPos { get; set; }
        /// <summary>
        /// Only a true match acts: small screens get an overlay drawer on the right. A false report
        /// is ignored, so leaving this size relies on another query reporting a match.
        /// </summary>
        public void SmallMediaQueryChange(bool matchesMediaQuery)
        {
            if (matchesMediaQuery)
            {
                ShowMenu = true;
                if (!SizeDetected.HasValue)
                {
                    SizeDetected = true;
                }
                DrawerType = DrawerMode.Overlay;
                DrawerPos = DrawerPosition.Right;
                StateHasChanged();
            }
        }
        /// <summary>
        /// The medium, large and very large handlers behave the same way, each setting a push
        /// drawer on the left when its query matches.
        /// </summary>
        public void MediumMediaQueryChange(bool matchesMediaQuery)
        {
            if (matchesMediaQuery)
            {
                ShowMenu = true;

                if (!SizeDetected.HasValue)
                {
                    SizeDetected = true;
                }
                DrawerType = DrawerMode.Push;
                DrawerPos = DrawerPosition.Left;
                StateHasChanged();
            }
        }
        public void LargeMediaQueryChange(bool matchesMediaQuery)
        {
            if (matchesMediaQuery)
            {
                ShowMenu = true;
                if (!SizeDetected.HasValue)
                {
                    SizeDetected = true;
                }
                DrawerType = DrawerMode.Push;
                DrawerPos = DrawerPosition.Left;
                StateHasChanged();
            }
        }
        public void VeryLargeMediaQueryChange(bool matchesMediaQuery)
        {
            if (matchesMediaQuery)
            {
                ShowMenu = true;
                if (!SizeDetected.HasValue)
                {
                    SizeDetected = true;
                }
                DrawerType = DrawerMode.Push;
                DrawerPos = DrawerPosition.Left;
                StateHasChanged();
            }
        }
        #endregion

        /// <summary>
        /// The resize, alert and loader subscriptions are removed here.
        /// </summary>
        public void Dispose()
        {
            // subscriber is going out of scope - unsubscribe, otherwise we will get exception
            BrowserHelper.OnResize -= BrowserHasResized;
            AlertManager.NewAlert -= AlertManager_NewAlert;
            LoaderManager.OnShowLoader -= LoaderManager_OnShowLoader;
        }

        #region Rendering
        /// <summary>
        /// Defines window.browserResize. registerResizeCallback is called from OnAfterRenderAsync,
        /// after which every window resize calls the .NET static method OnBrowserResize through
        /// DotNet.invokeMethodAsync.
        /// </summary>
        private const string BrowserResizeScript = @"<script>
window.browserResize = {
    getInnerHeight: function () {
        return window.innerHeight;
    },
    getInnerWidth: function () {
        return window.innerWidth;
    },
    registerResizeCallback: function () {
        window.addEventListener(""resize"", function () { browserResize.resized(); });
    },
    resized: function () {
        DotNet.invokeMethodAsync(""Framework.Presentation.PWA"", 'OnBrowserResize').then(data => data);
    }
}
</script>";

        /// <summary>
        /// Layout-wide CSS for the loader and notification stacking, the drawer, the separators,
        /// the footer and the chevron position, added to the page as markup at the end of
        /// BuildRenderTree.
        /// </summary>
        private const string LayoutStyles = @"<style>
    .floating-currentVT {
        background-color:antiquewhite;
        position: fixed;
        bottom: 0;
        padding: 1rem 1.5rem;
        width: 100%;
        z-index:999999999999999999;
        display:none;
    }

    .LoaderC {
        z-index:999999999999;
    }

    .main-notification {
        position: absolute;
        z-index:9999999999;
    }

    .main-notification .k-notification {
        height:80px;
    }

    .dashboardcontent {
        height: calc(100% - 1.1rem);
    }

    .raha-drawer {
        height:100vh;
    }

    .k-drawer {
        background-color: #12111f!important;
        box-shadow: 0 3px 5px #00000014, 0 0 2px #0000000d, 0 1px 4px #00000014;
    }

    .raha-footer {
        background-image: linear-gradient(135deg, #f5f7fa 0%, #c3cfe2 100%);
        box-shadow: 0 3px 5px #00000014, 0 0 2px #0000000d, 0 1px 4px #00000014;
        background-color:#f6f6f6;
        height:2rem!important;
        color:black;
        text-align:left;
        padding-left:20px
    }

    .k-drawer-content {
        padding-top:3rem;
    }

    .k-d-level {
        display: flex;
    }

    .drawer-chevron-icon {
        position: absolute;
        left: 0;
        line-height: inherit;
        margin: 0 8px
    }

    .separator {
        background: #4f4a4a;
        font-size: .9rem;
        color: #d1d1d1;
        padding:1px;
    }
</style>";

        /// <summary>
        /// Sequence numbers are fixed literals, and the two token branches use different ranges, so
        /// Blazor's diffing can match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The media query component reports size changes through the four handlers above,
            // which set the drawer's mode and side.
            builder.OpenComponent<MediaQueryComponent>(0);
            builder.AddComponentParameter(1, "OnVeryLargeMediaQueryChange", EventCallback.Factory.Create<bool>(this, VeryLargeMediaQueryChange));
            builder.AddComponentParameter(2, "OnLargeMediaQueryChange", EventCallback.Factory.Create<bool>(this, LargeMediaQueryChange));
            builder.AddComponentParameter(3, "OnMediumMediaQueryChange", EventCallback.Factory.Create<bool>(this, MediumMediaQueryChange));
            builder.AddComponentParameter(4, "OnSmallMediaQueryChange", EventCallback.Factory.Create<bool>(this, SmallMediaQueryChange));
            builder.CloseComponent();

            builder.AddMarkupContent(5, BrowserResizeScript);

            builder.OpenComponent<UpdateCheck>(6);
            builder.CloseComponent();

            // The loader's Visible value follows LoaderVisible, which loader events change at
            // runtime.
            builder.OpenComponent<TelerikLoaderContainer>(7);
            builder.AddComponentParameter(8, "LoaderPosition", LoaderPosition.Top);
            builder.AddComponentParameter(9, "Visible", LoaderVisible);
            builder.AddComponentParameter(10, "Class", "LoaderC");
            builder.AddComponentParameter(11, "Template", (RenderFragment)RenderLoaderTemplate);
            builder.CloseComponent();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "Class", "raha-drawer");

            // With a token, Body is rendered inside the drawer's content area through
            // RenderDrawerContent.
            if (!string.IsNullOrEmpty(_TokenManager.Token))
            {
                builder.OpenComponent<TelerikDrawer<DrawerItem>>(14);
                builder.AddComponentParameter(15, "Data", Data);
                builder.AddComponentParameter(16, "MiniMode", false);
                builder.AddComponentParameter(17, "Mode", DrawerType);
                builder.AddComponentParameter(18, "Width", "300px");
                builder.AddComponentParameter(19, "Position", DrawerPos);
                builder.AddComponentParameter(20, "SelectedItemChanged", EventCallback.Factory.Create<DrawerItem>(this, OnItemSelect));
                builder.AddComponentParameter(21, "Expanded", Expanded);
                // Writes the drawer's own open and close changes back into Expanded, so later
                // renders and the width checks see the current state.
                builder.AddComponentParameter(22, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { Expanded = value; }));
                builder.AddComponentParameter(23, "Template", (RenderFragment<IEnumerable<DrawerItem>>)RenderDrawerTemplate);
                builder.AddComponentParameter(24, "DrawerContent", (RenderFragment)RenderDrawerContent);
                // Captures the drawer instance for ToggleDrawer.
                builder.AddComponentReferenceCapture(25, value => Drawer = (TelerikDrawer<DrawerItem>)value);
                builder.CloseComponent();
            }
            else
            {
                // The lower-cased URI is checked, so "/Login?returnUrl=x" also matches and leaves
                // out the header on that page.
                if (!navigationManager.Uri.ToLower().Contains("/login?"))
                {
                    builder.OpenRegion(26);
                    RenderAppHeader(builder);
                    builder.CloseRegion();
                }
                builder.AddContent(27, Body);
            }

            // Rendered in both branches, so alerts can show with or without a token.
            builder.OpenComponent<TelerikNotification>(28);
            builder.AddComponentParameter(29, "VerticalPosition", NotificationVerticalPosition.Top);
            builder.AddComponentParameter(30, "HorizontalPosition", NotificationHorizontalPosition.Center);
            builder.AddComponentParameter(31, "AnimationType", AnimationType.ZoomOut);
            builder.AddComponentParameter(32, "Class", "main-notification");
            builder.AddComponentParameter(33, "Template", (RenderFragment<NotificationModel>)RenderNotificationTemplate);
            builder.AddComponentReferenceCapture(34, value => Notification = (TelerikNotification)value);
            builder.CloseComponent();

            builder.CloseElement();

            // Empty placeholder; its class hides it by default through the display:none rule in
            // LayoutStyles.
            builder.AddMarkupContent(35, "<div id=\"currentVT\" class=\"floating-currentVT\"></div>");
            builder.AddMarkupContent(36, LayoutStyles);
        }

        /// <summary>
        /// Loader content: an infinite spinner followed by an info icon.
        /// </summary>
        private static void RenderLoaderTemplate(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikLoader>(0);
            builder.AddComponentParameter(1, "Type", LoaderType.InfiniteSpinner);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.OpenElement(3, "span");
            builder.OpenComponent<TelerikSvgIcon>(4);
            builder.AddComponentParameter(5, "Icon", SvgIcon.InfoCircle);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Used both above the drawer content and on the no-token path. It passes ToggleDrawer as
        /// the header's toggle action along with the current mode and open state.
        /// </summary>
        private void RenderAppHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<global::Framework.Presentation.PWA.Shared.AppHeader>(0);
            builder.AddComponentParameter(1, "OnToggleClicked", EventCallback.Factory.Create(this, ToggleDrawer));
            builder.AddComponentParameter(2, "DrawerType", DrawerType);
            builder.AddComponentParameter(3, "Expanded", Expanded);
            builder.CloseComponent();
        }

        /// <summary>
        /// Custom drawer template: a logo image and a vertical menu list built from the items the
        /// drawer passes in, which come from Data.
        /// </summary>
        private RenderFragment RenderDrawerTemplate(IEnumerable<DrawerItem> items) => builder =>
        {
            builder.AddMarkupContent(0, "<img src=\"Images/Logo/logoRaha.png\" style=\" width:180px\">");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "k-drawer-items raha-right-side");
            builder.AddAttribute(3, "role", "menubar");
            builder.AddAttribute(4, "aria-orientation", "vertical");
            builder.OpenElement(5, "ul");

            foreach (var item in items)
            {
                // Reference comparison, so only the exact object stored in SelectedItem is
                // highlighted.
                string selectedClass = item == SelectedItem ? "k-selected" : string.Empty;

                // Separators get no onclick handler, so group headings cannot be selected.
                if (item.IsSeparator)
                {
                    builder.OpenElement(6, "li");
                    builder.AddAttribute(7, "class", "separator");
                    builder.OpenElement(8, "span");
                    builder.AddAttribute(9, "class", "k-item-text");
                    builder.AddContent(10, item.Text);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(11, "li");
                    // The foreach variable is a fresh binding on each iteration, so each handler
                    // passes its own item to OnItemSelect.
                    builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnItemSelect(item)));
                    // The level class drives indentation. For example, a selected command gives
                    // "k-drawer-item k-selected k-level-1".
                    builder.AddAttribute(13, "class", "k-drawer-item " + selectedClass + " k-level-" + item.Level.ToString());

                    builder.OpenComponent<TelerikSvgIcon>(14);
                    builder.AddComponentParameter(15, "Icon", item.Icon);
                    builder.CloseComponent();

                    builder.OpenElement(16, "span");
                    builder.AddAttribute(17, "class", "k-item-text");
                    builder.AddContent(18, item.Text);
                    builder.CloseElement();

                    // Only items with children get a chevron: down when expanded, left when
                    // collapsed.
                    if (item.Children?.Any() ?? false)
                    {
                        builder.OpenComponent<TelerikSvgIcon>(19);
                        builder.AddComponentParameter(20, "Class", "drawer-chevron-icon");
                        builder.AddComponentParameter(21, "Icon", item.Expanded ? SvgIcon.ChevronDown : SvgIcon.ChevronLeft);
                        builder.CloseComponent();
                    }

                    builder.CloseElement();
                }
            }

            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Content area of the drawer: the header, then a wrapper around Body.
        /// </summary>
        private void RenderDrawerContent(RenderTreeBuilder builder)
        {
            builder.OpenRegion(0);
            RenderAppHeader(builder);
            builder.CloseRegion();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "main");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", navigationManager.ToAbsoluteUri(navigationManager.Uri).Segments.Length < 3 ? "dashboardcontent" : "content px-2");
            builder.AddAttribute(5, "style", "position:relative;");
            // Body is held back until Data has at least one item; the first GetData call always
            // adds the dashboard, so this check holds only until initialization finishes.
            if (Data.Any())
            {
                builder.AddContent(6, Body);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Notification body showing only the message text; the color and icon come from the
        /// NotificationModel passed to Show.
        /// </summary>
        private static RenderFragment RenderNotificationTemplate(NotificationModel notification) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "stock-info");
            builder.OpenElement(2, "p");
            builder.AddAttribute(3, "class", "stock-info-message");
            builder.AddContent(4, notification.Text);
            builder.CloseElement();
            builder.CloseElement();
        };
        #endregion
    }
}
