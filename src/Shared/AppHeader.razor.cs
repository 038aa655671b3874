/*
 * Header component with a popup of two linked drop-downs, applications and their domains, plus a
 * sign-out action. GetAppAndDomains loads the user profile, copies its names to
 * SharedApplication.TokenManager, and fetches the application view: filtered to the profile's
 * application and domain ids, or unfiltered for an admin. OnInitializedAsync and avatarClicked
 * turn that result into the ApplicationMenuData tree and settle the selected ids against it,
 * writing them back through SetApplicationId and SetDomainId. The Telerik read handlers feed the
 * two lists, and a change of application rebinds the domain list so its read handler picks a valid
 * domain. Each change then re-navigates to the current address and calls
 * ApplicationOrDomainChange.
 */
using LormeTix.Framework.Modules.App.Application.DTO.View.ApplicationDomain;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Telerik.Blazor.Components.Popup;
using System.Net;
using Telerik.Blazor.Components.Common;
using App.Presentation.Data;
using ApplicationManager = App.Presentation.Data.ApplicationManager;
using ITokenManager = FrameworkPresentation.Shared.ITokenManager;
using LormeTix.Modules.Identity.Presentation.Data;
using Telerik.SvgIcons;
using UserManager = LormeTix.Modules.Identity.Presentation.Data.UserManager;
using FrameworkPresentation.Shared.Services;
using Framework.Common;
using LormeTix.Framework.Modules.App.Application.DTO.View;
using LormeTix.Modules.Identity.Application.DTO.View.User;
using Microsoft.AspNetCore.Components.Routing;

namespace Framework.Presentation.PWA.Shared
{
    public partial class AppHeader:ComponentBase
    {
        /// <summary>
        /// Application entry; Id is the value bound to ApplicationMenuValue, and DomainMenuItems
        /// holds the domains listed while this application is selected.
        /// </summary>
        public class ApplicationMenuItems
        {
            public Guid Id { get; set; } 
            public string Title { get; set; }
            public List<DomainMenuItem> DomainMenuItems { get; set; } = new();
        }
        /// <summary>
        /// Domain entry; Id is nullable to match the Guid? value type of DomainDropDownRef.
        /// </summary>
        public class DomainMenuItem
        {
            public Guid? Id { get; set; }
            public string Title { get; set; }
        }
        /// <summary>
        /// The domain reference is used to Rebind and Refresh the domain list after the application
        /// changes.
        /// </summary>
        public Telerik.Blazor.Components.TelerikDropDownList<DomainMenuItem, Guid?> DomainDropDownRef { get; set; }
        public Telerik.Blazor.Components.TelerikDropDownList<ApplicationMenuItems, Guid?> ApplicationDropDownRef { get; set; }

        [Parameter]
        public Telerik.Blazor.Components.DrawerMode DrawerType { get; set; }

        [Parameter]
        public bool Expanded { get; set; }
        [Inject]
        private ILocalStorageService _ILocalStorageService { get; set; }
        [Inject]
        private ISyncLocalStorageService _syncLocalStorageService { get; set; }

        [Inject]
        public NavigationManager navigationManager { get; set; }

        [Inject]
        public ITokenManager _TokenManager { get; set; }
        /// <summary>
        /// Menu tree built from GetAppAndDomains; the domain read and application change handlers
        /// look up the selected id here with First, so that id must be in this list.
        /// </summary>
        public List<ApplicationMenuItems> ApplicationMenuData { get; set; } = new();




        /// <summary>
        /// Seeded from the token manager in OnInitializedAsync and written back through
        /// SharedApplication.TokenManager each time a selection is settled.
        /// </summary>
        public Guid? ApplicationMenuValue { get; set; }
        public Guid? DomainMenuValue { get; set; }

        private TelerikPopup PopupRef { get; set; }

        /// <summary>
        /// Set by the domain read handler to the selected application's domains; set to null before
        /// the popup opens and when applications are read.
        /// </summary>
        public List<DomainMenuItem> DomainMenuData { get; set; }

        /// <summary>
        /// Anchors the popup at its right and bottom; a new settings object is built on each read.
        /// </summary>
        private PopupAlignSettings PopupAlignSettings => new PopupAlignSettings(PopupHorizontalAlign.Right, PopupVerticalAlign.Bottom);
        private int PopupHorizontalOffset { get; set; }
        private int PopupVerticalOffset { get; set; }

        [Parameter]
        public EventCallback OnToggleClicked { get; set; }

        /// <summary>
        /// Sign-out: removes three local-storage entries and blanks the name fields, then sends the
        /// user to login with the current address URL-encoded as returnurl. The case-insensitive
        /// "/login" check skips the redirect when already on the login page, so login never becomes
        /// its own return address.
        /// </summary>
        private async Task exitClicked()
        {


            await _ILocalStorageService.RemoveItemAsync("_t");
            await _ILocalStorageService.RemoveItemAsync("_r");
            await _ILocalStorageService.RemoveItemAsync("_c");
            _TokenManager.UserName = ""; _TokenManager.FirstName = ""; _TokenManager.LastName = "";
            if (navigationManager.Uri.ToLower().Contains("/login") == false)
            {
                navigationManager.NavigateTo(
                    "/login?returnurl=" + WebUtility.UrlEncode(navigationManager.Uri),
                    forceLoad: false, replace: false);
            }
        }

        /// <summary>
        /// Forwards the header's toggle click to the parent through OnToggleClicked.
        /// </summary>
        private async Task OnToggleClick() => await OnToggleClicked.InvokeAsync();
        /// <summary>
        /// Loading runs only when a token exists and _TokenManager.UserName is empty. The ids read
        /// from the token manager first become the defaults that the loaded menu is checked
        /// against.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

            ApplicationMenuValue = _TokenManager.GetApplicationId();
            DomainMenuValue = _TokenManager.GetDomainId();



            var _accessToken = _TokenManager.GetToken();
            if (string.IsNullOrEmpty(_TokenManager.UserName) && !string.IsNullOrEmpty(_accessToken))
            {
                try
                {

                    if (ApplicationMenuData != null || ApplicationMenuData.Count == 0)
                    {
                        var _appAndDomainsResult = await GetAppAndDomains();
                        if (_appAndDomainsResult != null)
                        {
                            // Each application becomes a menu item with its domains; app.Domains
                            // is read for Count, so it must not be null.
                            foreach (var app in _appAndDomainsResult)
                            {
                                var _app = new ApplicationMenuItems() { Id = app.ApplicationId, Title = app.Title };
                                ApplicationMenuData.Add(_app);
                                if (app.Domains.Count > 0)
                                {
                                    foreach (var item in app.Domains)
                                    {
                                        _app.DomainMenuItems.Add(new DomainMenuItem() { Id = item.DomainId, Title = item.Title });
                                    }
                                }
                            }
                        }
                    }

                    // Only a null or empty stored application id falls back to the first
                    // application; a stored id that is not in the list is kept.
                    if (ApplicationMenuData.Any() && (ApplicationMenuValue == null || ApplicationMenuValue == Guid.Empty))
                    {
                        ApplicationMenuValue = ApplicationMenuData.First().Id;
                    }
                    else
                    {
                        ApplicationMenuValue = ApplicationMenuValue;
                    }
                    SharedApplication.TokenManager.SetApplicationId(ApplicationMenuValue);

                    var _selectedApp = ApplicationMenuData.FirstOrDefault(c => c.Id == ApplicationMenuValue);

                    // If the selected application is missing from the list or has no domains, the
                    // domain id is cleared and nothing else is chosen.
                    if (_selectedApp == null || _selectedApp.DomainMenuItems.Count == 0)
                    {
                        SharedApplication.TokenManager.SetDomainId(null);
                        return;
                    }

                    var _domain = _selectedApp.DomainMenuItems.FirstOrDefault(c => c.Id == DomainMenuValue);

                    // Example: application A has domains [D1, D2] and the stored domain is D9, so
                    // no match is found, DomainMenuValue becomes D1 and D1 is stored.
                    if (_domain == null)
                    {
                        DomainMenuValue = _selectedApp.DomainMenuItems.First().Id;
                        SharedApplication.TokenManager.SetDomainId(DomainMenuValue);
                        return;
                    }
                    // The stored domain belongs to this application, so it is kept and written
                    // back.
                    DomainMenuValue = _selectedApp.DomainMenuItems.First(cc => cc.Id == _domain.Id).Id;
                    SharedApplication.TokenManager.SetDomainId(DomainMenuValue);
                }
                catch (Exception ex)
                {
                }
            }

        }



        /// <summary>
        /// Compared with the newly chosen application id to decide whether the domain drop-down is
        /// rebound.
        /// </summary>
        Guid lastOnChangeValue { get; set; }


        /// <summary>
        /// Unlike OnInitializedAsync, this reloads the menu on every click while a token exists. It
        /// also replaces a stored application id that is not in the list. The application id is
        /// written back only when it differs from the stored one, and then the popup opens.
        /// </summary>
        private async Task avatarClicked()
        {
            DomainMenuData = null;
            if (!string.IsNullOrEmpty(_TokenManager.GetToken()))
            {
                if (ApplicationMenuData != null || ApplicationMenuData.Count == 0)
                {
                    var _appAndDomainsResult = await GetAppAndDomains();
                    // The fresh list replaces the old one after the fetch; a null result leaves it
                    // empty.
                    ApplicationMenuData = new List<ApplicationMenuItems>();
                    if (_appAndDomainsResult != null)
                    {
                        foreach (var app in _appAndDomainsResult)
                        {
                            var _app = new ApplicationMenuItems() { Id = app.ApplicationId, Title = app.Title };
                            ApplicationMenuData.Add(_app);
                            if (app.Domains.Count > 0)
                            {
                                foreach (var item in app.Domains)
                                {
                                    _app.DomainMenuItems.Add(new DomainMenuItem() { Id = item.DomainId, Title = item.Title });
                                }
                            }
                        }
                    }
                }
            }

            if (ApplicationMenuData.Count > 0)
            {
                // Example: the current id is X and the list holds [A, B], so X is absent and A is
                // selected; a current id of B stays B.
                if (ApplicationMenuValue == null ||
                    ApplicationMenuData.Any(c => c.Id == ApplicationMenuValue) == false)
                {
                    ApplicationMenuValue = ApplicationMenuData.First().Id;
                }
                else
                {
                    ApplicationMenuValue = ApplicationMenuValue;
                }
            }
            else
            {
                ApplicationMenuValue = ApplicationMenuValue;
            }
            if (SharedApplication.TokenManager.GetApplicationId() != ApplicationMenuValue)
            {
                SharedApplication.TokenManager.SetApplicationId(ApplicationMenuValue);
            }
            // Opens the popup only after the list and selection are settled, so the drop-downs
            // bind to the updated values.
            PopupRef.Popup_OpenAsync();
        }

        /// <summary>
        /// Returns early while the stored application id already equals ApplicationMenuValue.
        /// theUserInput is parsed from its string form into a Guid. Rebinding the domain drop-down
        /// makes DomainDropDownReadItems choose a domain for the new application, and a new
        /// application with no domains clears the stored domain id.
        /// </summary>
        private async Task ApplicationMenuOnChangeHandler(object theUserInput)
        {

            if (SharedApplication.TokenManager.GetApplicationId() == ApplicationMenuValue)
                return;

            var currValue = Guid.Parse(theUserInput.ToString());

            ApplicationMenuValue = currValue;

            if (!currValue.Equals(lastOnChangeValue))
            {
                //Rebind DomainDropDown
                DomainDropDownRef.Rebind();
            }
            SharedApplication.TokenManager.SetApplicationId(currValue);
            // First requires the chosen id to be in ApplicationMenuData.
            if (ApplicationMenuData.First(c => c.Id == currValue).DomainMenuItems.Count == 0)
            {
                SharedApplication.TokenManager.SetDomainId(null);
            }
            // Navigating to the current address without forceLoad re-runs routing inside the app,
            // and then the token manager is told that the application or domain changed.
            navigationManager.NavigateTo(navigationManager.Uri, forceLoad: false, replace: false);
            _TokenManager.ApplicationOrDomainChange();

        }

        /// <summary>
        /// Uses the same guard against the stored domain id. theUserInput is cast straight to
        /// Guid?, so it must be a boxed Guid or null.
        /// </summary>
        private async Task DomainMenuOnChangeHandler(object theUserInput)
        {
            if (SharedApplication.TokenManager.GetDomainId() == DomainMenuValue)
                return;

            DomainMenuValue = (Guid?)theUserInput;
            SharedApplication.TokenManager.SetDomainId((Guid?)theUserInput);

            navigationManager.NavigateTo(navigationManager.Uri, forceLoad: false, replace: false);
            _TokenManager.ApplicationOrDomainChange();
        }

        /// <summary>
        /// The first domain read requests a re-render with StateHasChanged; later reads refresh the
        /// drop-down itself.
        /// </summary>
        bool IsFirstBind = true;
        bool IsAppFirstBind = true;


        /// <summary>
        /// Supplies the selected application's domains as drop-down data and settles the domain:
        /// the current one is kept if the list contains it, otherwise the first is taken, or null
        /// when there are none. The result is always stored. Nothing happens while no application
        /// is selected.
        /// </summary>
        private async Task DomainDropDownReadItems(Telerik.Blazor.Components.DropDownListReadEventArgs args)
        {
            if (ApplicationMenuValue == null || ApplicationMenuValue == Guid.Empty)
            {
                return;
            }
            var _app = ApplicationMenuData.First(c => c.Id == ApplicationMenuValue);

            DomainMenuData = _app.DomainMenuItems;

            args.Data = DomainMenuData;
            if (DomainMenuData.Count > 0)
            {
                // Example: domains [D1, D2] with current D2 keeps D2; current null, empty or D9
                // becomes D1.
                if ((DomainMenuValue == null || DomainMenuValue == Guid.Empty) ||
                       DomainMenuData.Any(c => c.Id == DomainMenuValue) == false)
                {
                    DomainMenuValue = DomainMenuData.First().Id;
                }
                else
                {
                    DomainMenuValue = DomainMenuValue;
                }
            }
            else
            {
                DomainMenuValue = null;
            }

            SharedApplication.TokenManager.SetDomainId(DomainMenuValue);

            if (!IsFirstBind)
            {
                this.DomainDropDownRef.Refresh();
            }
            else
            {
                StateHasChanged();
            }
            IsFirstBind = false;


        }




        /// <summary>
        /// Returns null on any exception, including a malformed id in DomainIds, and also when the
        /// service result carries no list. A user with neither a profile application nor admin
        /// rights gets no query.
        /// </summary>
        async Task<List<GetAllApplicationViewDTO>> GetAppAndDomains()
        {
            try
            {
                var _userManager = new LormeTix.Modules.Identity.Presentation.Data.UserManager();

                var cancellationTokenSource = new CancellationTokenSource();

                var _profile = await _userManager.GetUserSimpleInfo(cancellationTokenSource.Token);
                SharedApplication.TokenManager.UserName = _profile.UserName;
                SharedApplication.TokenManager.FirstName = _profile.FirstName;
                SharedApplication.TokenManager.LastName = _profile.LastName;
                var _appAndDomainsResult = new ServiceResult<List<LormeTix.Framework.Modules.App.Application.DTO.View.GetAllApplicationViewDTO>>();
                if (_profile.ApplicationId != null)
                {
                    // DomainIds is a comma-separated string with empty entries dropped, so "a,,b"
                    // yields two Guids; a value that is not a Guid throws.
                    var _domainIds = _profile.DomainIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                   .Select(c => Guid.Parse(c)).ToList();

                    _appAndDomainsResult = await new ApplicationManager().GetAllApplicationView(_profile.ApplicationId.Value, _domainIds, cancellationTokenSource.Token);
                }
                else if (_TokenManager.UserIsAdmin)
                {
                    _appAndDomainsResult = await new ApplicationManager().GetAllApplicationView(null, null, cancellationTokenSource.Token);

                }
                if (_appAndDomainsResult.Result != null)
                {
                    return _appAndDomainsResult.Result;
                }
                return null;

            }
            catch (Exception ex)
            {
                return null;
            }
        }


        /// <summary>
        /// Hands ApplicationMenuData to the drop-down unchanged and clears DomainMenuData.
        /// </summary>
        private async Task ApplicationDropDownReadItems(Telerik.Blazor.Components.DropDownListReadEventArgs args)
        {

            DomainMenuData = null;
            args.Data = ApplicationMenuData;
            IsAppFirstBind = false;
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
        }

    }
}
