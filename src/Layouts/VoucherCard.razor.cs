/*
 * Lays out a voucher card from render fragments and state supplied by VoucherCardBase: an optional
 * submission banner, a title, a header grid, up to three header tables, a tab strip or custom
 * menu, the main grid and a footer. Clicking a tab sets ActiveTab, and the main grid receives
 * ActiveTab as a cascading string, so nested components can follow the selected tab.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Microsoft.Extensions.Options;
using System.Net.Http.Headers;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Layouts;
public class VoucherCard : VoucherCardBase
{
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "voucher-card-wrapper");
		builder.OpenElement(3, "div");
		builder.AddAttribute(4, "class", "voucher-card");

		if (Submitted)
		{
			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", PostedClass);
			builder.AddContent(9, SubmissionStatusMessage);
			builder.CloseElement();
		}

		builder.OpenElement(10, "h1");
		builder.AddContent(12, Header);
		builder.CloseElement();

		builder.OpenElement(14, "div");
		builder.AddAttribute(15, "class", "header-grid");
		builder.AddContent(17, HeaderGrid);
		builder.CloseElement();

		// If any one table fragment is set, all three table elements are emitted and unset ones
		// stay empty; rtl is appended to the header class.
		if (FirstTable != null || SecondTable != null || ThirdTable != null)
		{
			builder.OpenElement(18, "div");
			builder.AddAttribute(19, "class", "header " + rtl);
			builder.OpenElement(21, "table");
			builder.AddContent(23, FirstTable);
			builder.CloseElement();
			builder.OpenElement(25, "table");
			builder.AddContent(27, SecondTable);
			builder.CloseElement();
			builder.OpenElement(29, "table");
			builder.AddContent(31, ThirdTable);
			builder.CloseElement();
			builder.CloseElement();
		}

		// Tabs takes precedence: when it has entries, MenuItems is not rendered even if set. Tabs
		// must be non-null here.
		if (Tabs.Count > 0)
		{
			builder.OpenElement(32, "div");
			builder.AddAttribute(33, "class", "sub-menu");
			foreach (var tab in Tabs)
			{
				builder.OpenElement(35, "div");
				builder.AddAttribute(36, "class", ActiveTab.Equals(tab) ? "active" : "");
				// foreach gives each pass a fresh tab variable, so each div's lambda sets its own
				// tab; the callback targets this component, which then re-renders with the new
				// active tab.
				builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ActiveTab = tab; }));
				builder.AddContent(39, tab);
				builder.CloseElement();
			}
			builder.CloseElement();
		}
		else if (MenuItems != null)
		{
			builder.OpenElement(40, "div");
			builder.AddAttribute(41, "class", "sub-menu");
			builder.AddContent(43, MenuItems);
			builder.CloseElement();
		}

		builder.OpenElement(44, "div");
		builder.AddAttribute(45, "class", "voucher-details");
		// Every descendant of Grid that takes a cascading string parameter receives ActiveTab and
		// updates when it changes.
		builder.OpenComponent<CascadingValue<string>>(47);
		builder.AddComponentParameter(48, "Value", ActiveTab);
		builder.AddComponentParameter(49, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(50, Grid)));
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenElement(52, "div");
		builder.AddAttribute(53, "class", "footer");
		builder.AddContent(55, Footer);
		builder.CloseElement();

		builder.CloseElement();
		builder.CloseElement();
	}
}
