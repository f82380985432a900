/*
 * Builds, in C# rather than markup, the render fragments that the POS profile page uses for its
 * policy toggles, its print-setting text boxes and its currency multi-select. Each fragment method
 * returns a delegate that emits Syncfusion components into the render tree. Those components are
 * bound two-way to page state: policy.IsActive, posProfile.Header and Footer, and
 * SelectedPosCurrencies. When the user edits them, they call ChangeHasOccured or a specific
 * handler. Two private helpers hold the shared setup, so every toggle and text box is emitted the
 * same way.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection.PortableExecutable;
using System.Runtime;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using SoldaRa.Shared;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.PointofSales;
using GaldaTra.Common.ViewModels.POS;
using PolicySwitch = Syncfusion.Blazor.Buttons.SfSwitch<bool>;
using SwitchChangeEventArgs = Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>;
using CurrencyRemoveEventArgs = Syncfusion.Blazor.DropDowns.RemoveEventArgs<GaldaTra.Common.ViewModels.POS.CurrencyView>;
using CurrencySelectEventArgs = Syncfusion.Blazor.DropDowns.SelectEventArgs<GaldaTra.Common.ViewModels.POS.CurrencyView>;

namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]
    public partial class PosProfile : PosProfileBase
    {
        /// <summary>
        /// Returns a template for a single policy item. The switch's id, its disabled state and its
        /// change handler all depend on PolicyId.
        /// </summary>
        protected RenderFragment<object> RenderPoliciesSwatches(bool isDisabled)
        {
            return context => __builder =>
            {
                // An item that is null, or that is not a PosProfilePolicyView, renders nothing.
                var policy = context as PosProfilePolicyView;
                if (policy == null)
                    return;

                // Policy 9 is always rendered disabled, whatever value isDisabled has.
                if (policy.PolicyId == 9)
                {
                    BuildPolicySwitch(__builder, policy, true, true,
                        EventCallback.Factory.Create<SwitchChangeEventArgs>(this, () => ChangeHasOccured()));
                }
                else if (policy.PolicyId != 8 && policy.PolicyId != 42)
                {
                    // Every other policy except 8 and 42 gets the id and follows isDisabled.
                    BuildPolicySwitch(__builder, policy, true, isDisabled,
                        EventCallback.Factory.Create<SwitchChangeEventArgs>(this, () => ChangeHasOccured()));
                }
                else
                {
                    // Policies 8 and 42 get no id. Their switch event, together with the policy
                    // itself, goes to UpdateMultiplePolicies instead of ChangeHasOccured.
                    BuildPolicySwitch(__builder, policy, false, isDisabled,
                        EventCallback.Factory.Create<SwitchChangeEventArgs>(this, e => UpdateMultiplePolicies(e, policy)));
                }
            };
        }

        /// <summary>
        /// Unlike RenderPoliciesSwatches, this version treats every policy alike: each gets the id,
        /// follows isDisabled and only calls ChangeHasOccured.
        /// </summary>
        protected RenderFragment<object> RenderPoliciesSwatchesForEdit(bool isDisabled)
        {
            return context => __builder =>
            {
                var policy = context as PosProfilePolicyView;
                if (policy == null)
                    return;

                BuildPolicySwitch(__builder, policy, true, isDisabled,
                    EventCallback.Factory.Create<SwitchChangeEventArgs>(this, () => ChangeHasOccured()));
            };
        }

        /// <summary>
        /// Emits one switch. withId adds the fixed id "toggle", so several switches can share that
        /// id. The NO and YES labels are looked up in the dictionary for the current ScreenCode.
        /// </summary>
        private void BuildPolicySwitch(RenderTreeBuilder __builder, PosProfilePolicyView policy, bool withId, bool disabled, EventCallback<SwitchChangeEventArgs> valueChange)
        {
            __builder.OpenComponent<PolicySwitch>(0);
            if (withId)
                __builder.AddComponentParameter(1, "id", "toggle");
            __builder.AddComponentParameter(2, "Disabled", disabled);
            __builder.AddComponentParameter(3, "OffLabel", DictionaryService.GetDictionaryValue("NO", ScreenCode));
            __builder.AddComponentParameter(4, "OnLabel", DictionaryService.GetDictionaryValue("YES", ScreenCode));
            __builder.AddComponentParameter(5, "ValueChange", valueChange);
            // Checked, CheckedChanged and CheckedExpression together form the same two-way binding
            // that @bind-Checked produces. Flipping the switch therefore writes straight into
            // policy.IsActive.
            __builder.AddComponentParameter(6, "Checked", policy.IsActive);
            __builder.AddComponentParameter(7, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => policy.IsActive = value));
            __builder.AddComponentParameter(8, "CheckedExpression", (Expression<Func<bool>>)(() => policy.IsActive));
            __builder.CloseComponent();
        }

        protected RenderFragment RenderPrintSettings(bool edit, bool isDisabled)
        {
            return __builder =>
            {
                __builder.OpenComponent<CardHeader>(0);
                __builder.AddComponentParameter(1, "Title", DictionaryService.GetDictionaryValue("Print Settings", ScreenCode));
                __builder.CloseComponent();

                __builder.OpenComponent<CardContent>(2);
                // The card body is passed as a nested ChildContent fragment, so its sequence
                // numbers start again at 0.
                __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__content =>
                {
                    __content.OpenElement(0, "div");
                    __content.AddAttribute(1, "class", "d-flex flex-wrap gap-4 w-100");
                    __content.AddAttribute(2, "style", "margin-bottom: 1.5rem;");

                    // posProfile.Header is edited in the box whose placeholder comes from the
                    // "Seller name" entry, and Footer in the box using the "TRN" entry. Passing 3
                    // and 4 as region numbers keeps the two calls distinct in the diff.
                    BuildPrintSettingTextBox(__content, 3, edit, isDisabled, "Seller name",
                        posProfile.Header, value => posProfile.Header = value, () => posProfile.Header);

                    BuildPrintSettingTextBox(__content, 4, edit, isDisabled, "TRN",
                        posProfile.Footer, value => posProfile.Footer = value, () => posProfile.Footer);

                    __content.CloseElement();
                }));
                __builder.CloseComponent();
            };
        }

        private void BuildPrintSettingTextBox(RenderTreeBuilder __builder, int region, bool edit, bool isDisabled, string placeholderKey,
            string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            // The region gives each call its own sequence-number scope. This lets the fixed
            // numbers 0 to 12 below repeat for every text box without clashing when Blazor diffs
            // the tree.
            __builder.OpenRegion(region);
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "d-flex flex-column gap-4 flex-grow-1");
            __builder.OpenComponent<SfTextBox>(2);
            // Enabled follows edit and Readonly follows isDisabled. With edit true and isDisabled
            // true, the box is enabled but cannot be typed into.
            __builder.AddComponentParameter(3, "Enabled", edit);
            __builder.AddComponentParameter(4, "Readonly", isDisabled);
            __builder.AddComponentParameter(5, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, () => ChangeHasOccured()));
            __builder.AddComponentParameter(6, "CssClass", "e-outline");
            __builder.AddComponentParameter(7, "maxlength", "100");
            __builder.AddComponentParameter(8, "Placeholder", DictionaryService.GetDictionaryValue(placeholderKey, ScreenCode));
            __builder.AddComponentParameter(9, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder.AddComponentParameter(10, "Value", value);
            // setValue writes the entered text back into the chosen posProfile field.
            // ChangeHasOccured is triggered separately through OnChange.
            __builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            __builder.AddComponentParameter(12, "ValueExpression", valueExpression);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseRegion();
        }

        /// <summary>
        /// Emits a filterable multi-select. Its options come from AllPosCurrencies and its chosen
        /// items are bound two-way to SelectedPosCurrencies.
        /// </summary>
        protected RenderFragment RenderCurrencies(bool edit, bool isDisabled)
        {
            return __builder =>
            {
                __builder.OpenComponent<SfMultiSelect<List<CurrencyView>, CurrencyView>>(0);
                __builder.AddComponentParameter(1, "Enabled", edit);
                __builder.AddComponentParameter(2, "Readonly", isDisabled);
                __builder.AddComponentParameter(3, "AllowFiltering", true);
                __builder.AddComponentParameter(4, "ShowDropDownIcon", true);
                __builder.AddComponentParameter(5, "DataSource", AllPosCurrencies);
                __builder.AddComponentParameter(6, "Placeholder", DictionaryService.GetDictionaryValue("Please Select Currencies From The List.", ScreenCode));
                __builder.AddComponentParameter(7, "Value", SelectedPosCurrencies);
                // Each change replaces SelectedPosCurrencies with the list the component hands
                // back.
                __builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<List<CurrencyView>>(this, value => SelectedPosCurrencies = value));
                __builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<List<CurrencyView>>>)(() => SelectedPosCurrencies));
                __builder.AddAttribute(10, "ChildContent", (RenderFragment)(__content =>
                {
                    __content.OpenComponent<MultiSelectFieldSettings>(0);
                    // Options are shown by their CurrencyFullName property and matched by their Id
                    // property.
                    __content.AddComponentParameter(1, "Text", "CurrencyFullName");
                    __content.AddComponentParameter(2, "Value", "Id");
                    __content.CloseComponent();

                    __content.OpenComponent<MultiSelectEvents<List<CurrencyView>, CurrencyView>>(3);
                    // Removing or selecting an item also calls HandleRemoveCurrencyType or
                    // HandleAddCurrencyType, in addition to the ValueChanged binding above.
                    __content.AddComponentParameter(4, "OnValueRemove", EventCallback.Factory.Create<CurrencyRemoveEventArgs>(this, HandleRemoveCurrencyType));
                    __content.AddComponentParameter(5, "OnValueSelect", EventCallback.Factory.Create<CurrencySelectEventArgs>(this, HandleAddCurrencyType));
                    __content.CloseComponent();
                }));
                __builder.CloseComponent();
            };
        }
    }
}
