/*
 * Builds the role permissions page by hand with RenderTreeBuilder. The Perm component, given
 * screen code "RLE", passes a permission dictionary to its child fragment. RenderTable turns that
 * into a paged TableLayout of ScreenDto rows loaded from DataLink, with module tabs, a header row
 * and one row per screen. The header holds a select-all checkbox, one checkbox per claim type and
 * a search bar. Each row holds a screen checkbox and one checkbox per claim. Every checkbox asks
 * IsCheckDisabled, with that same dictionary, whether it may be toggled.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using EldeLin.Blazor.Shared.Pages.Role_Pages;
using Syncfusion.Blazor.Buttons;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.UIComponents.Tables;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.Pages.Administration.Role_Pages;

[Authorize]
[Layout(typeof(RoleDetails))]
[Route("/BO/Role/{Id:int}/Perms")]
public partial class RolePerms : RolePermsBase
{
	/// <summary>
	/// Only the outer Perm component is built here; the table is rendered inside its ChildContent,
	/// so it only appears when Perm invokes that fragment with a permission dictionary. Redirect is
	/// passed as false.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<Perm>(0);
		builder.AddComponentParameter(1, "Redirect", false);
		builder.AddComponentParameter(2, "ScreenCode", "RLE");
		builder.AddComponentParameter(3, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content => RenderTable(content, perms)));
		builder.CloseComponent();
	}

	/// <summary>
	/// A ticked box can be cleared only when the dictionary holds "DELETE", and never while the
	/// route Id is 1; an unticked box can be ticked only with "ADD". Example: hasPerm true, perms
	/// holding "DELETE", Id 2 gives false (enabled); the same on Id 1 gives true (disabled).
	/// </summary>
	private bool IsCheckDisabled(bool hasPerm, Dictionary<string, string> perms)
	{
		return hasPerm ? !perms.ContainsKey("DELETE") || Id == 1 : !perms.ContainsKey("ADD");
	}

	private void RenderTable(RenderTreeBuilder builder, Dictionary<string, string> perms)
	{
		// The perms dictionary is threaded into the header and row fragments so each checkbox can
		// compute its Disabled state.
		builder.OpenComponent<TableLayout<ScreenDto>>(0);
		builder.AddComponentParameter(1, "PageSize", 10);
		builder.AddComponentParameter(2, "Url", DataLink);
		builder.AddComponentParameter(3, "Scrollable", true);
		builder.AddComponentParameter(4, "TabsTemplate", (RenderFragment)RenderTabs);
		builder.AddComponentParameter(5, "TableHeader", (RenderFragment)(header => RenderHeader(header, perms)));
		builder.AddComponentParameter(6, "TableRow", (RenderFragment<ScreenDto>)(screen => row => RenderRow(row, screen, perms)));
		// Grid is reassigned to the live TableLayout instance whenever the reference is captured.
		builder.AddComponentReferenceCapture(7, value => Grid = (TableLayout<ScreenDto>)value);
		builder.CloseComponent();
	}

	/// <summary>
	/// Each tab maps a langDict label key to a module code; "All" passes an empty code.
	/// </summary>
	private void RenderTabs(RenderTreeBuilder builder)
	{
		RenderTab(builder, "All", "");
		RenderTab(builder, "Administartion", "USRM");
		RenderTab(builder, "Settings", "STHS");
		RenderTab(builder, "Reports", "RPTS");
		RenderTab(builder, "Point of sale", "POS");
		RenderTab(builder, "Orders", "ORD");
		RenderTab(builder, "Products", "PRO");
		RenderTab(builder, "Dashboard", "DSBD");
	}

	private void RenderTab(RenderTreeBuilder builder, string tabKey, string module)
	{
		builder.OpenComponent<TableTab<ScreenDto>>(0);
		builder.AddComponentParameter(1, "Tab", DictionaryExtension.GetValueOrDefault(langDict, tabKey));
		// The lambda captures this call's module argument, so each tab's click passes its own code
		// to SetModule.
		builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create(this, () => SetModule(module)));
		builder.CloseComponent();
	}

	private void RenderHeader(RenderTreeBuilder builder, Dictionary<string, string> perms)
	{
		builder.OpenComponent<TableHeaderColumn>(0);
		builder.AddComponentParameter(1, "Width", "20%");
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenElement(3, "div");
			content.AddAttribute(4, "class", "d-flex align-items-center gap-3");
			content.AddContent(5, langDict["Screen"]);
			content.AddMarkupContent(6, "\n");
			content.OpenComponent<SfCheckBox<bool>>(7);
			// The select-all checkbox reflects ClaimsSummary.HasAllPerms and is enabled or
			// disabled by the same rule as the per-claim boxes.
			content.AddComponentParameter(8, "Checked", ClaimsSummary.HasAllPerms);
			content.AddComponentParameter(9, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => HasAllPermsChanged(value)));
			content.AddComponentParameter(10, "Disabled", IsCheckDisabled(ClaimsSummary.HasAllPerms, perms));
			content.CloseComponent();
			content.CloseElement();
		}));
		builder.CloseComponent();

		builder.OpenComponent<TableHeaderColumn>(11);
		builder.AddComponentParameter(12, "Width", "60%");
		builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenElement(14, "div");
			content.AddAttribute(15, "class", "d-flex flex-wrap gap-2");
			// Sequence numbers repeat on every iteration, which Blazor accepts inside a loop;
			// entries are matched by position since no key is set.
			foreach (var claim in ClaimTypes)
			{
				content.OpenElement(16, "span");
				content.AddAttribute(17, "class", "claim-name");
				content.OpenElement(18, "span");
				content.AddContent(19, claim.ClaimName);
				content.CloseElement();
				content.AddMarkupContent(20, "\n");
				content.OpenComponent<SfCheckBox<bool>>(21);
				content.AddComponentParameter(22, "Checked", claim.HasPerm);
				// The foreach variable is new on each iteration, so each callback receives its own
				// claim type object.
				content.AddComponentParameter(23, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => ClaimTypePermChanged(value, claim)));
				content.AddComponentParameter(24, "Disabled", IsCheckDisabled(claim.HasPerm, perms));
				content.CloseComponent();
				content.AddMarkupContent(25, "\n");
				content.OpenComponent<Tooltip>(26);
				content.AddComponentParameter(27, "ToolTipTxt", claim.ToolTip);
				// The tooltip is hidden when the claim type has no tooltip text, whether null or
				// empty.
				content.AddComponentParameter(28, "Visible", !string.IsNullOrEmpty(claim.ToolTip));
				content.CloseComponent();
				content.CloseElement();
			}
			// The expand toggle appears only when ClaimsSummary.Types holds more than four
			// entries; clicking it flips ShowAllClaimTypes.
			if (ClaimsSummary.Types.Count > 4)
			{
				content.OpenElement(29, "span");
				content.AddAttribute(30, "style", "cursor:pointer");
				content.AddAttribute(31, "class", "claim-name");
				content.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowAllClaimTypes = !ShowAllClaimTypes));
				content.OpenElement(33, "span");
				content.AddContent(34, DictionaryExtension.GetValueOrDefault(langDict, "Types"));
				content.CloseElement();
				content.AddMarkupContent(35, "\n<i class=\"fa-solid fa-chevron-down\"></i>");
				content.CloseElement();
			}
			content.CloseElement();
		}));
		builder.CloseComponent();

		builder.OpenComponent<TableHeaderColumn>(36);
		builder.AddComponentParameter(37, "Width", "20%");
		builder.AddComponentParameter(38, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<SearchBar2>(39);
			content.AddComponentParameter(40, "Value", PaginationParams.SearchString);
			// Each change in the search bar is handed to Enter; the bar's value is read back from
			// PaginationParams.SearchString on every render.
			content.AddComponentParameter(41, "OnChange", EventCallback.Factory.Create<string>(this, value => Enter(value)));
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void RenderRow(RenderTreeBuilder builder, ScreenDto screen, Dictionary<string, string> perms)
	{
		builder.OpenComponent<TableColumn>(0);
		builder.AddComponentParameter(1, "Width", "20%");
		builder.AddComponentParameter(2, "DataAttr", langDict["Screen"]);
		builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenElement(4, "div");
			content.AddAttribute(5, "class", "d-flex align-items-center gap-2");
			content.AddContent(6, screen.ScreenName);
			content.AddContent(7, " (");
			content.AddContent(8, screen.ScreenCode);
			content.AddMarkupContent(9, ")\n");
			// The screen checkbox handles both a click and a value change. The click calls
			// ScreenEnterClicked with this screen, and the value change writes straight into
			// screen.HasAllPerms.
			content.OpenComponent<SfCheckBox<bool>>(10);
			content.AddComponentParameter(11, "Disabled", IsCheckDisabled(screen.HasAllPerms, perms));
			content.AddComponentParameter(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ScreenEnterClicked(screen)));
			content.AddComponentParameter(13, "Checked", screen.HasAllPerms);
			content.AddComponentParameter(14, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => screen.HasAllPerms = value));
			// CheckedExpression names the bound property, for components that need an expression
			// to identify the field.
			content.AddComponentParameter(15, "CheckedExpression", (Expression<Func<bool>>)(() => screen.HasAllPerms));
			content.CloseComponent();
			content.CloseElement();
		}));
		builder.CloseComponent();

		builder.OpenComponent<TableColumn>(16);
		builder.AddComponentParameter(17, "Width", "80%");
		builder.AddComponentParameter(18, "DataAttr", langDict["Claims"]);
		builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenElement(20, "span");
			content.AddAttribute(21, "class", "d-flex flex-wrap gap-2");
			// Each claim of the screen gets its own checkbox, using the same Disabled rule and the
			// same pairing of click and value change as the screen checkbox.
			foreach (var claim in screen.Claims)
			{
				content.OpenElement(22, "span");
				content.AddAttribute(23, "class", "claim-name");
				content.OpenElement(24, "span");
				content.AddContent(25, claim.ClaimType);
				content.CloseElement();
				content.AddMarkupContent(26, "\n");
				content.OpenComponent<SfCheckBox<bool>>(27);
				content.AddComponentParameter(28, "Disabled", IsCheckDisabled(claim.HasPerm, perms));
				// ClaimCheckClicked receives the claim object for this iteration, and the separate
				// CheckedChanged callback stores the new value in claim.HasPerm.
				content.AddComponentParameter(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ClaimCheckClicked(claim)));
				content.AddComponentParameter(30, "Checked", claim.HasPerm);
				content.AddComponentParameter(31, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => claim.HasPerm = value));
				content.AddComponentParameter(32, "CheckedExpression", (Expression<Func<bool>>)(() => claim.HasPerm));
				content.CloseComponent();
				content.AddMarkupContent(33, "\n");
				content.OpenComponent<Tooltip>(34);
				content.AddComponentParameter(35, "ToolTipTxt", claim.Tooltip);
				content.AddComponentParameter(36, "Visible", !string.IsNullOrEmpty(claim.Tooltip));
				content.CloseComponent();
				content.CloseElement();
			}
			content.CloseElement();
		}));
		builder.CloseComponent();
	}
}
