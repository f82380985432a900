/*
 * Shows a Syncfusion dropdown of taxes fetched from the api/Taxes/SearchTaxes web API, optionally
 * filtered by TaxType, with TaxName as the text and the byte Id as the value. Selections flow
 * through TaxSelected, which normalises an empty or zero choice before raising TaxIdChanged to the
 * parent. Placeholder text comes from MDictionary, which OnInitialized fills before the first
 * render, and is translated only in right-to-left mode.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.SearchBoxes;

public class SearchTaxes: ComponentBase
{
    [Parameter]
    public byte? TaxId { get; set; }
    [Parameter]
    public EventCallback<byte?> TaxIdChanged { get; set; }   
    
    [Parameter]
    public bool AllowNull { get; set; } = true;

    [Parameter]
    public bool Enabled { get; set; } = true;

    [Parameter]
    public byte? TaxType { get; set; } = null;

    [Inject] public LanguageHelper languageHelper { get; set; }

    public bool DialogOpened { get; set; } = false;
    public Dictionary<string, string> MDictionary { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDropDownList<byte?, TaxesView>>(0);
        builder.AddComponentParameter(1, "Enabled", Enabled);
        builder.AddComponentParameter(2, "Placeholder", GetPlaceHolder());
        builder.AddComponentParameter(3, "ShowClearButton", AllowNull);
        builder.AddComponentParameter(4, "PopupWidth", "auto");
        builder.AddComponentParameter(5, "Value", TaxId);
        // Keeps the local TaxId in step with the control; the parent learns of changes only
        // through TaxSelected.
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<byte?>(this, (byte? value) => { TaxId = value; }));
        builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<byte?>>)(() => TaxId));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SfDataManager>(9);
            // A null TaxType interpolates as an empty string, giving a URL that ends in
            // "TaxType=".
            content.AddComponentParameter(10, "Url", $"api/Taxes/SearchTaxes?TaxType={TaxType}");
            content.AddComponentParameter(11, "Adaptor", Adaptors.WebApiAdaptor);
            content.CloseComponent();
            content.AddMarkupContent(12, "\n    ");
            content.OpenComponent<DropDownListFieldSettings>(13);
            content.AddComponentParameter(14, "Text", "TaxName");
            content.AddComponentParameter(15, "Value", "Id");
            content.CloseComponent();
            content.AddMarkupContent(16, "\n    ");
            content.OpenComponent<DropDownListEvents<byte?, TaxesView>>(17);
            content.AddComponentParameter(18, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<byte?, TaxesView>>(this, TaxSelected));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\n\n");
        // Page-wide style that strips the background and border from a disabled dropdown and hides
        // its dropdown icon, so a disabled field reads as plain text.
        builder.AddMarkupContent(20, "<style>\n    \n\n    span.e-ddl.e-lib.e-input-group.e-control-container.e-control-wrapper.e-disabled.e-valid-input {\n        background: none;\n        border: none;\n    }\n\n    .e-control.e-dropdownlist.e-lib.e-input.e-disabled ~ span.e-input-group-icon.e-ddl-icon.e-icons.e-ddl-disable-icon {\n        display: none;\n    }\n\n</style>");
    }

    public string TranslateTxt(string Txt)
    {
        if (!languageHelper.IsRTL)
        {
            return Txt;
        }
        // In right-to-left mode, a text missing from MDictionary yields null.
        return MDictionary.GetValueOrDefault(Txt);
    }

    public string GetPlaceHolder()
    {
        // A disabled box shows N/A instead of the selection prompt.
        if (!Enabled)
        {
            return TranslateTxt("N/A");
        }
        return TranslateTxt("Select Tax");
    }
    
    protected override void OnInitialized()
    {
        try
        {
            MDictionary = new Dictionary<string, string>
            {
                {"Select Tax", "اختر الضريبة" },
                {"N/A", "لا يوجد" }
            };
        }
        catch (Exception e)
        {
            throw;
        }
    }
    public async void TaxSelected(ChangeEventArgs<byte?, TaxesView> args)
    {
        try
        {
            // Zero and null both count as no tax. With AllowNull the parent receives null;
            // otherwise args.Value is reset to the TaxId property, so the parent is sent that
            // value instead of an empty one.
            if (args.Value == 0 || args.Value == null)
            {
                if (AllowNull)
                {
                    args.Value = null;
                }
                else
                {
                    args.Value = TaxId;
                }
            }
            await TaxIdChanged.InvokeAsync(args.Value);
        }
        catch (Exception e)
        {
            throw;
        }
    }
}
