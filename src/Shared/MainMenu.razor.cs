/*
 * Builds a side menu component that renders interactively in WebAssembly and shows a fixed tree of
 * items in a Telerik panel bar. OnInitialized calls LoadFlatData, which fills Data and marks one
 * item as expanded. BuildRenderTree then passes both values to the panel bar. When the panel bar
 * reports a change in expanded items, the callback writes it back to ExpandedItems, so the
 * expanded state survives re-renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Linq;
using Telerik.Blazor.Components;

namespace Framework.Presentation.PWA.Shared
{
    [MainMenu.InteractiveWebAssemblyRenderMode]
    public partial class MainMenu : ComponentBase
    {
        /// <summary>
        /// Tree node for the menu. Children go in Items, and a null Items marks a leaf.
        /// </summary>
        public class TreeItem
        {
            public int Id { get; set; }
            public string Text { get; set; }
            public bool Disabled { get; set; }
            public string Url { get; set; }
            public IEnumerable<TreeItem> Items { get; set; }
        }

        public class ApplicationMenuItems()
        {
            public Guid Id { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Applied to MainMenu so that Blazor runs this component in WebAssembly interactive mode.
        /// </summary>
        private sealed class InteractiveWebAssemblyRenderModeAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => RenderMode.InteractiveWebAssembly;
        }
    }

    partial class MainMenu
    {
        public IEnumerable<TreeItem> Data { get; set; }

        public IEnumerable<object> ExpandedItems { get; set; }

        /// <summary>
        /// The sequence numbers 0 to 9 are fixed literals that Blazor's diffing uses to match
        /// frames between renders, so each call site must keep its own number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Menu</h3>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "style", "width: 100%; margin: 0 auto;");
            builder.OpenComponent<TelerikPanelBar>(3);
            builder.AddComponentParameter(4, "Data", Data);
            // Single mode keeps at most one item open, so opening one collapses the others.
            builder.AddComponentParameter(5, "ExpandMode", PanelBarExpandMode.Single);
            builder.AddComponentParameter(6, "ExpandedItems", ExpandedItems);
            // Storing the reported value means the next render hands the panel bar the same set
            // back. Without this, the next render would pass the old ExpandedItems again.
            builder.AddComponentParameter(7, "ExpandedItemsChanged",
                EventCallback.Factory.Create<IEnumerable<object>>(this, (IEnumerable<object> value) => { ExpandedItems = value; }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(8, "\r\n\r\n\r\n");
            builder.AddMarkupContent(9, "<style>\r\n    .teamMate:after {\r\n        content: \".\";\r\n        display: block;\r\n        height: 0;\r\n        line-height: 0;\r\n        clear: both;\r\n        visibility: hidden;\r\n    }\r\n\r\n    .teamMate h2 {\r\n        font-size: 1.2em;\r\n        font-weight: normal;\r\n        padding-top: 19px;\r\n        margin: 0;\r\n    }\r\n\r\n    .teamMate p {\r\n        margin: 0;\r\n        font-size: .8em;\r\n    }\r\n\r\n    .teamMate img {\r\n        display: inline-block;\r\n        vertical-align: top;\r\n        width: 50px;\r\n        height: 50px;\r\n        margin: 10px;\r\n        border: 1px solid #ccc;\r\n        border-radius: 50%;\r\n    }\r\n\r\n    .mate-info {\r\n        display: inline-block;\r\n        vertical-align: top;\r\n    }\r\n\r\n    .panelbar-wrapper {\r\n        max-width: 300px;\r\n        margin: 0 auto;\r\n    }\r\n</style>");
        }

        protected override void OnInitialized()
        {
            // Runs once before the first render, so Data is never null when BuildRenderTree reads
            // it.
            LoadFlatData();
        }

        private void LoadFlatData()
        {
            // Ids run from 0 to 14 with no duplicates across all nesting levels.
            List<TreeItem> data = new()
            {
                new TreeItem { Id = 0, Text = "صفحه 1" ,Url="/Weather" },
                new TreeItem { Id = 1, Text = "Projects", Items = new List<TreeItem>
                {
                    new TreeItem { Id = 2, Text = "New Business Plan" },
                    new TreeItem { Id = 3, Text = "Sales Forecasts", Items = new List<TreeItem>
                    {
                        new TreeItem { Id = 4, Text = "صفحه اول" , Url="/counter" },
                        new TreeItem { Id = 5, Text = "Q2 Forecast" },
                        new TreeItem { Id = 6, Text = "Q3 Forecast" },
                        new TreeItem { Id = 7, Text = "Q4 Forecast" }
                    } }
                } },
                new TreeItem { Id = 8, Text = "Programs", Items = new List<TreeItem>
                {
                    new TreeItem { Id = 9, Text = "Monday" },
                    new TreeItem { Id = 10, Text = "Tuesday" },
                    new TreeItem { Id = 11, Text = "Wednesday" },
                    new TreeItem { Id = 12, Text = "Thursday" },
                    new TreeItem { Id = 13, Text = "Friday" },
                } },
                new TreeItem { Id = 14, Text = "Communication", Disabled = true }
            };

            Data = data;
            // ExpandedItems holds the TreeItem instances themselves, not their Ids, so it must
            // reference objects inside Data. Here that is the Id 0 entry.
            ExpandedItems = new List<object>() { data.First() };
        }
    }
}
