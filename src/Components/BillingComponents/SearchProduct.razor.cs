/*
 * Shows a modal dialog where a product code is typed or entered on a NumPad and looked up through
 * PosProductService when Ok is pressed. The text box and the NumPad both bind to Code, so either
 * one edits the same value. A code in the form quantity*code sets the chosen product's Quantity;
 * without a star it is 1. A found product goes to ProductChosen and the dialog closes through
 * CloseDialog, which also tells the parent. Failures keep the dialog open with the error in
 * Message.
 */
namespace GaldaTra.Common.Components.BillingComponents
{
  using System;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Threading.Tasks;
  using Microsoft.AspNetCore.Components;
  using Microsoft.AspNetCore.Components.Rendering;
  using global::GaldaTra.Common.Services.BillingServices;
  using SoldaRa.PointOfSale.ViewModels;
  using Microsoft.AspNetCore.Components.Web;
  using global::GaldaTra.Common.Services;
  using global::GaldaTra.Common.UIComponents;
  using Syncfusion.Blazor.Inputs;
  using Syncfusion.Blazor.Popups;

  public class SearchProduct : ComponentBase
  {
    [Inject]
    public PosProductService posProductService { get; set; }

    [Inject]
    public DictionaryService DictionaryService { get; set; }

    /// <summary>
    /// When SfDialog changes this value it is only stored here; the parent learns of a close
    /// through CloseDialog raising VisibleChanged.
    /// </summary>
    [Parameter]
    public bool Visible { get; set; }

    [Parameter]
    public EventCallback<bool> VisibleChanged { get; set; }

    [Parameter]
    public EventCallback<ProductView> ProductChosen { get; set; }

    public string Code { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenComponent<SfDialog>(0);
      builder.AddComponentParameter(1, "Width", "400px");
      builder.AddComponentParameter(2, "IsModal", true);
      builder.AddComponentParameter(3, "ShowCloseIcon", true);
      builder.AddComponentParameter(4, "Visible", this.Visible);
      builder.AddComponentParameter(
        5,
        "VisibleChanged",
        EventCallback.Factory.Create<bool>(this, value => this.Visible = value));
      builder.AddAttribute(6, "ChildContent", (RenderFragment)this.BuildDialogChildContent);
      builder.CloseComponent();
    }

    private void BuildDialogChildContent(RenderTreeBuilder builder)
    {
      // Routes every dialog close, including the close icon, through CloseDialog so the parent's
      // bound value follows.
      builder.OpenComponent<DialogEvents>(7);
      builder.AddComponentParameter(
        8,
        "OnClose",
        EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => this.CloseDialog()));
      builder.CloseComponent();
      builder.AddMarkupContent(9, "\n    ");

      builder.OpenComponent<DialogTemplates>(10);
      builder.AddAttribute(
        11,
        "Header",
        (RenderFragment)(header => header.AddContent(12, this.DictionaryService.ChosenDictionary["Product"])));
      builder.AddAttribute(13, "Content", (RenderFragment)this.BuildDialogContent);
      builder.CloseComponent();
      builder.AddMarkupContent(32, "\n    ");

      builder.OpenComponent<DialogButtons>(33);
      builder.AddAttribute(34, "ChildContent", (RenderFragment)this.BuildDialogButtons);
      builder.CloseComponent();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
      builder.OpenElement(14, "div");
      builder.AddContent(15, this.Message);
      builder.CloseElement();
      builder.AddMarkupContent(16, "\n            ");

      builder.OpenElement(17, "div");
      builder.AddAttribute(18, "class", "d-flex flex-column gap-5");
      builder.OpenElement(19, "div");
      builder.AddAttribute(20, "class", "discount-input");
      builder.AddContent(21, this.DictionaryService.ChosenDictionary["Code"]);
      builder.AddMarkupContent(22, "\n                    ");
      builder.OpenComponent<SfTextBox>(23);
      builder.AddComponentParameter(24, "Value", this.Code);
      builder.AddComponentParameter(
        25,
        "ValueChanged",
        EventCallback.Factory.Create<string>(this, value => this.Code = value));
      builder.AddComponentParameter(26, "ValueExpression", (Expression<Func<string>>)(() => this.Code));
      builder.CloseComponent();
      builder.CloseElement();
      builder.AddMarkupContent(27, "\n\n                ");

      // ShowStar lets the NumPad enter the '*' that separates a quantity from the code.
      builder.OpenComponent<NumPad>(28);
      builder.AddComponentParameter(29, "ShowStar", true);
      builder.AddComponentParameter(30, "Value", this.Code);
      builder.AddComponentParameter(
        31,
        "ValueChanged",
        EventCallback.Factory.Create<string>(this, value => this.Code = value));
      builder.CloseComponent();
      builder.CloseElement();
    }

    private void BuildDialogButtons(RenderTreeBuilder builder)
    {
      builder.OpenComponent<DialogButton>(35);
      builder.AddComponentParameter(36, "CssClass", "default-button");
      builder.AddComponentParameter(37, "IconCss", "fa-solid fa-check fa-solid-white");
      builder.AddComponentParameter(38, "IsPrimary", true);
      builder.AddComponentParameter(39, "Content", this.DictionaryService.ChosenDictionary["Ok"]);
      builder.AddComponentParameter(
        40,
        "OnClick",
        EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(this.HandleOkClicked)));
      builder.CloseComponent();
    }

    public void CloseDialog()
    {
      this.Visible = false;
      this.VisibleChanged.InvokeAsync(this.Visible);
    }

    /// <summary>
    /// Tracing the parsing: "3*12345" gives qty 3 and Code "12345". "2*5*7" uses only the first and
    /// last parts, so qty is 2 and Code is "7". "*123" or "x*1" makes decimal.Parse throw, and that
    /// error is caught like a lookup failure. The parse follows the current culture's number
    /// format.
    /// </summary>
    public async Task HandleOkClicked()
    {
      try
      {
        var qty = 1m;
        if (Code.Contains('*')) {
          var codeQty = Code.Split('*');
          qty = decimal.Parse(codeQty.First());
          // Code is overwritten, so after a re-render the text box shows only the product code
          // without the quantity prefix.
          Code = codeQty.Last();
        }
        
        var product = await this.posProductService.GetProduct(this.Code);
        if (product == null)
        {
          throw new Exception(this.DictionaryService.ChosenDictionary["Product was not found"]);
        }
        // Sets Quantity on the product object returned by the lookup, replacing whatever it held.
        product.Quantity = qty;
        // ProductChosen is started without being awaited, so the dialog closes right away.
        this.ProductChosen.InvokeAsync(product);

        // Close the dialog after selection.
        this.CloseDialog();
      }
      catch (Exception ex)
      {
        // The text is shown as it is, because the not-found message already comes from the
        // dictionary. Message is not cleared on later successes.
        this.Message = ex.Message;
      }
    }
  }
}
