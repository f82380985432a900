using System.Linq.Expressions;
using Blazored.Toast.Services;
using EldeLin.Blazor.Shared.Services.InventoryServices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Shared;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.BarcodePrinting;

namespace GaldaTra.Common.Pages.Administration.Settings
{
    [Authorize]
    [Layout(typeof(Layouts.MainLayout))]
    [Route("/BO/BarcodeSetup")]
    public class BarcodeSetup : ComponentBase
    {
        [CascadingParameter]
        public Error Error { get; set; } = new();
        [Inject]
        public DictionaryService DictionaryService { get; set; }
        [Inject]
        public Helper.LanguageHelper _languageHelper { get; set; }
        [Inject]
        public IToastService toastService { get; set; }
        [Inject]
        public BarcodeSetupService BarcodeSetupService { get; set; }
        [Inject]
        public BarcodeStickerSettings StickerSettingsService { get; set; }
        [Inject]
        public LocationPrinterViewModel PrinterService { get; set; }
        [Inject]
        public IOptions<SoldaRa.Shared.ViewModels.ApplicationSettings> AppSettings { get; set; }
        public int ScreenCode { get; set; } = 206;
        public string Translate(string key)
        {
            return DictionaryService.GetDictionaryValue(key, ScreenCode);
        }
        public SfGrid<BarcodeSetupViewModel> BarcodeSetupGrid { get; set; } = new();
        public List<BarcodeSetupViewModel> BarcodeSetups { get; set; }
        public BarcodeStickerSettings stickerSetting { get; set; } = new();

        public int FieldsCount { get; set; }
        public bool RenderPage { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                await DictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
                BarcodeSetups = (await BarcodeSetupService.ReturnBarcodeSetups()).ToList();
                stickerSetting = await StickerSettingsService.GetCompanyStickerSettings();
                ShowText = stickerSetting.ShowBarcodeText == "Y" ? true : false;
                ShowTextAbove = stickerSetting.ShowBarcodeTextAbove == "Y" ? true : false;
                StickerFieldsOrder = (await StickerSettingsService.GetStickerFieldsOrder(stickerSetting.Id)).ToList();
                StickerFields = (await StickerSettingsService.GetStickerFields()).Where(f => !StickerFieldsOrder.Any(o => o.BarcodeStickerFieldId == f.Id)).ToList();
                FieldsCount = StickerFieldsOrder.Count;
                Printers = (await PrinterService.GetAll()).ToList();
                RenderPage = true;
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }

        public async void SaveStickerSettings()
        {
            try
            {
                await StickerSettingsService.UpdateBarcodeStickerSetting(stickerSetting);
                toastService.ShowSuccess(Translate("Saved successfully"));
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }

        public bool Preview { get; set; }
        public string zpl { get; set; } = string.Empty;


        public void ClosePreview()
        {
            Preview = false;
        }

        public async Task PreviewBarcode()
        {
            var field = new BarcodeFields()
            {
                BusinessName = "Business Name",
                ProductName = "Product Name",
                ProductPrice = "0.000",
                SKU = "SKU-123",
                SupplierCode = "Product Reference",
                Date = DateTime.Now.ToShortDateString(),
                Barcode = "1234567890123"
            };

            var zplCode = await StickerSettingsService.GetFullZpl(field, stickerSetting);
#if WINDOWS != true
            zpl = @$"{AppSettings.Value.LabelServiceAddress}v1/printers/{stickerSetting.PrinterDensity}dpmm/labels" +
            @$"/{(stickerSetting.WidthOfSticker != null ? (stickerSetting.WidthOfSticker / 2.54M) : null)}" +
            @$"x{(stickerSetting.HeightOfSticker != null ? (stickerSetting.HeightOfSticker / 2.54M) : null)}/0/";
#endif
            zpl += zplCode;
            Preview = true;
        }

        public bool ShowText { get; set; }
        public bool ShowTextAbove { get; set; }

        public void onShowTextChange(Microsoft.AspNetCore.Components.ChangeEventArgs args)
        {
            stickerSetting.ShowBarcodeText = ShowText ? "Y" : "N";
        }

        public void onShowTextAboveChange(Microsoft.AspNetCore.Components.ChangeEventArgs args)
        {
            stickerSetting.ShowBarcodeTextAbove = ShowTextAbove ? "Y" : "N";
        }

        public List<BarcodeStickerFieldView> StickerFields { get; set; } = new();
        public List<BarcodeStickerFieldsOrderView> StickerFieldsOrder { get; set; } = new();

        public bool NewFieldOrder { get; set; } = false;
        public byte NewFieldId { get; set; } = 0;
        public void AddNewField()
        {
            if (StickerFields.Count == 0)
            {
                toastService.ShowWarning(Translate("No More Fields To Add"));
                return;
            }
            NewFieldOrder = true;
        }

        public async void AddNewFieldOrder()
        {
            try
            {
                if (NewFieldId != 0)
                {
                    var newField = new BarcodeStickerFieldsOrderView()
                    {
                        BacodeStickerSettingId = stickerSetting.Id,
                        BarcodeStickerFieldId = NewFieldId,
                        Ordinal = (short)(++FieldsCount)
                    };
                    await StickerSettingsService.NewStickerFieldsOrder(newField);
                    StickerFieldsOrder = (await StickerSettingsService.GetStickerFieldsOrder(stickerSetting.Id)).ToList();
                    StickerFields.Remove(StickerFields.First(f => f.Id == NewFieldId));
                    NewFieldOrder = false;
                    StateHasChanged();
                }
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }

        }
        public async void RemoveField(short fieldOrder)
        {
            try
            {
                await StickerSettingsService.RemoveStickerFieldsOrder(fieldOrder);
                StickerFieldsOrder = (await StickerSettingsService.GetStickerFieldsOrder(stickerSetting.Id)).ToList();
                FieldsCount = StickerFieldsOrder.Count;
                StickerFields = (await StickerSettingsService.GetStickerFields()).Where(f => StickerFieldsOrder.FirstOrDefault(o => o.BarcodeStickerFieldId == f.Id) == null).ToList();
                StateHasChanged();
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }

        public async void HandleArrowClick(short field1, short field2)
        {
            try
            {
                var fieldArgs = new FieldOrderSwitchView()
                {
                    Field1Ordinal = field1,
                    Field2Ordinal = field2,
                    BacodeStickerSettingId = stickerSetting.Id
                };

                await StickerSettingsService.SwitchStickerFieldsOrder(fieldArgs);
                StickerFieldsOrder = (await StickerSettingsService.GetStickerFieldsOrder(stickerSetting.Id)).ToList();
                StateHasChanged();
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }

        public List<PrinterDensity> PrinterDensities = new()
    {
        new PrinterDensity{ Density = 6 ,DensityName = "6 dpmm (152 dpi)" },
        new PrinterDensity{ Density = 8 ,DensityName = "8 dpmm (203 dpi)" },
        new PrinterDensity{ Density = 12 ,DensityName = "12 dpmm (300 dpi)" },
        new PrinterDensity{ Density = 24 ,DensityName = "24 dpmm (600 dpi)" }
    };


        public List<ZPLBarcodeType> BarcodeTypes = new()
    {
        new ZPLBarcodeType{ TypeCode = "C" ,TypeName = "Code-128" },
        new ZPLBarcodeType{ TypeCode = "3" ,TypeName = "Code-39" },
        new ZPLBarcodeType{ TypeCode = "E" ,TypeName = "EAN-13" }
    };

        public List<Orientation> Orientations = new()
    {
        new Orientation{ Rotation = "N" ,Degree = "0" },
        new Orientation{ Rotation = "R" ,Degree = "90" },
        new Orientation{ Rotation = "I" ,Degree = "180" },
        new Orientation{ Rotation = "B" ,Degree = "270" }
    };


        public List<LocationPrinterViewModel> Printers = new();

        public List<ConnectionTypes> connectionTypes = new()
    {
        new ConnectionTypes{ Connection = "NETWORK" },
        new ConnectionTypes{ Connection = "USB" }
    };

        public class ConnectionTypes
        {
            public string Connection { get; set; } = string.Empty;
        }

        public SfGrid<LocationPrinterViewModel> PrintersGrid { get; set; }
        public async void AddNewPrinter()
        {
            await PrintersGrid.AddRecordAsync();
        }
        public async void PrintersEventHandler(ActionEventArgs<LocationPrinterViewModel> args)
        {
            try
            {
            if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save))
            {
                args.Cancel = true;
                if (args.Data.PrinterName.Trim().Length == 0)
                {
                    toastService.ShowWarning(Translate("\"Printer Name is Required\""));
                    return;
                }
                if (args.Data.ConnectionType == "NETWORK" && (args.Data.PrinterIpAdress ?? string.Empty).Trim().Length == 0)
                {
                    toastService.ShowWarning(Translate("Network Printers Must Have an Ip Address"));
                    return;
                }
                if (args.Data.Id == 0)
                {
                    args.Cancel = false;
                    if (Printers.Count == 0)
                    {
                        args.Data.IsDefault = true;
                    }
                    args.Data.LocationId = 0;
                    var newPrinter = await PrinterService.Add(args.Data);
                    args.Data.Id = newPrinter.Id;
                    args.Data.CompanyId = newPrinter.CompanyId;
                    await PrintersGrid.Refresh();
                }
                else
                {
                    args.Cancel = false;
                    await PrinterService.Update(args.Data);
                    await PrintersGrid.UpdateRowAsync(args.RowIndex, args.Data);
                }
            }
            if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Delete))
            {
                await PrinterService.Delete(args.Data.Id);
            }
            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddAttribute(1, "ScreenCode", "EGTCM");
            builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => permBuilder =>
            {
                if (RenderPage)
                {
                    RenderSetupPage(permBuilder, perms);
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, PageStyles);
        }

        private void RenderSetupPage(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenComponent<PageTemplate>(0);
            builder.AddAttribute(1, "TopCenter", (RenderFragment)(top =>
            {
                top.OpenElement(0, "h3");
                top.AddContent(1, Translate("Barcode Setups"));
                top.CloseElement();
            }));
            builder.AddAttribute(2, "TopRight", (RenderFragment)(top =>
            {
                top.OpenElement(0, "div");
                top.AddAttribute(1, "class", "d-flex flex-wrap gap-3");
                top.OpenComponent<MdButton>(2);
                top.AddAttribute(3, "IsWhite", true);
                top.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, PreviewBarcode));
                top.AddAttribute(5, "IconClass", "fa-solid fa-eye");
                top.AddAttribute(6, "ChildContent", (RenderFragment)(b => b.AddContent(0, Translate("Preview"))));
                top.CloseComponent();
                if (perms.ContainsKey("StickerEdit"))
                {
                    top.OpenComponent<MdButton>(7);
                    top.AddAttribute(8, "OnClick", EventCallback.Factory.Create(this, SaveStickerSettings));
                    top.AddAttribute(9, "IconClass", "fa-solid fa-save");
                    top.AddAttribute(10, "ChildContent", (RenderFragment)(b => b.AddContent(0, Translate("Save Changes"))));
                    top.CloseComponent();
                }
                top.CloseElement();
            }));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfCard>(0);
                content.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<CardContent>(0);
                    card.AddAttribute(1, "ChildContent", (RenderFragment)(body => RenderSettings(body, perms)));
                    card.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SfDialog>(4);
            builder.AddAttribute(5, "ShowCloseIcon", true);
            builder.AddAttribute(6, "IsModal", true);
            builder.AddAttribute(7, "Visible", Preview);
            builder.AddAttribute(8, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => Preview = value));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(0);
                dialog.AddAttribute(1, "Header", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "b");
                    header.AddContent(1, Translate("Barcode Print Preview"));
                    header.CloseElement();
                }));
                dialog.AddAttribute(2, "Content", (RenderFragment)(body =>
                {
                    body.OpenElement(0, "div");
                    body.OpenElement(1, "img");
                    body.AddAttribute(2, "src", zpl);
                    body.CloseElement();
                    body.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderSettings(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row");
            builder.AddAttribute(3, "style", "border-bottom: 1px solid rgba(0,0,0,.125); margin-bottom : 2px;");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-sm-4");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row rowpad");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-sm-12");
            builder.OpenComponent<SfDropDownList<byte?, PrinterDensity>>(10);
            builder.AddAttribute(11, "DataSource", PrinterDensities);
            builder.AddAttribute(12, "Placeholder", Translate("Printer Density"));
            builder.AddAttribute(13, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            builder.AddAttribute(14, "Value", stickerSetting.PrinterDensity);
            builder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<byte?>(this, value => stickerSetting.PrinterDensity = value));
            builder.AddAttribute(16, "ValueExpression", (Expression<Func<byte?>>)(() => stickerSetting.PrinterDensity));
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(settings => AddFieldSettings(settings, 0, "Density", "DensityName")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            AddMeasureRow(builder, 18, "row rowpad", Translate("Sticker (cm)"),
                Translate("Sticker height"), stickerSetting.HeightOfSticker, v => stickerSetting.HeightOfSticker = v, () => stickerSetting.HeightOfSticker,
                Translate("Sticker Width"), stickerSetting.WidthOfSticker, v => stickerSetting.WidthOfSticker = v, () => stickerSetting.WidthOfSticker);
            AddMeasureRow(builder, 19, "row rowpad", Translate("Margins"),
                Translate("Top Margin"), stickerSetting.TopMargin, v => stickerSetting.TopMargin = v, () => stickerSetting.TopMargin,
                Translate("Left Margin"), stickerSetting.LeftMargin, v => stickerSetting.LeftMargin = v, () => stickerSetting.LeftMargin);

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "row rowpad");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "col-sm-12");
            AddNumericBox(builder, 24, Translate("Distance Between Two Rows"), stickerSetting.RowsDistance, v => stickerSetting.RowsDistance = v, () => stickerSetting.RowsDistance);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            RenderFieldsOrder(builder, 25, perms);
            RenderPrinters(builder, 26);
            builder.CloseElement();

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "row");
            builder.AddAttribute(29, "style", "border-bottom: 1px solid rgba(0,0,0,.125);");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "col-sm-12 p-1");
            builder.OpenElement(32, "h5");
            builder.OpenElement(33, "b");
            builder.AddContent(34, "** ");
            builder.AddContent(35, Translate("Please note that the following measures follow zebra printers unit of measurement"));
            builder.AddContent(36, " : Dots per Millimeter (dpmm)");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "row");

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "col-sm-4");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "row rowpad");
            builder.OpenElement(43, "h4");
            builder.AddContent(44, Translate("Barcode"));
            builder.CloseElement();
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "col-sm-12");
            builder.OpenComponent<SfDropDownList<string, ZPLBarcodeType>>(47);
            builder.AddAttribute(48, "DataSource", BarcodeTypes);
            builder.AddAttribute(49, "Placeholder", Translate("Barcode Type"));
            builder.AddAttribute(50, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            builder.AddAttribute(51, "Value", stickerSetting.BarcodeType);
            builder.AddAttribute(52, "ValueChanged", EventCallback.Factory.Create<string>(this, value => stickerSetting.BarcodeType = value));
            builder.AddAttribute(53, "ValueExpression", (Expression<Func<string>>)(() => stickerSetting.BarcodeType));
            builder.AddAttribute(54, "ChildContent", (RenderFragment)(settings => AddFieldSettings(settings, 0, "TypeCode", "TypeName")));
            builder.CloseComponent();
            AddNumericBox(builder, 55, Translate("Barcode Height"), stickerSetting.BarcodeHeight, v => stickerSetting.BarcodeHeight = v, () => stickerSetting.BarcodeHeight);
            AddNumericBox(builder, 56, Translate("Barcode Width"), stickerSetting.BarcodeWidth, v => stickerSetting.BarcodeWidth = v, () => stickerSetting.BarcodeWidth);
            builder.OpenComponent<SfCheckBox<bool>>(57);
            builder.AddAttribute(58, "Label", Translate("Show Text"));
            builder.AddAttribute(59, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, onShowTextChange));
            builder.AddAttribute(60, "Checked", ShowText);
            builder.AddAttribute(61, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => ShowText = value));
            builder.AddAttribute(62, "CheckedExpression", (Expression<Func<bool>>)(() => ShowText));
            builder.CloseComponent();
            builder.AddMarkupContent(63, "<br>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "col-sm-4");
            AddMeasureRow(builder, 66, "row rowpad", Translate("Business Name"),
                Translate("Font Height"), stickerSetting.BusinessNameHeight, v => stickerSetting.BusinessNameHeight = v, () => stickerSetting.BusinessNameHeight,
                Translate("Font Width"), stickerSetting.BusinessNameWidth, v => stickerSetting.BusinessNameWidth = v, () => stickerSetting.BusinessNameWidth);
            AddMeasureRow(builder, 67, "row  rowpad", Translate("Product Name"),
                Translate("Font Height"), stickerSetting.ProductNameHeight, v => stickerSetting.ProductNameHeight = v, () => stickerSetting.ProductNameHeight,
                Translate("Font Width"), stickerSetting.ProductNameWidth, v => stickerSetting.ProductNameWidth = v, () => stickerSetting.ProductNameWidth);
            AddMeasureRow(builder, 68, "row  rowpad", Translate("SKU"),
                Translate("Font Height"), stickerSetting.SkuHeight, v => stickerSetting.SkuHeight = v, () => stickerSetting.SkuHeight,
                Translate("Font Width"), stickerSetting.SkuWidth, v => stickerSetting.SkuWidth = v, () => stickerSetting.SkuWidth);
            builder.CloseElement();

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "col-sm-4");
            AddMeasureRow(builder, 71, "row rowpad", Translate("Supplier Code"),
                Translate("Font Height"), stickerSetting.SupplierCodeHeight, v => stickerSetting.SupplierCodeHeight = v, () => stickerSetting.SupplierCodeHeight,
                Translate("Font Width"), stickerSetting.SupplierCodeWidth, v => stickerSetting.SupplierCodeWidth = v, () => stickerSetting.SupplierCodeWidth);
            AddMeasureRow(builder, 72, "row rowpad", Translate("Product Price"),
                Translate("Font Height"), stickerSetting.ProductPriceHeight, v => stickerSetting.ProductPriceHeight = v, () => stickerSetting.ProductPriceHeight,
                Translate("Font Width"), stickerSetting.ProductPriceWidth, v => stickerSetting.ProductPriceWidth = v, () => stickerSetting.ProductPriceWidth);
            AddMeasureRow(builder, 73, "row rowpad", Translate("Date"),
                Translate("Font Height"), stickerSetting.DateHeight, v => stickerSetting.DateHeight = v, () => stickerSetting.DateHeight,
                Translate("Font Width"), stickerSetting.DateWidth, v => stickerSetting.DateWidth = v, () => stickerSetting.DateWidth);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderFieldsOrder(RenderTreeBuilder builder, int sequence, Dictionary<string, string> perms)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-sm-4 card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header row");
            builder.AddAttribute(4, "style", "background-color: rgba(0,0,0,0);");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-sm-6 FlexStart");
            builder.OpenElement(7, "h4");
            builder.OpenElement(8, "b");
            builder.AddContent(9, Translate("Ordering Of Barcode Sticker Fields"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-sm-6 FlexEnd");
            if (perms.ContainsKey("FieldAdd"))
            {
                builder.OpenComponent<MdButton>(12);
                builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create(this, AddNewField));
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(b =>
                {
                    b.AddMarkupContent(0, "<i class=\"fa-sharp fa-solid fa-plus\"></i>\n");
                    b.AddContent(1, Translate("Add Sticker Field"));
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "card-body");
            foreach (var field in StickerFieldsOrder)
            {
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "parent");
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "account-name");
                builder.AddMarkupContent(21, "<div class=\"icon\"><i class=\"fa-solid fa-grip-vertical\"></i></div>");
                if (_languageHelper.LangCode == "ar")
                {
                    builder.AddContent(22, field.ForeignFieldName);
                }
                else
                {
                    builder.AddContent(23, field.Fieldname);
                }
                builder.CloseElement();
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "functions");
                if (perms.ContainsKey("ReorderFields"))
                {
                    if (field.Ordinal != 1)
                    {
                        builder.OpenElement(26, "span");
                        builder.AddAttribute(27, "class", "arrow");
                        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleArrowClick(field.Ordinal, (short)(field.Ordinal - 1))));
                        builder.AddMarkupContent(29, "<i class=\"fa-solid fa-up-long\"></i>");
                        builder.CloseElement();
                    }
                    if (field.Ordinal != FieldsCount)
                    {
                        builder.OpenElement(30, "span");
                        builder.AddAttribute(31, "class", "arrow");
                        builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleArrowClick(field.Ordinal, (short)(field.Ordinal + 1))));
                        builder.AddMarkupContent(33, "<i class=\"fa-solid fa-down-long\"></i>");
                        builder.CloseElement();
                    }
                }
                if (perms.ContainsKey("FieldDelete"))
                {
                    builder.OpenElement(34, "div");
                    builder.AddAttribute(35, "class", "delete-icon");
                    builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveField(field.Id)));
                    builder.OpenComponent<DeleteIcon>(37);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            if (NewFieldOrder)
            {
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "parent");
                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "account-name");
                builder.OpenComponent<SfDropDownList<byte, BarcodeStickerFieldView>>(42);
                builder.AddAttribute(43, "DataSource", StickerFields);
                builder.AddAttribute(44, "Placeholder", Translate("Barcode Sticker Field"));
                builder.AddAttribute(45, "Value", NewFieldId);
                builder.AddAttribute(46, "ValueChanged", EventCallback.Factory.Create<byte>(this, value => NewFieldId = value));
                builder.AddAttribute(47, "ValueExpression", (Expression<Func<byte>>)(() => NewFieldId));
                builder.AddAttribute(48, "ChildContent", (RenderFragment)(settings =>
                    AddFieldSettings(settings, 0, "Id", _languageHelper.LangCode == "ar" ? "ForeignFieldName" : "Fieldname")));
                builder.CloseComponent();
                builder.CloseElement();
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "class", "functions");
                if (NewFieldId != 0)
                {
                    builder.OpenElement(51, "span");
                    builder.AddAttribute(52, "class", "arrow");
                    builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewFieldOrder));
                    builder.AddMarkupContent(54, "<i class=\"fa-sharp fa-solid fa-plus\"></i>");
                    builder.CloseElement();
                }
                builder.OpenElement(55, "div");
                builder.AddAttribute(56, "class", "delete-icon");
                builder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NewFieldOrder = false));
                builder.OpenComponent<DeleteIcon>(58);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderPrinters(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-sm-4 card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header row");
            builder.AddAttribute(4, "style", "background-color: rgba(0,0,0,0);");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-sm-6 FlexStart");
            builder.OpenElement(7, "h4");
            builder.OpenElement(8, "b");
            builder.AddContent(9, Translate("Barcode Printers"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-sm-6 FlexEnd");
            builder.OpenComponent<MdButton>(12);
            builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create(this, AddNewPrinter));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(b =>
            {
                b.AddMarkupContent(0, "<i class=\"fa-sharp fa-solid fa-plus\"></i>\n");
                b.AddContent(1, Translate("Add Printer"));
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "card-body");
            builder.OpenComponent<SfGrid<LocationPrinterViewModel>>(17);
            builder.AddAttribute(18, "DataSource", Printers);
            builder.AddAttribute(19, "AllowSorting", true);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(grid => RenderPrinterGridContent(grid)));
            builder.AddComponentReferenceCapture(21, component => PrintersGrid = (SfGrid<LocationPrinterViewModel>)component);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderPrinterGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridEditSettings>(0);
            builder.AddAttribute(1, "AllowAdding", true);
            builder.AddAttribute(2, "AllowEditing", true);
            builder.AddAttribute(3, "AllowDeleting", true);
            builder.AddAttribute(4, "AllowEditOnDblClick", false);
            builder.AddAttribute(5, "Mode", Syncfusion.Blazor.Grids.EditMode.Dialog);
            builder.AddAttribute(6, "ShowDeleteConfirmDialog", true);
            builder.AddAttribute(7, "HeaderTemplate", (RenderFragment<object>)(header => headerBuilder =>
            {
                var edited = header as LocationPrinterViewModel ?? new LocationPrinterViewModel();
                headerBuilder.OpenElement(0, "span");
                headerBuilder.AddContent(1, "Edit ");
                headerBuilder.AddContent(2, edited.PrinterName);
                headerBuilder.CloseElement();
            }));
            builder.AddAttribute(8, "Template", (RenderFragment<object>)(context => editor =>
                RenderPrinterEditor(editor, context as LocationPrinterViewModel ?? new LocationPrinterViewModel())));
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<LocationPrinterViewModel>>(9);
            builder.AddAttribute(10, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<LocationPrinterViewModel>>(this, PrintersEventHandler));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(0);
                columns.AddAttribute(1, "IsPrimaryKey", true);
                columns.AddAttribute(2, "Field", "Id");
                columns.AddAttribute(3, "Visible", false);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(4);
                columns.AddAttribute(5, "Width", "70%");
                columns.AddAttribute(6, "HeaderText", Translate("Printer Name"));
                columns.AddAttribute(7, "Field", "PrinterName");
                columns.AddAttribute(8, "Template", (RenderFragment<object>)(context => cell =>
                {
                    var printer = context as LocationPrinterViewModel ?? new LocationPrinterViewModel();
                    cell.OpenElement(0, "span");
                    cell.AddContent(1, printer.PrinterName);
                    if (printer.IsDefault)
                    {
                        cell.OpenElement(2, "b");
                        cell.AddAttribute(3, "style", "color:green;");
                        cell.AddContent(4, " (");
                        cell.AddContent(5, Translate("Default"));
                        cell.AddContent(6, ")");
                        cell.CloseElement();
                    }
                    cell.CloseElement();
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(9);
                columns.AddAttribute(10, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<GridCommandColumns>(0);
                    column.AddAttribute(1, "ChildContent", (RenderFragment)(commands =>
                    {
                        AddCommandColumn(commands, 0, CommandButtonType.Edit, "e-icons e-edit colorBlue");
                        AddCommandColumn(commands, 1, CommandButtonType.Delete, "e-icons e-delete colorRed");
                        AddCommandColumn(commands, 2, CommandButtonType.Save, "e-icons e-update colorBlue");
                        AddCommandColumn(commands, 3, CommandButtonType.Cancel, "e-icons e-cancel-icon colorRed");
                    }));
                    column.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderPrinterEditor(RenderTreeBuilder builder, LocationPrinterViewModel printer)
        {
            builder.OpenElement(0, "div");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-row");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "form-group col-sm-12");
            builder.AddAttribute(5, "style", "margin: 1px;");
            builder.OpenComponent<SfTextBox>(6);
            builder.AddAttribute(7, "Enabled", true);
            builder.AddAttribute(8, "Placeholder", "Printer Name");
            builder.AddAttribute(9, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            builder.AddAttribute(10, "Value", printer.PrinterName);
            builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => printer.PrinterName = value));
            builder.AddAttribute(12, "ValueExpression", (Expression<Func<string>>)(() => printer.PrinterName));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "form-row");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "form-group col-sm-12");
            builder.OpenComponent<SfDropDownList<string, ConnectionTypes>>(17);
            builder.AddAttribute(18, "Placeholder", "Connection Type");
            builder.AddAttribute(19, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            builder.AddAttribute(20, "DataSource", connectionTypes);
            builder.AddAttribute(21, "Value", printer.ConnectionType);
            builder.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => printer.ConnectionType = value));
            builder.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => printer.ConnectionType));
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(dropDown =>
            {
                dropDown.OpenComponent<DropDownListEvents<string, ConnectionTypes>>(0);
                dropDown.CloseComponent();
                AddFieldSettings(dropDown, 1, "Connection", "Connection");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            if (printer.ConnectionType == "NETWORK")
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "form-row");
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "form-group col-sm-12");
                builder.OpenComponent<SfTextBox>(29);
                builder.AddAttribute(30, "Enabled", true);
                builder.AddAttribute(31, "Placeholder", "Ip Address");
                builder.AddAttribute(32, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
                builder.AddAttribute(33, "Value", printer.PrinterIpAdress);
                builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => printer.PrinterIpAdress = value));
                builder.AddAttribute(35, "ValueExpression", (Expression<Func<string>>)(() => printer.PrinterIpAdress));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "form-row");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "form-group col-sm-12");
            builder.OpenComponent<SfCheckBox<bool>>(40);
            builder.AddAttribute(41, "Label", "Default Printer");
            builder.AddAttribute(42, "Checked", printer.IsDefault);
            builder.AddAttribute(43, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => printer.IsDefault = value));
            builder.AddAttribute(44, "CheckedExpression", (Expression<Func<bool>>)(() => printer.IsDefault));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void AddMeasureRow(RenderTreeBuilder builder, int sequence, string rowClass, string title,
            string firstPlaceholder, decimal? firstValue, Action<decimal?> setFirst, Expression<Func<decimal?>> firstExpression,
            string secondPlaceholder, decimal? secondValue, Action<decimal?> setSecond, Expression<Func<decimal?>> secondExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", rowClass);
            builder.OpenElement(2, "h4");
            builder.AddContent(3, title);
            builder.CloseElement();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-sm-6");
            AddNumericBox(builder, 6, firstPlaceholder, firstValue, setFirst, firstExpression);
            builder.CloseElement();
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-sm-6");
            AddNumericBox(builder, 9, secondPlaceholder, secondValue, setSecond, secondExpression);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddNumericBox(RenderTreeBuilder builder, int sequence, string placeholder, decimal? value, Action<decimal?> setValue, Expression<Func<decimal?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfNumericTextBox<decimal?>>(0);
            builder.AddAttribute(1, "Enabled", true);
            builder.AddAttribute(2, "Format", "n3");
            builder.AddAttribute(3, "Placeholder", placeholder);
            builder.AddAttribute(4, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, setValue));
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private static void AddFieldSettings(RenderTreeBuilder builder, int sequence, string valueField, string textField)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<DropDownListFieldSettings>(0);
            builder.AddAttribute(1, "Value", valueField);
            builder.AddAttribute(2, "Text", textField);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private static void AddCommandColumn(RenderTreeBuilder builder, int sequence, CommandButtonType type, string iconCss)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridCommandColumn>(0);
            builder.AddAttribute(1, "Type", type);
            builder.AddAttribute(2, "ButtonOption", new CommandButtonOptions { IconCss = iconCss, CssClass = "e-flat" });
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private const string PageStyles = @"<style>

    .rowpad {
        padding: 1rem;
    }

    .parent {
        width: 100%;
        display: flex;
        align-items: center;
        justify-content: space-between;
        padding: 0.5rem 1rem;
        background-color: white;
        box-shadow: 0px 0px 6px #00000029;
        border: 1px solid #BCE0FD;
        border-radius: 7px;
        margin-bottom: 0.5rem;
        font-size: 1.2rem;
        font-weight: bold;
        color: black;
    }

    .icon {
        display: flex;
        align-items: center;
        justify-content: center;
    }

    .account-name {
        display: flex;
        align-items: center;
        gap: 1rem;
    }

    .functions {
        display: flex;
        align-items: center;
    }

    .arrow {
        height: 2rem;
        aspect-ratio: 1/1;
        border-radius: 50%;
        display: flex;
        align-items: center;
        justify-content: center;
        transition: 0.2s ease-in-out;
    }

        .arrow:hover {
            background-color: #BCE0FD;
        }


    .layout {
        background: #ededf7 0% 0% no-repeat padding-box;
        box-shadow: 0px 3px 6px #00000029;
        border: 2px solid #BCE0FD;
        border-radius: 11px;
        opacity: 1;
    }

    .modal-content {
        padding: 10px;
        width: fit-content;
        height: fit-content;
    }

    .closeIcon {
        color: #2699FB;
        width: 20px;
        font-size: 2em;
    }

    .closebutton {
        background-color: transparent;
        background-repeat: no-repeat;
        border: none;
        cursor: pointer;
        overflow: hidden;
        outline: none;
    }

    .modal-header {
        justify-content: flex-start;
        border: none;
        padding: 0px;
    }

    .modal-body {
        align-self: center;
    }

    .FlexEnd {
        display: flex;
        justify-content: flex-end;
    }

    .FlexStart {
        display: flex;
        justify-content: flex-start;
        align-items: center;
    }

    .e-dialog.e-popup {
        width: fit-content;
    }

    .e-dlg-content {
        background: #ededf7 0% 0% no-repeat padding-box;
    }
</style>";
    }
}
