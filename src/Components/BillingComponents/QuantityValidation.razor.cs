/*
 * Shows a modal supervisor sign-in dialog for when a maximum product quantity is reached. The ID
 * and password boxes take input from the keyboard and from an on-screen NumPad, and IdIsSelected,
 * set by clicking either field, decides which credential the NumPad handlers edit. Pressing Ok
 * runs Invoke: it checks the ID and password format, asks BillingPermissionService whether those
 * credentials hold the quantity supervision claim, then raises Confirmed or Update depending on
 * Route and closes. Ok and Cancel both replace credentials with a fresh userAuth when they close
 * the dialog, and errors appear in red above the inputs while the dialog stays open.
 */
namespace GaldaTra.Common.Components.BillingComponents
{
  using System;
  using System.Linq.Expressions;
  using System.Text.RegularExpressions;
  using System.Threading.Tasks;
  using Microsoft.AspNetCore.Components;
  using Microsoft.AspNetCore.Components.Authorization;
  using Microsoft.AspNetCore.Components.Rendering;
  using Microsoft.AspNetCore.Components.Web;
  using Syncfusion.Blazor.Inputs;
  using Syncfusion.Blazor.Popups;
  using SoldaRa.PointOfSale.ViewModels;
  using GaldaTra.Common.Services;
  using GaldaTra.Common.Services.BillingServices;
  using GaldaTra.Common.UIComponents;

  public class QuantityValidation : ComponentBase
  {
    /// <summary>
    /// Raw style block rendered after the dialog. Its #ProductQty rules find the dialog by the ID
    /// set in BuildRenderTree, so renaming one means changing the other. It also hides the
    /// browser's own reveal and clear buttons on inputs.
    /// </summary>
    private const string DialogStyle =
      "<style>\n    input::-ms-reveal,\n    input::-ms-clear {\n        display: none;\n    }\n\n    #ProductQty .e-footer-content {\n        display: flex !important;\n        flex-direction: row-reverse;\n        gap: 1rem;\n    }\n\n    .more-options {\n        background-color: transparent;\n        border: none;\n        color: white;\n    }\n\n    .display-property {\n        display: flex;\n        gap: 1rem;\n    }\n</style>";

    [Inject]
    public DictionaryService DictionaryService { get; set; }

    [Inject]
    public BillingPermissionService PosPermissionService { get; set; }

    [Parameter]
    public bool ShowAuthDialog
    {
      get => this._ShowAuthDialog;
      // Raises ShowAuthDialogChanged only when the value really changes, so the parent pushing the
      // same value back does not start a loop. The callback is started without being awaited.
      set
      {
        if (this._ShowAuthDialog == value)
        {
          return;
        }

        this._ShowAuthDialog = value;
        this.ShowAuthDialogChanged.InvokeAsync(value);
      }
    }

    /// <summary>
    /// Backing field; writing it directly skips the change notification to the parent.
    /// </summary>
    public bool _ShowAuthDialog;

    [Parameter]
    public EventCallback<bool> ShowAuthDialogChanged { get; set; }

    [Parameter]
    public EventCallback<userAuth> Confirmed { get; set; }

    [Parameter]
    public EventCallback<userAuth> Update { get; set; }

    [Parameter]
    public EventCallback<userAuth> CancelChange { get; set; }

    /// <summary>
    /// Chooses what Ok and Cancel raise: 1 (the default) raises Confirmed, and 2 raises Update on
    /// Ok and CancelChange on Cancel. Any other value makes Ok fail with an Invalid Operation
    /// message.
    /// </summary>
    [Parameter]
    public int Route { get; set; } = 1;

    public bool ShowPassword { get; set; } = false;

    private string _message = string.Empty;

    /// <summary>
    /// The setter calls StateHasChanged so a message set inside an async handler shows at once.
    /// </summary>
    private string Message
    {
      get => this._message;
      set
      {
        this._message = value;
        this.StateHasChanged();
      }
    }

    /// <summary>
    /// Shared by the text boxes, the NumPad handlers and the permission check. It is replaced after
    /// a successful Ok or a Cancel, so the parent keeps the instance it was handed.
    /// </summary>
    public userAuth credentials { get; set; } = new userAuth();

    /// <summary>
    /// True sends NumPad input to Username, false to Password; the dialog starts with the ID field
    /// targeted.
    /// </summary>
    public bool IdIsSelected { get; set; } = true;

    private string Translate(string key) => this.DictionaryService.GetDictionaryValue(key);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenComponent<SfDialog>(0);
      builder.AddComponentParameter(1, "ID", "ProductQty");
      builder.AddComponentParameter(2, "Width", "300px");
      builder.AddComponentParameter(3, "IsModal", true);
      builder.AddComponentParameter(4, "ShowCloseIcon", false);
      builder.AddComponentParameter(5, "Visible", this.ShowAuthDialog);
      // The dialog closing itself goes through the ShowAuthDialog setter, so the parent is
      // notified as well.
      builder.AddComponentParameter(
        6,
        "VisibleChanged",
        EventCallback.Factory.Create<bool>(this, value => this.ShowAuthDialog = value));
      builder.AddAttribute(7, "ChildContent", (RenderFragment)this.BuildDialogChildContent);
      builder.CloseComponent();
      // These markup entries sit outside the SfDialog, so the style block is rendered even while
      // the dialog is hidden.
      builder.AddMarkupContent(75, "\n\n\n");
      builder.AddMarkupContent(76, DialogStyle);
    }

    private void BuildDialogChildContent(RenderTreeBuilder builder)
    {
      builder.OpenComponent<DialogTemplates>(8);
      builder.AddAttribute(
        9,
        "Header",
        (RenderFragment)(header => header.AddContent(10, this.Translate("Max Product Quantity Reached!"))));
      builder.AddAttribute(11, "Content", (RenderFragment)this.BuildDialogContent);
      builder.CloseComponent();
      builder.AddMarkupContent(57, "\n    ");
      builder.OpenComponent<DialogButtons>(58);
      builder.AddAttribute(59, "ChildContent", (RenderFragment)this.BuildDialogButtons);
      builder.CloseComponent();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
      builder.OpenElement(12, "div");
      builder.AddAttribute(13, "class", "d-flex flex-column gap-3");

      builder.OpenElement(14, "div");
      builder.AddAttribute(15, "class", "d-flex justify-content-center");
      builder.AddAttribute(16, "style", "color: darkred;");
      builder.AddContent(17, this.Message);
      builder.CloseElement();
      builder.AddMarkupContent(18, "\n                ");

      builder.OpenElement(19, "div");
      builder.AddAttribute(20, "class", "credentials-input");
      // Both the wrapper div and the text box set the target, so a click on the label text also
      // moves NumPad input to the ID.
      builder.AddAttribute(
        21,
        "onclick",
        EventCallback.Factory.Create<MouseEventArgs>(this, () => this.IdIsSelected = true));
      builder.AddContent(22, this.Translate("ID"));
      builder.AddMarkupContent(23, "\n                    ");
      builder.OpenComponent<SfTextBox>(24);
      builder.AddComponentParameter(
        25,
        "onclick",
        EventCallback.Factory.Create<MouseEventArgs>(this, () => this.IdIsSelected = true));
      builder.AddComponentParameter(26, "Placeholder", this.Translate("ID"));
      builder.AddComponentParameter(27, "Value", this.credentials.Username);
      builder.AddComponentParameter(
        28,
        "ValueChanged",
        EventCallback.Factory.Create<string>(this, value => this.credentials.Username = value));
      builder.AddComponentParameter(
        29,
        "ValueExpression",
        (Expression<Func<string>>)(() => this.credentials.Username));
      builder.CloseComponent();
      builder.CloseElement();
      builder.AddMarkupContent(30, "\n                ");

      builder.OpenElement(31, "div");
      builder.AddAttribute(32, "class", "credentials-input");
      builder.AddAttribute(
        33,
        "onclick",
        EventCallback.Factory.Create<MouseEventArgs>(this, () => this.IdIsSelected = false));
      builder.AddContent(34, this.Translate("Password"));
      builder.AddMarkupContent(35, "\n                    ");
      builder.OpenElement(36, "div");
      builder.AddAttribute(37, "class", "d-flex");
      builder.OpenComponent<SfTextBox>(38);
      builder.AddComponentParameter(
        39,
        "onclick",
        EventCallback.Factory.Create<MouseEventArgs>(this, () => this.IdIsSelected = false));
      builder.AddComponentParameter(40, "Placeholder", this.Translate("Password"));
      // Switches between plain and masked text. The eye button below flips ShowPassword, and its
      // icon shows eye-slash while the password is visible.
      builder.AddComponentParameter(41, "Type", this.ShowPassword ? InputType.Text : InputType.Password);
      builder.AddComponentParameter(42, "Value", this.credentials.Password);
      builder.AddComponentParameter(
        43,
        "ValueChanged",
        EventCallback.Factory.Create<string>(this, value => this.credentials.Password = value));
      builder.AddComponentParameter(
        44,
        "ValueExpression",
        (Expression<Func<string>>)(() => this.credentials.Password));
      builder.CloseComponent();
      builder.AddMarkupContent(45, "\n                        ");
      builder.OpenElement(46, "button");
      builder.AddAttribute(47, "type", "button");
      builder.AddAttribute(48, "class", "more-options");
      builder.AddAttribute(
        49,
        "onclick",
        EventCallback.Factory.Create<MouseEventArgs>(this, () => this.ShowPassword = !this.ShowPassword));
      builder.OpenElement(50, "i");
      builder.AddAttribute(51, "class", "fa-solid " + (this.ShowPassword ? "fa-eye-slash" : "fa-eye"));
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseElement();
      builder.AddMarkupContent(52, "\n                ");

      // The NumPad is not bound to a value; its keys go through the handlers below, which edit
      // whichever field IdIsSelected names.
      builder.OpenComponent<NumPad>(53);
      builder.AddComponentParameter(
        54,
        "NumKeyClicked",
        EventCallback.Factory.Create<string>(this, new Action<string>(this.HandleNumKeyClicked)));
      builder.AddComponentParameter(
        55,
        "BackSpaceClicked",
        EventCallback.Factory.Create(this, new Action(this.HandleBackSpaceClicked)));
      builder.AddComponentParameter(
        56,
        "ClearClicked",
        EventCallback.Factory.Create(this, new Action(this.HandleClearClicked)));
      builder.CloseComponent();

      builder.CloseElement();
    }

    private void BuildDialogButtons(RenderTreeBuilder builder)
    {
      builder.OpenElement(60, "div");
      builder.AddAttribute(61, "class", "display-property");

      builder.OpenComponent<DialogButton>(62);
      builder.AddComponentParameter(63, "CssClass", "default-button");
      builder.AddComponentParameter(64, "IconCss", "fa-solid fa-check fa-solid-white");
      builder.AddComponentParameter(65, "IsPrimary", true);
      builder.AddComponentParameter(66, "Content", this.Translate("Ok"));
      builder.AddComponentParameter(
        67,
        "OnClick",
        EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(this.Invoke)));
      builder.CloseComponent();
      builder.AddMarkupContent(68, "\n            ");

      builder.OpenComponent<DialogButton>(69);
      builder.AddComponentParameter(70, "CssClass", "white-button");
      builder.AddComponentParameter(71, "IconCss", "fa-solid fa-times fa-white");
      builder.AddComponentParameter(72, "IsPrimary", false);
      builder.AddComponentParameter(73, "Content", this.Translate("Cancel"));
      builder.AddComponentParameter(
        74,
        "OnClick",
        EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(this.Cancel)));
      builder.CloseComponent();

      builder.CloseElement();
    }

    /// <summary>
    /// Appends the key to the selected field. A null Username plus "5" gives "5", because string
    /// concatenation treats null as empty.
    /// </summary>
    public void HandleNumKeyClicked(string Key)
    {
      if (this.IdIsSelected)
      {
        this.credentials.Username += Key;
      }
      else
      {
        this.credentials.Password += Key;
      }
    }

    /// <summary>
    /// Drops the last character of the selected field, so "123" becomes "12". A null or empty field
    /// is left as it is.
    /// </summary>
    public void HandleBackSpaceClicked()
    {
      if (this.IdIsSelected)
      {
        if (!string.IsNullOrEmpty(this.credentials.Username))
        {
          this.credentials.Username = this.credentials.Username.Remove(
            this.credentials.Username.Length - 1);
        }
      }
      else if (!string.IsNullOrEmpty(this.credentials.Password))
      {
        this.credentials.Password = this.credentials.Password.Remove(
          this.credentials.Password.Length - 1);
      }
    }

    /// <summary>
    /// Clears only the selected field; the other credential keeps its value.
    /// </summary>
    public void HandleClearClicked()
    {
      if (this.IdIsSelected)
      {
        this.credentials.Username = string.Empty;
      }
      else
      {
        this.credentials.Password = string.Empty;
      }
    }

    /// <summary>
    /// The format check runs before the permission service, so malformed input never reaches it.
    /// Every exception thrown here, including one from the service, lands in the catch. There its
    /// message is passed through Translate and shown, and the dialog stays open with the typed
    /// credentials kept.
    /// </summary>
    public async Task Invoke()
    {
      try
      {
        this.ValidateCredentials();

        if (!await this.CheckPermission())
        {
          throw new Exception(this.Translate("Not Authorized"));
        }

        this._message = string.Empty; // Clear old errors
        // The property assignment triggers the re-render that removes an earlier error from view.
        this.Message = string.Empty;  // Clear UI

        switch (this.Route)
        {
          case 2:
            {
              // The parent's handler finishes before the dialog hides and the credentials are
              // reset.
              await this.Update.InvokeAsync(this.credentials);
              this.ShowAuthDialog = false;
              this.credentials = new userAuth();
              break;
            }

          case 1:
            {
              await this.Confirmed.InvokeAsync(this.credentials);
              this.ShowAuthDialog = false;
              this.credentials = new userAuth();
              break;
            }

          default:
            {
              throw new Exception("Invalid Operation");
            }
        }

        this.ShowAuthDialog = false;
      }
      catch (Exception ex)
      {
        this.Message = this.Translate(ex.Message);
        this._message = this.Translate(ex.Message);
      }
    }

    /// <summary>
    /// A null ID or password is sent as an empty string. The claim checked is always "Quantity
    /// Supervision".
    /// </summary>
    private async Task<bool> CheckPermission() =>
      await this.PosPermissionService.CheckPerm(
        new CheckPermView()
        {
          Id = this.credentials.Username ?? string.Empty,
          Password = this.credentials.Password ?? string.Empty,
          Claim = "Quantity Supervision",
        });

    /// <summary>
    /// Both values must be non-blank, and the ID must be digits only. For example "1042" passes,
    /// while "A1" or "10 42" fail. Every failure gives the same Invalid Credentials message.
    /// </summary>
    private void ValidateCredentials()
    {
      if (string.IsNullOrWhiteSpace(this.credentials.Username) ||
          string.IsNullOrWhiteSpace(this.credentials.Password))
      {
        throw new Exception(this.Translate("Invalid Credentials"));
      }

      if (!Regex.IsMatch(this.credentials.Username, @"^\d+$"))
      {
        throw new Exception(this.Translate("Invalid Credentials"));
      }
    }

    /// <summary>
    /// Only route 2 notifies the parent, passing the credentials as typed. Other routes just hide
    /// the dialog and reset.
    /// </summary>
    public async Task Cancel()
    {
      if (this.Route == 2)
      {
        await this.CancelChange.InvokeAsync(this.credentials);
      }

      this.ShowAuthDialog = false;
      this.credentials = new userAuth();
    }
  }
}
