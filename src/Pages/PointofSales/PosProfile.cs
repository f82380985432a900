/*
 * Builds the POS profile policy page by hand with a RenderTreeBuilder. The page is one section
 * holding three policy grids, cards for shift policies and technical settings, an editable
 * payment-setup grid, a foreign-currencies card and print settings. BuildPolicySettings first sets
 * the EDIT flag and the decimal format string as fields, so the fragments and column builders it
 * renders can read them. The policies in posProfile.PosProfilePolicies are split among the grids
 * by the Configration, NoShow and InvoiceDesigner id sets. Two column builders each define a
 * read-only name column and an IsActive switch column whose switches are disabled when EDIT is
 * false.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Grids;
using System.Collections.Generic;
using System.Linq;
using GaldaTra.Common.Enums;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales;

public partial class PosProfile : PosProfileBase
{
    /// <summary>
    /// Numeric format pattern built from the currency's decimal places, for example 2 places gives
    /// "#0.00". It is rebuilt on every BuildPolicySettings call.
    /// </summary>
    private string decimalPlacesString;
    private int decimalPlaces;
    /// <summary>
    /// True only when the permission dictionary has an "EDIT" key. It drives the section's disabled
    /// styling and the read-only flags passed to the switch and print renderers.
    /// </summary>
    private bool EDIT;

    /// <summary>
    /// Renders the whole settings section. The perms values are never read; only the presence of
    /// the "EDIT" key matters, so any TValue works.
    /// </summary>
    private void BuildPolicySettings<TValue>(RenderTreeBuilder builder, IDictionary<string, TValue> perms)
    {
        // Set before any child content is built, because the column builders and the print
        // settings read EDIT when they run.
        EDIT = perms.ContainsKey("EDIT");
        decimalPlaces = CurrencyFormat.DecimalPlaces;
        // Zero or negative decimal places give "#0". For 3 places, the string is "#0." plus three
        // zeros: "#0.000".
        decimalPlacesString = decimalPlaces > 0 ? "#0." + new string('0', decimalPlaces) : "#0";

        builder.OpenElement(42, "section");
        // Without edit rights the extra "disabled-container" class is appended. With them an empty
        // string is appended, leaving a trailing space that browsers ignore.
        builder.AddAttribute(43, "class", "container-fuid d-flex flex-column gap-5 " + (EDIT ? "" : "disabled-container"));
        builder.AddAttribute(44, "style", "margin-bottom: 4rem;");

        // General policy grid: every policy whose id is in none of the three sets, ordered by
        // PolicyName.
        builder.OpenComponent<SfGrid<PosProfilePolicyView>>(45);
        builder.AddComponentParameter(46, "AllowTextWrap", true);
        // PolicyId is cast to int before the set lookups. An id in NoShow appears in no grid. An
        // id in both Configration and InvoiceDesigner would appear in the second and third grids.
        builder.AddComponentParameter(47, "DataSource", (IEnumerable<PosProfilePolicyView>)posProfile.PosProfilePolicies
            .Where(v => !Configration.Contains((int)v.PolicyId) && !NoShow.Contains((int)v.PolicyId) && !InvoiceDesigner.Contains((int)v.PolicyId))
            .OrderBy(v => v.PolicyName));
        // Grid direction follows the language helper's RTL flag, the same flag the column builders
        // use to pick the foreign policy name.
        builder.AddComponentParameter(48, "EnableRtl", _languageHelper.IsRTL);
        builder.AddAttribute(49, "ChildContent", (RenderFragment)BuildPolicyGridContent);
        builder.AddComponentReferenceCapture(101, value => PolicyGrid = (SfGrid<PosProfilePolicyView>)value);
        builder.CloseComponent();

        // Configuration grid: only policies whose id is in Configration, ordered by PolicyName.
        // Its columns come from BuildConfigurationGridContent.
        builder.OpenComponent<SfGrid<PosProfilePolicyView>>(103);
        builder.AddComponentParameter(104, "AllowTextWrap", true);
        builder.AddComponentParameter(105, "DataSource", (IEnumerable<PosProfilePolicyView>)posProfile.PosProfilePolicies
            .Where(v => Configration.Contains((int)v.PolicyId))
            .OrderBy(v => v.PolicyName));
        builder.AddComponentParameter(106, "EnableRtl", _languageHelper.IsRTL);
        builder.AddAttribute(107, "ChildContent", (RenderFragment)BuildConfigurationGridContent);
        builder.AddComponentReferenceCapture(135, value => PolicyGrid = (SfGrid<PosProfilePolicyView>)value);
        builder.CloseComponent();

        // Invoice-designer grid: only policies whose id is in InvoiceDesigner, also ordered by
        // PolicyName.
        builder.OpenComponent<SfGrid<PosProfilePolicyView>>(137);
        builder.AddComponentParameter(138, "AllowTextWrap", true);
        builder.AddComponentParameter(139, "DataSource", (IEnumerable<PosProfilePolicyView>)posProfile.PosProfilePolicies
            .Where(v => InvoiceDesigner.Contains((int)v.PolicyId))
            .OrderBy(v => v.PolicyName));
        builder.AddComponentParameter(140, "EnableRtl", _languageHelper.IsRTL);
        builder.AddAttribute(141, "ChildContent", (RenderFragment)BuildInvoiceDesignerGridContent);
        builder.AddComponentReferenceCapture(169, value => PolicyGrid = (SfGrid<PosProfilePolicyView>)value);
        builder.CloseComponent();

        // Sequence numbers are fixed literals so Blazor's diff can match each element across
        // renders. Reusing a number at a different position would confuse that matching.
        builder.OpenComponent<SfCard>(171);
        builder.AddComponentParameter(172, "ID", "BasicCard");
        builder.AddComponentParameter(173, "CssClass", "tech-settings");
        builder.AddAttribute(174, "ChildContent", (RenderFragment)BuildShiftPoliciesCard);
        builder.CloseComponent();

        builder.OpenComponent<SfCard>(322);
        builder.AddComponentParameter(323, "ID", "BasicCard");
        builder.AddComponentParameter(324, "CssClass", "tech-settings");
        builder.AddAttribute(325, "ChildContent", (RenderFragment)Pieces.BuildTechnicalSettingsCard);
        builder.CloseComponent();

        // Payment setup card: a localized header above an editable grid bound to PosPaymentList.
        builder.OpenComponent<SfCard>(478);
        builder.AddComponentParameter(479, "ID", "Card");
        builder.AddAttribute(480, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(481);
            card.AddAttribute(482, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(483, "div");
                header.AddAttribute(484, "class", "d-flex gap-3");
                header.AddAttribute(485, "style", "flex-grow: 1; justify-content: space-between !important; align-items: center !important;");
                header.OpenElement(486, "h4");
                header.AddAttribute(487, "class", "CardHeading");
                // The heading comes from langDictoinary through GetValueOrDefault, so a missing
                // key falls back to the type's default.
                header.AddContent(488, DictionaryExtension.GetValueOrDefault(langDictoinary, "Payment Setup"));
                header.CloseElement();
                header.CloseElement();
            }));
            card.CloseComponent();

            card.OpenComponent<CardContent>(490);
            card.AddAttribute(491, "ChildContent", (RenderFragment)(content =>
            {
                // The payment grid edits PosPaymentSetupView rows directly in place. Adding is
                // offered through the toolbar's single "Add" button.
                content.OpenComponent<SfGrid<PosPaymentSetupView>>(492);
                content.AddComponentParameter(493, "ID", "PaymentGrid");
                content.AddComponentParameter(494, "Toolbar", (object)new List<string> { "Add" });
                content.AddComponentParameter(495, "DataSource", (IEnumerable<PosPaymentSetupView>)PosPaymentList);
                content.AddComponentParameter(496, "Width", "auto");
                content.AddComponentParameter(497, "EnableStickyHeader", true);
                content.AddComponentParameter(498, "AllowResizing", true);
                content.AddComponentParameter(499, "EnableAdaptiveUI", true);
                // On mobile-sized screens the adaptive UI shows each row's fields stacked
                // vertically instead of as table columns.
                content.AddComponentParameter(500, "AdaptiveUIMode", AdaptiveMode.Mobile);
                content.AddComponentParameter(501, "RowRenderingMode", RowDirection.Vertical);
                content.AddAttribute(502, "ChildContent", (RenderFragment)(grid =>
                {
                    // Add, edit and delete are all allowed, and both saving and deleting ask for
                    // confirmation first.
                    grid.OpenComponent<GridEditSettings>(503);
                    grid.AddComponentParameter(504, "AllowAdding", true);
                    grid.AddComponentParameter(505, "AllowEditing", true);
                    grid.AddComponentParameter(506, "AllowDeleting", true);
                    grid.AddComponentParameter(507, "ShowConfirmDialog", true);
                    grid.AddComponentParameter(508, "ShowDeleteConfirmDialog", true);
                    grid.CloseComponent();

                    grid.OpenComponent<GridEvents<PosPaymentSetupView>>(510);
                    // Command button clicks go to HandleCommands, and finished grid actions such
                    // as save or delete go to OnActionCompleteHandler.
                    grid.AddComponentParameter(511, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<PosPaymentSetupView>>(this, HandleCommands));
                    grid.AddComponentParameter(512, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<PosPaymentSetupView>>(this, OnActionCompleteHandler));
                    grid.CloseComponent();

                    grid.OpenComponent<GridColumns>(514);
                    grid.AddAttribute(515, "ChildContent", (RenderFragment)(columns =>
                    {
                        // The hidden TempKey column is the grid's primary key. The Syncfusion grid
                        // uses it to tell rows apart when editing or deleting, so every row needs
                        // a distinct TempKey.
                        columns.OpenComponent<GridColumn>(516);
                        columns.AddComponentParameter(517, "Visible", false);
                        columns.AddComponentParameter(518, "Field", "TempKey");
                        columns.AddComponentParameter(519, "IsPrimaryKey", true);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(521);
                        columns.AddComponentParameter(522, "Width", "40%");
                        columns.AddComponentParameter(523, "HeaderText", DictionaryExtension.GetValueOrDefault(langDictoinary, "Payment types"));
                        columns.AddComponentParameter(524, "ValidationRules", new ValidationRules { Required = true });
                        // This column picks its field from DictionaryService.IsEnglish, unlike the
                        // policy columns, which use the RTL flag. Editing goes through
                        // PaymentTypeTemplate, and the value is required on save.
                        columns.AddComponentParameter(525, "Field", DictionaryService.IsEnglish ? "PosPaymnetTypeName" : "ForeignName");
                        columns.AddAttribute(526, "EditTemplate", (RenderFragment<object>)(context => PaymentTypeTemplate(context)));
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(552);
                        columns.AddComponentParameter(553, "Width", "20%");
                        columns.AddAttribute(554, "ChildContent", (RenderFragment)(commandColumns =>
                        {
                            commandColumns.OpenComponent<GridCommandColumns>(555);
                            commandColumns.AddAttribute(556, "ChildContent", (RenderFragment)(commands =>
                            {
                                // Four command buttons, Edit, Delete, Save and Cancel, each with a
                                // localized label and a flat icon style.
                                commands.OpenComponent<GridCommandColumn>(557);
                                commands.AddComponentParameter(558, "Type", CommandButtonType.Edit);
                                commands.AddComponentParameter(559, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-edit", CssClass = "e-flat", Content = DictionaryExtension.GetValueOrDefault(langDictoinary, "Edit") });
                                commands.CloseComponent();

                                commands.OpenComponent<GridCommandColumn>(561);
                                commands.AddComponentParameter(562, "Type", CommandButtonType.Delete);
                                commands.AddComponentParameter(563, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-delete", CssClass = "e-flat", Content = DictionaryExtension.GetValueOrDefault(langDictoinary, "Delete") });
                                commands.CloseComponent();

                                commands.OpenComponent<GridCommandColumn>(565);
                                commands.AddComponentParameter(566, "Type", CommandButtonType.Save);
                                commands.AddComponentParameter(567, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-save", CssClass = "e-flat", Content = DictionaryExtension.GetValueOrDefault(langDictoinary, "Save") });
                                commands.CloseComponent();

                                commands.OpenComponent<GridCommandColumn>(569);
                                commands.AddComponentParameter(570, "Type", CommandButtonType.Cancel);
                                commands.AddComponentParameter(571, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-cancel-icon", CssClass = "e-flat", Content = DictionaryExtension.GetValueOrDefault(langDictoinary, "Cancel") });
                                commands.CloseComponent();
                            }));
                            commandColumns.CloseComponent();
                        }));
                        columns.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                // Keeps a reference to the payment grid in Grid, for code that calls the grid
                // after rendering.
                content.AddComponentReferenceCapture(572, value => Grid = (SfGrid<PosPaymentSetupView>)value);
                content.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();

        // Each of the last two cards sits in its own div, so it is laid out as a separate child of
        // the flex column.
        builder.OpenElement(574, "div");
        builder.OpenComponent<SfCard>(575);
        builder.AddComponentParameter(576, "ID", "BasicCard");
        builder.AddAttribute(577, "ChildContent", (RenderFragment)Pieces.BuildForeignCurrenciesCard);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(602, "div");
        builder.OpenComponent<SfCard>(603);
        builder.AddComponentParameter(604, "ID", "Card");
        // Print settings get EDIT and its negation, so the renderer receives both the edit flag
        // and the disabled flag.
        builder.AddAttribute(605, "ChildContent", RenderPrintSettings(EDIT, !EDIT));
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the outer section opened at the start, which wraps every grid and card above.
        builder.CloseElement();
    }

    /// <summary>
    /// Columns for the general policy grid: a localized name column with a custom template and an
    /// IsActive switch column. Neither column can be edited through the grid itself.
    /// </summary>
    private void BuildPolicyColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(57);
        builder.AddComponentParameter(58, "HeaderText", DictionaryService.GetDictionaryValue("Polices", ScreenCode));
        // In RTL layouts the column binds ForeignPolicyName; otherwise it binds PolicyName.
        builder.AddComponentParameter(59, "Field", _languageHelper.IsRTL ? "ForeignPolicyName" : "PolicyName");
        builder.AddComponentParameter(60, "AllowEditing", false);
        builder.AddAttribute(61, "Template", (RenderFragment<object>)PolicyNameTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(69);
        // The switch column is right-aligned in RTL and centred otherwise, and it has an empty
        // header.
        builder.AddComponentParameter(70, "TextAlign", _languageHelper.IsRTL ? TextAlign.Right : TextAlign.Center);
        builder.AddComponentParameter(71, "HeaderText", string.Empty);
        builder.AddComponentParameter(72, "Field", "IsActive");
        builder.AddComponentParameter(73, "AllowEditing", false);
        // The switches come from RenderPoliciesSwatches, and !EDIT passes the disabled state.
        // Users without edit rights see them but cannot toggle them.
        builder.AddAttribute(74, "Template", (RenderFragment<object>)RenderPoliciesSwatches(!EDIT));
        builder.CloseComponent();
    }

    /// <summary>
    /// Columns for the configuration grid. They mirror BuildPolicyColumns, but the name column has
    /// no custom template and its header is the technical-configuration caption.
    /// </summary>
    private void BuildConfigurationColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(115);
        builder.AddComponentParameter(116, "HeaderText", DictionaryService.GetDictionaryValue("Technical Configuration Settings for the Point of Sale Layout", ScreenCode));
        builder.AddComponentParameter(117, "Field", _languageHelper.IsRTL ? "ForeignPolicyName" : "PolicyName");
        builder.AddComponentParameter(118, "AllowEditing", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(120);
        builder.AddComponentParameter(121, "TextAlign", _languageHelper.IsRTL ? TextAlign.Right : TextAlign.Center);
        builder.AddComponentParameter(122, "HeaderText", string.Empty);
        builder.AddComponentParameter(123, "Field", "IsActive");
        builder.AddComponentParameter(124, "AllowEditing", false);
        // Here the switches come from RenderPoliciesSwatchesForEdit rather than
        // RenderPoliciesSwatches. They are still disabled when EDIT is false.
        builder.AddAttribute(125, "Template", (RenderFragment<object>)RenderPoliciesSwatchesForEdit(!EDIT));
        builder.CloseComponent();
    }
}
