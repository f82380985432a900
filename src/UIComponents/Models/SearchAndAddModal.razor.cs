/*
 * Renders a modal where the user searches results, picks entries into ItemsToAdd and confirms
 * them. Typing updates paginationParams.SearchString and calls HandleSearch, a result click calls
 * SelectItemtoAdd, a delete icon removes a picked entry, Add calls HandleAddConfirmed and the
 * close icon calls HandleCancelClicked. The data and handlers are inherited from BiggerModalBase;
 * this class only lays out markup and wires events. The last result is watched for visibility,
 * which triggers HandleItemLoading once it scrolls into view.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Components;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.UIComponents.Model;

namespace GaldaTra.Common.UIComponents.Models
{
	public class SearchAndAddModal<TItem> : BiggerModalBase<TItem>
	{
		protected override void BuildRenderTree(RenderTreeBuilder __builder)
		{
			// Each builder call's first argument is a sequence number; it must stay fixed for its
			// place here and unique, so the renderer can diff one render against the next.
			__builder.OpenElement(0, "div");
			__builder.AddAttribute(1, "class", "modalContainer");
			__builder.AddAttribute(2, "b-n3v5k2iyvr");
			__builder.OpenElement(3, "div");
			__builder.AddAttribute(4, "class", "modal-form");
			__builder.AddAttribute(5, "b-n3v5k2iyvr");
			__builder.OpenElement(6, "div");
			__builder.AddAttribute(7, "class", "close-modal");
			__builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleCancelClicked.InvokeAsync()));
			__builder.AddAttribute(9, "b-n3v5k2iyvr");
			__builder.AddMarkupContent(10, "<i class=\"fa-solid fa-xmark fa-lg\" b-n3v5k2iyvr></i>");
			__builder.CloseElement();
			__builder.AddMarkupContent(11, "\n\t\t");
			__builder.OpenElement(12, "p");
			__builder.AddAttribute(13, "class", "error-message");
			__builder.AddAttribute(14, "b-n3v5k2iyvr");
			// Renders ErrorMessage as text, so an empty message leaves the paragraph present but
			// blank.
			__builder.AddContent(15, ErrorMessage);
			__builder.CloseElement();
			__builder.AddMarkupContent(16, "\n\t\t");
			__builder.OpenElement(17, "div");
			__builder.AddAttribute(18, "class", "modal-info");
			__builder.AddAttribute(19, "b-n3v5k2iyvr");
			__builder.OpenElement(20, "div");
			__builder.AddAttribute(21, "class", "search-bar");
			__builder.AddAttribute(22, "b-n3v5k2iyvr");
			__builder.OpenElement(23, "input");
			__builder.AddAttribute(24, "placeholder", Search);
			// The browser fires input before keyup, so SearchString already holds the typed text
			// when HandleSearch runs.
			__builder.AddAttribute(25, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleSearch));
			__builder.AddAttribute(26, "value", BindConverter.FormatValue(paginationParams.SearchString));
			// Together with the value attribute and SetUpdatesAttributeName, this binds the box
			// two-way to SearchString, updating it on every keystroke.
			__builder.AddAttribute(27, "oninput", EventCallback.Factory.CreateBinder(this, __value => paginationParams.SearchString = __value, paginationParams.SearchString));
			__builder.SetUpdatesAttributeName("value");
			__builder.AddAttribute(28, "b-n3v5k2iyvr");
			__builder.CloseElement();
			__builder.AddMarkupContent(29, "\n\t\t\t\t");
			__builder.OpenElement(30, "div");
			__builder.AddAttribute(31, "class", "search-items");
			__builder.AddAttribute(32, "b-n3v5k2iyvr");
			// Pairs each item with its index so the last one can be told apart; an empty items
			// sequence renders no buttons and no observer, so scrolling cannot reach
			// HandleItemLoading.
			foreach (var item in items.Select((value, i) => new { i, value }))
			{
				// With 20 items, only index 19 is wrapped in the observer and indexes 0 to 18
				// become plain buttons; items.Count() is evaluated on every pass.
				if (item.i == items.Count() - 1)
				{
					__builder.OpenComponent<Ljbc1994.Blazor.IntersectionObserver.Components.IntersectionObserve>(33);
					__builder.AddAttribute(34, "ChildContent", (RenderFragment<Ljbc1994.Blazor.IntersectionObserver.IntersectionObserverContext>)((context) => (__builder2) =>
					{
						__builder2.OpenElement(35, "button");
						__builder2.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectItemtoAdd(item.value)));
						__builder2.AddAttribute(37, "b-n3v5k2iyvr");
						// Hands this button's element to the observer so it watches that button's
						// visibility.
						__builder2.AddElementReferenceCapture(38, (__value) =>
						{
							context.Ref.Current = __value;
						});
						__builder2.AddContent(39, Item(item.value));
						__builder2.CloseElement();
						// While the last button is visible, AsyncOperation is rendered with
						// HandleItemLoading as its callback; it is removed when the button leaves
						// view.
						if (context.IsIntersecting)
						{
							__builder2.OpenComponent<AsyncOperation>(40);
							__builder2.AddComponentParameter(41, "AsyncOpertaion", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, HandleItemLoading)));
							__builder2.CloseComponent();
						}
					}));
					__builder.CloseComponent();
				}
				else
				{
					__builder.OpenElement(42, "button");
					__builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectItemtoAdd(item.value)));
					__builder.AddAttribute(44, "b-n3v5k2iyvr");
					__builder.AddContent(45, Item(item.value));
					__builder.CloseElement();
				}
			}

			// The spinner sits inside the results list, after the last result.
			if (IsLoading)
			{
				__builder.OpenElement(46, "div");
				__builder.AddAttribute(47, "class", "spinner-container");
				__builder.AddAttribute(48, "b-n3v5k2iyvr");
				__builder.OpenComponent<LoadingSpinner>(49);
				__builder.CloseComponent();
				__builder.CloseElement();
			}
			// Closes search-items, then search-bar.
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(50, "\n\n\t\t\t");
			__builder.OpenElement(51, "div");
			__builder.AddAttribute(52, "class", "d-flex flex-column gap-2");
			__builder.AddAttribute(53, "b-n3v5k2iyvr");
			// Lists the picked entries, each drawn through Item beside a delete icon.
			foreach (TItem item in ItemsToAdd)
			{
				__builder.OpenElement(54, "div");
				__builder.AddAttribute(55, "class", "selected-role");
				__builder.AddAttribute(56, "b-n3v5k2iyvr");
				__builder.AddContent(57, Item(item));
				__builder.AddMarkupContent(58, "\n\t\t\t\t\t\t");
				__builder.OpenComponent<GaldaTra.Common.Components.Utilities.DeleteIcon>(59);
				// Each callback captures its own entry, so a click removes that entry from
				// ItemsToAdd.
				__builder.AddComponentParameter(60, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, () => ItemsToAdd.Remove(item))));
				__builder.CloseComponent();
				__builder.CloseElement();
			}
			__builder.CloseElement();
			__builder.AddMarkupContent(61, "\n\n\t\t\t");
			__builder.OpenElement(62, "div");
			__builder.AddAttribute(63, "class", "buttons");
			__builder.AddAttribute(64, "b-n3v5k2iyvr");
			__builder.OpenComponent<GaldaTra.Common.Components.Input.SmallButton>(65);
			__builder.AddComponentParameter(66, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, HandleAddConfirmed)));
			__builder.AddAttribute(67, "ChildContent", (RenderFragment)((__builder2) =>
			{
				__builder2.AddContent(68, Add);
			}));
			__builder.CloseComponent();
			__builder.CloseElement();
			// These three closes end modal-info, modal-form and modalContainer, matching the opens
			// at the top.
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
		}
	}
}
