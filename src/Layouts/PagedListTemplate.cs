/*
 * Renders a permission-gated list page that shows either a server-paged grid or an infinite-scroll
 * grid of TValue items. A Perm component supplies the permission dictionary for ScreenCode, and
 * the page, grid and button builders read it to decide what appears. The layout comes from
 * PageTemplate slots: title, search bar plus extra controls, an add button and the grid. State
 * such as Items, Params, Grid, langDictionary and the callbacks (Search, GetNextSet, ViewBill,
 * OnAdd) lives in PagedListTemplateBase. Search input writes Params.SearchString, which Search
 * then reads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ljbc1994.Blazor.IntersectionObserver;
using Ljbc1994.Blazor.IntersectionObserver.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.UIComponents;
using TitleComponent = GaldaTra.Common.UIComponents.Title;
using Action = System.Action;
using FilterType = Syncfusion.Blazor.Grids.FilterType;

namespace GaldaTra.Common.Layouts
{
	public class PagedListTemplate<TValue> : PagedListTemplateBase<TValue>
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Perm>(0);
			builder.AddComponentParameter(1, "ScreenCode", ScreenCode);
			// Perm passes a dictionary whose keys are the granted actions, such as "ADD" and
			// "DELETE". Each slot below receives it, so the add button and the delete column show
			// only when the matching key is present.
			builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => page =>
			{
				page.OpenComponent<PageTemplate>(3);
				page.AddAttribute(4, "TopLeft", (RenderFragment)BuildTitle);
				// BottomRight is added once and carries the search bar followed by the caller's
				// BottomRight content.
				page.AddAttribute(8, "BottomRight", (RenderFragment)(right => { BuildSearchBar(right); BuildBottomRight(right); }));
				page.AddAttribute(16, "BottomLeft", (RenderFragment)(left => BuildAddButton(left, perms)));
				page.AddAttribute(24, "ChildContent", (RenderFragment)(content => BuildContent(content, perms)));
				page.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void BuildTitle(RenderTreeBuilder builder)
		{
			builder.OpenComponent<TitleComponent>(5);
			builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(7, DictionaryExtension.GetValueOrDefault(langDictionary, Title))));
			builder.CloseComponent();
		}

		private void BuildSearchBar(RenderTreeBuilder builder)
		{
			builder.OpenComponent<EditForm>(9);
			builder.AddComponentParameter(10, "Model", Params);
			builder.AddAttribute(11, "ChildContent", (RenderFragment<EditContext>)(context => form =>
			{
				form.OpenComponent<SearchBar2>(12);
				// The callback is typed for string but wraps a parameterless Search. The submitted
				// text is dropped here, and Search relies on Params.SearchString, which
				// ValueChanged below has already updated.
				form.AddComponentParameter(13, "HandleSearch", EventCallback.Factory.Create<string>(this, new Func<Task>(Search)));
				form.AddComponentParameter(14, "Value", Params.SearchString);
				form.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { Params.SearchString = value; }));
				form.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void BuildAddButton(RenderTreeBuilder builder, Dictionary<string, string> perms)
		{
			// Both conditions are required: with the "ADD" permission but an empty or null Route,
			// no button renders.
			if (perms.ContainsKey("ADD") && !string.IsNullOrEmpty(Route))
			{
				builder.OpenComponent<MdButton>(17);
				builder.AddComponentParameter(18, "IconClass", "fa-solid fa-plus");
				builder.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, new Action(OnAdd)));
				builder.AddAttribute(20, "ChildContent", (RenderFragment)(text => text.AddContent(21, DictionaryExtension.GetValueOrDefault(langDictionary, "Add New"))));
				builder.CloseComponent();
			}
		}

		private void BuildBottomRight(RenderTreeBuilder builder)
		{
			// Nothing renders until the language dictionary has loaded, since BottomRight builds
			// its content from it.
			if (langDictionary != null && BottomRight != null)
			{
				builder.AddContent(23, BottomRight(langDictionary));
			}
		}

		private void BuildContent(RenderTreeBuilder builder, Dictionary<string, string> perms)
		{
			// Pagination wins over infinite scroll. The return keeps a second grid from rendering
			// when both flags are true, and if neither is set the content area stays empty.
			if (AllowPagination)
			{
				builder.OpenElement(25, "div");
				builder.AddAttribute(26, "style", "height:100%");
				builder.OpenComponent<SfGrid<TValue>>(27);
				builder.AddComponentParameter(28, "Height", "100%");
				builder.AddComponentParameter(29, "Width", "auto");
				builder.AddComponentParameter(30, "EnableStickyHeader", true);
				builder.AddComponentParameter(31, "AllowResizing", true);
				builder.AddComponentParameter(32, "AllowPaging", true);
				builder.AddComponentParameter(33, "AllowSorting", true);
				builder.AddComponentParameter(34, "AllowFiltering", true);
				builder.AddComponentParameter(35, "EnableRtl", _languageHelper.IsRTL);
				builder.AddComponentParameter(36, "Query", GridQuery);
				builder.AddAttribute(37, "ChildContent", (RenderFragment)(grid => BuildPagedGridContent(grid, perms)));
				// Storing the instance in Grid lets base-class code call grid methods such as
				// refresh; the same capture is repeated for the infinite-scroll grid.
				builder.AddComponentReferenceCapture(73, reference => Grid = (SfGrid<TValue>)reference);
				builder.CloseComponent();
				builder.CloseElement();
				return;
			}

			if (AllowInfiniteScroll)
			{
				builder.OpenComponent<SfGrid<TValue>>(74);
				// Here the grid binds directly to the in-memory Items list, unlike the paged grid,
				// which fetches through a data manager.
				builder.AddComponentParameter(75, "DataSource", (IEnumerable<TValue>)Items);
				builder.AddComponentParameter(76, "Width", "auto");
				builder.AddComponentParameter(77, "EnableStickyHeader", true);
				builder.AddComponentParameter(78, "AllowResizing", true);
				builder.AddComponentParameter(79, "AllowSorting", true);
				builder.AddComponentParameter(80, "EnableRtl", _languageHelper.IsRTL);
				builder.AddComponentParameter(81, "EnableAdaptiveUI", true);
				builder.AddComponentParameter(82, "AdaptiveUIMode", AdaptiveMode.Mobile);
				builder.AddComponentParameter(83, "RowRenderingMode", RowDirection.Vertical);
				builder.AddAttribute(84, "ChildContent", (RenderFragment)(grid =>
				{
					grid.OpenComponent<GridEvents<TValue>>(85);
					grid.AddComponentParameter(86, "OnRecordDoubleClick", EventCallback.Factory.Create<RecordDoubleClickEventArgs<TValue>>(this, new Action<RecordDoubleClickEventArgs<TValue>>(ViewBill)));
					grid.CloseComponent();
					grid.OpenComponent<GridColumns>(88);
					grid.AddAttribute(89, "ChildContent", (RenderFragment)(columns => columns.AddContent(90, PlGridColumns(langDictionary))));
					grid.CloseComponent();
				}));
				builder.AddComponentReferenceCapture(91, reference => Grid = (SfGrid<TValue>)reference);
				builder.CloseComponent();

				// The scroll sentinel is added only once Items exists, so loading more cannot
				// start before the first set arrives.
				if (Items != null)
				{
					builder.OpenComponent<IntersectionObserve>(92);
					builder.AddAttribute(93, "ChildContent", (RenderFragment<IntersectionObserverContext>)(context => observer =>
					{
						observer.OpenElement(94, "div");
						observer.AddAttribute(95, "style", "padding:1rem;");
						// The observer needs this div's element reference to watch it.
						observer.AddElementReferenceCapture(96, element => context.Ref.Current = element);
						// AsyncOperation is rendered only while the sentinel is in view. Scrolling
						// it into view mounts the component with GetNextSet as its callback, and
						// when it leaves view the component is removed until the next
						// intersection.
						if (context.IsIntersecting)
						{
							observer.OpenComponent<AsyncOperation>(97);
							observer.AddComponentParameter(98, "AsyncOpertaion", EventCallback.Factory.Create(this, new Func<Task>(GetNextSet)));
							observer.CloseComponent();
						}
						observer.CloseElement();
					}));
					builder.CloseComponent();
				}
			}
		}

		private void BuildPagedGridContent(RenderTreeBuilder builder, Dictionary<string, string> perms)
		{
			builder.OpenComponent<GridEvents<TValue>>(38);
			builder.AddComponentParameter(39, "OnRecordDoubleClick", EventCallback.Factory.Create<RecordDoubleClickEventArgs<TValue>>(this, new Action<RecordDoubleClickEventArgs<TValue>>(ViewBill)));
			builder.AddComponentParameter(40, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<TValue>>(this, new Action<CommandClickEventArgs<TValue>>(OnCommandClicked)));
			builder.AddComponentParameter(41, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<TValue>>(this, new Func<ActionEventArgs<TValue>, Task>(OnActionBeginHandler)));
			builder.CloseComponent();

			// With the UrlAdaptor and Offline false, the grid sends its paging, sorting and
			// filtering requests to DataRoute instead of handling them on Items locally.
			builder.OpenComponent<SfDataManager>(43);
			builder.AddComponentParameter(44, "Offline", false);
			builder.AddComponentParameter(45, "Data", Items);
			builder.AddComponentParameter(46, "Adaptor", Adaptors.UrlAdaptor);
			builder.AddComponentParameter(47, "Url", DataRoute);
			builder.CloseComponent();

			// Extra grid settings from the caller go after the data manager and before the
			// built-in page and filter settings.
			builder.AddContent(49, GridSettings);

			builder.OpenComponent<GridPageSettings>(51);
			// The pager shows 5 page links and starts at 20 rows per page. The user can pick 5,
			// 10, 20 or 50 rows, so 95 records at size 20 make 5 pages.
			builder.AddComponentParameter(52, "PageCount", 5);
			builder.AddComponentParameter(53, "PageSize", 20);
			builder.AddComponentParameter(54, "PageSizes", new string[] { "5", "10", "20", "50" });
			builder.CloseComponent();

			builder.OpenComponent<GridFilterSettings>(56);
			builder.AddComponentParameter(57, "Type", FilterType.Menu);
			builder.CloseComponent();

			// Aggregates are skipped when the caller gives no PlGridAggregates or the dictionary
			// has not loaded. The columns below are built even when langDictionary is null.
			if (langDictionary != null && PlGridAggregates != null)
			{
				builder.OpenComponent<GridAggregates>(58);
				builder.AddAttribute(59, "ChildContent", (RenderFragment)(aggregates => aggregates.AddContent(60, PlGridAggregates(langDictionary))));
				builder.CloseComponent();
			}

			builder.OpenComponent<GridColumns>(61);
			builder.AddAttribute(62, "ChildContent", (RenderFragment)(columns =>
			{
				columns.AddContent(63, PlGridColumns(langDictionary));
				// The delete column needs both the "DELETE" permission and AllowDeleting. Its
				// button click reaches OnCommandClicked through the CommandClicked event wired
				// above.
				if (perms.ContainsKey("DELETE") && AllowDeleting)
				{
					columns.OpenComponent<GridColumn>(64);
					columns.AddComponentParameter(65, "MinWidth", "50");
					columns.AddComponentParameter(66, "Width", "50");
					columns.AddAttribute(67, "ChildContent", (RenderFragment)(column =>
					{
						column.OpenComponent<GridCommandColumns>(68);
						column.AddAttribute(69, "ChildContent", (RenderFragment)(commands =>
						{
							commands.OpenComponent<GridCommandColumn>(70);
							commands.AddComponentParameter(71, "Type", CommandButtonType.Delete);
							commands.AddComponentParameter(72, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-delete colorRed", CssClass = "e-flat" });
							commands.CloseComponent();
						}));
						column.CloseComponent();
					}));
					columns.CloseComponent();
				}
			}));
			builder.CloseComponent();
		}
	}
}
