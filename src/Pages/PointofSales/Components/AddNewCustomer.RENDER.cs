/*
 * Builds the add-customer form: a modal dialog whose inputs write straight into ActiveCustomer and
 * SelectedCountry, followed by a separate confirmation box. The dialog's visibility is two-way
 * bound through IsVisible and VisibleChanged, so a close started by the dialog itself runs the
 * same setter that resets the customer. Save only raises ShowSaveDialogBox. The confirmation box's
 * action then calls CreateCustomer, whose validation result comes back into the form through
 * CustomerErrorMessage. The loyalty note and the currency list read fields that OpenDialog fills
 * before it shows the dialog.
 */
namespace GaldaTra.Common.Pages.PointofSales.Components
{
public partial class AddNewCustomer : ComponentBase {
  /// <summary>
  /// Each integer passed to the builder is a sequence number that Blazor's diffing uses to match
  /// frames between renders. The numbers rise through the method and must stay tied to their
  /// position. Reusing or shuffling them makes the renderer pair unrelated frames and patch the
  /// wrong elements. The nested __builder2 to __builder5 lambdas are render fragments, so their
  /// content is built only when the owning component renders them.
  /// </summary>
  protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
  {
    __builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(0);
    // The dialog ID also forms the element id that the style block at the end targets as
    // AddNewCustomer_dialog-header. Changing it here leaves the header without its gradient.
    __builder.AddComponentParameter(1, "ID", "AddNewCustomer");
    __builder.AddComponentParameter(2, "Width", "600");
    // Visible and VisibleChanged form a two-way binding. When the dialog closes itself, it calls
    // VisibleChanged(false), which goes through the IsVisible setter. That setter also replaces
    // ActiveCustomer with an empty one and notifies the parent.
    __builder.AddComponentParameter(3, "Visible", 
#nullable restore
#line 6 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                  IsVisible

#line default
#line hidden
#nullable disable
    );
    // The explicit boolean type argument makes the callback match the method group
    // VisibleChanged(Boolean), which takes the new visibility from the dialog.
    __builder.AddComponentParameter(4, "VisibleChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, 
#nullable restore
#line 6 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                 VisibleChanged

#line default
#line hidden
#nullable disable
    ));
    // Modal mode puts an overlay behind the dialog, so the page beneath takes no input while the
    // form is open.
    __builder.AddComponentParameter(5, "IsModal", true);
    // DialogTemplates supplies the Header and Content fragments, and DialogButtons below supplies
    // the footer. Both are children of the same SfDialog.
    __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(7);
        __builder2.AddAttribute(8, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
            __builder3.OpenElement(9, "h2");
            // In left-to-right layouts the heading also gets AddBoxText, which the style block
            // sets to break-spaces so the title can wrap. In right-to-left layouts only
            // heading-text applies.
            __builder3.AddAttribute(10, "class", (lang.IsRTL ? "" : "AddBoxText") + " heading-text");
            __builder3.AddContent(11, 
#nullable restore
#line 9 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                          DictionaryService.GetDictionaryValue("Add Customer")

#line default
#line hidden
#nullable disable
            );
            __builder3.CloseElement();
        }
        ));
        __builder2.AddAttribute(12, "Content", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
#nullable restore
#line 11 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
             // The bonus note appears only when settings were loaded and the bonus is positive.
             // CreateCustomer uses the same test before it credits points. OpenDialog sets
             // LoyaltyPgrmSettings to null when loading throws, which hides the note. For example,
             // BonusPts 50 shows the localized note, then ": 50", then the localized word for
             // points.
             if (LoyaltyPgrmSettings != null && LoyaltyPgrmSettings.BonusPts > 0)
            {

#line default
#line hidden
#nullable disable

            __builder3.OpenElement(13, "div");
            __builder3.AddAttribute(14, "style", "display: flex; justify-content: center; margin: 1rem; color: green;");
            __builder3.OpenElement(15, "h5");
            __builder3.AddContent(16, 
#nullable restore
#line 13 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                            $"{DictionaryService.GetDictionaryValue("Note: The customer will receive bonus points")} : {LoyaltyPgrmSettings.BonusPts} {DictionaryService.GetDictionaryValue("Points")}"

#line default
#line hidden
#nullable disable
            );
            __builder3.CloseElement();
            __builder3.CloseElement();
#nullable restore
#line 14 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
            }

#line default
#line hidden
#nullable disable
#nullable restore
#line 16 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
             // CustomerErrorMessage holds either the text of the first failed check in
             // CreateCustomer or the localized message returned by the existence check. Discard
             // resets it to empty, which removes this red banner.
             if (!string.IsNullOrEmpty(CustomerErrorMessage))
            {

#line default
#line hidden
#nullable disable

            __builder3.OpenElement(17, "div");
            __builder3.AddAttribute(18, "style", "display: flex; justify-content: center; margin: 1rem; color: red;");
            __builder3.OpenElement(19, "h4");
            __builder3.AddContent(20, 
#nullable restore
#line 18 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                            CustomerErrorMessage

#line default
#line hidden
#nullable disable
            );
            __builder3.CloseElement();
            __builder3.CloseElement();
#nullable restore
#line 19 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
            }

#line default
#line hidden
#nullable disable

            // The style block makes content-grid a column flex container, so each d-flex row below
            // stacks vertically. The two fields inside a row sit side by side.
            __builder3.OpenElement(21, "div");
            __builder3.AddAttribute(22, "class", "content-grid");
            __builder3.OpenElement(23, "div");
            __builder3.AddAttribute(24, "class", "d-flex gap-4");
            __builder3.AddAttribute(25, "style", "width: 100%");
            // Name is required. CreateCustomer also rejects it when UniqueCustomerName reports a
            // clash for the current Id and name.
            __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(26);
            __builder3.AddComponentParameter(27, "CssClass", "e-outline");
            __builder3.AddComponentParameter(28, "Placeholder", 
#nullable restore
#line 23 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                DictionaryService.GetDictionaryValue("Name")

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(29, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            // Value, ValueChanged and ValueExpression together form a two-way binding. Each edit
            // writes straight into ActiveCustomer.Name, and ValueExpression tells the component
            // which property it edits. The Email, Contact, Address and tax boxes below follow the
            // same pattern.
            __builder3.AddComponentParameter(30, "Value", 
#nullable restore
#line 23 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                               ActiveCustomer.Name

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(31, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ActiveCustomer.Name = __value, 
#nullable restore
#line 23 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                                                                  ActiveCustomer.Name

#line default
#line hidden
#nullable disable
            )));
            __builder3.AddComponentParameter(32, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>( () => ActiveCustomer.Name));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(33, "\n\n                        ");
            __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(34);
            __builder3.AddComponentParameter(35, "CssClass", "e-outline");
            __builder3.AddComponentParameter(36, "Placeholder", 
#nullable restore
#line 27 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                DictionaryService.GetDictionaryValue("Email")

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(37, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            // Email is optional. CreateCustomer checks its format only when it is non-empty and
            // trims it before the existence check.
            __builder3.AddComponentParameter(38, "Value", 
#nullable restore
#line 27 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                ActiveCustomer.Email

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(39, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ActiveCustomer.Email = __value, 
#nullable restore
#line 27 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                               ActiveCustomer.Email

#line default
#line hidden
#nullable disable
            )));
            __builder3.AddComponentParameter(40, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>( () => ActiveCustomer.Email));
            __builder3.CloseComponent();
            __builder3.CloseElement();
            __builder3.AddMarkupContent(41, "\n\n                    ");
            __builder3.OpenElement(42, "div");
            __builder3.AddAttribute(43, "class", "d-flex gap-4");
            __builder3.AddAttribute(44, "style", "width: 100%");
            // The string type argument is the bound value type, and Countries is the item type.
            // The selected item's TwoLetterCode, as set in the field settings below, becomes the
            // string value.
            __builder3.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<System.String, GaldaTra.Common.ViewModels.POS.Countries>>(45);
            __builder3.AddComponentParameter(46, "ID", "CountryListBox");
            __builder3.AddComponentParameter(47, "AllowFiltering", true);
            // Contains filtering matches typed text anywhere in the display text. For example,
            // "land" finds every country name containing it.
            __builder3.AddComponentParameter(48, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            __builder3.AddComponentParameter(49, "Placeholder", 
#nullable restore
#line 31 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                DictionaryService.GetDictionaryValue("Select Country")

#line default
#line hidden
#nullable disable
            );
            // The drop-down offers every entry of countryService.CountriesList except the one
            // whose ThreeLetterCode is "ISR". The Where expression is rebuilt on each render, so
            // it reflects the list's current contents.
            __builder3.AddComponentParameter(50, "DataSource", 
#nullable restore
#line 31 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                               countryService.CountriesList.Where(c => c.ThreeLetterCode != "ISR")

#line default
#line hidden
#nullable disable
            );
            // The drop-down is bound to SelectedCountry, which is a field on the component rather
            // than a property of ActiveCustomer. CreateCustomer passes this two-letter code to the
            // phone check and the phone formatter.
            __builder3.AddComponentParameter(51, "Value", 
#nullable restore
#line 31 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                                                                                                SelectedCountry

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(52, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedCountry = __value, 
#nullable restore
#line 31 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                                                                                                                           SelectedCountry

#line default
#line hidden
#nullable disable
            )));
            __builder3.AddComponentParameter(53, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>( () => SelectedCountry));
            __builder3.AddAttribute(54, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(55);
                // Value TwoLetterCode is what gets written into SelectedCountry. Text Name is what
                // the list shows and what filtering matches against.
                __builder4.AddComponentParameter(56, "Value", "TwoLetterCode");
                __builder4.AddComponentParameter(57, "Text", "Name");
                __builder4.CloseComponent();
                __builder4.AddMarkupContent(58, "\n                            ");
                __builder4.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListTemplates<GaldaTra.Common.ViewModels.POS.Countries>>(59);
                // ItemTemplate draws each entry in the open list, and ValueTemplate below draws
                // the chosen one. Both show a 16 by 12 flag image from CountryImage followed by
                // the name, and the name doubles as the image's alt text.
                __builder4.AddAttribute(60, "ItemTemplate", (Microsoft.AspNetCore.Components.RenderFragment<GaldaTra.Common.ViewModels.POS.Countries>)((context) => (__builder5) => {
                    __builder5.OpenElement(61, "div");
                    __builder5.OpenElement(62, "img");
                    __builder5.AddAttribute(63, "src", 
#nullable restore
#line 34 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                        context.CountryImage

#line default
#line hidden
#nullable disable
                    );
                    __builder5.AddAttribute(64, "width", "16");
                    __builder5.AddAttribute(65, "height", "12");
                    __builder5.AddAttribute(66, "alt", 
#nullable restore
#line 34 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                    context.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder5.CloseElement();
                    __builder5.AddMarkupContent(67, "\n                                        ");
                    __builder5.OpenElement(68, "span");
                    __builder5.AddContent(69, 
#nullable restore
#line 35 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                       context.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder5.CloseElement();
                    __builder5.CloseElement();
                }
                ));
                __builder4.AddAttribute(70, "ValueTemplate", (Microsoft.AspNetCore.Components.RenderFragment<GaldaTra.Common.ViewModels.POS.Countries>)((context) => (__builder5) => {
                    __builder5.OpenElement(71, "div");
                    __builder5.OpenElement(72, "img");
                    __builder5.AddAttribute(73, "src", 
#nullable restore
#line 38 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                        context.CountryImage

#line default
#line hidden
#nullable disable
                    );
                    __builder5.AddAttribute(74, "width", "16");
                    __builder5.AddAttribute(75, "height", "12");
                    __builder5.AddAttribute(76, "alt", 
#nullable restore
#line 38 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                    context.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder5.CloseElement();
                    __builder5.AddMarkupContent(77, "\n                                        ");
                    __builder5.OpenElement(78, "span");
                    __builder5.AddContent(79, 
#nullable restore
#line 39 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                       context.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder5.CloseElement();
                    __builder5.CloseElement();
                }
                ));
                __builder4.CloseComponent();
            }
            ));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(80, "\n\n                        ");
            __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(81);
            __builder3.AddComponentParameter(82, "CssClass", "e-outline");
            __builder3.AddComponentParameter(83, "Placeholder", 
#nullable restore
#line 45 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                DictionaryService.GetDictionaryValue("Contact")

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(84, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            // Contact holds the phone number as typed. CreateCustomer validates it against
            // SelectedCountry and replaces it with the formatted number only when the customer is
            // about to be saved.
            __builder3.AddComponentParameter(85, "Value", 
#nullable restore
#line 45 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                  ActiveCustomer.Contact

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(86, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ActiveCustomer.Contact = __value, 
#nullable restore
#line 45 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                                                                       ActiveCustomer.Contact

#line default
#line hidden
#nullable disable
            )));
            __builder3.AddComponentParameter(87, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>( () => ActiveCustomer.Contact));
            __builder3.CloseComponent();
            __builder3.CloseElement();
            __builder3.AddMarkupContent(88, "\n\n                    ");
            __builder3.OpenElement(89, "div");
            __builder3.AddAttribute(90, "class", "d-flex gap-4");
            __builder3.AddAttribute(91, "style", "width: 100%");
            __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(92);
            __builder3.AddComponentParameter(93, "CssClass", "e-outline");
            // Multiline renders the address as a text area, so it can span several lines.
            __builder3.AddComponentParameter(94, "Multiline", true);
            __builder3.AddComponentParameter(95, "Placeholder", 
#nullable restore
#line 49 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                DictionaryService.GetDictionaryValue("Address")

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(96, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder3.AddComponentParameter(97, "Value", 
#nullable restore
#line 49 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                           ActiveCustomer.Address

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(98, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ActiveCustomer.Address = __value, 
#nullable restore
#line 49 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                                                              ActiveCustomer.Address

#line default
#line hidden
#nullable disable
            )));
            __builder3.AddComponentParameter(99, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>( () => ActiveCustomer.Address));
            __builder3.CloseComponent();
            __builder3.CloseElement();
            __builder3.AddMarkupContent(100, "\n\n                    ");
            __builder3.OpenElement(101, "div");
            __builder3.AddAttribute(102, "class", "d-flex gap-4");
            __builder3.AddAttribute(103, "style", "width: 100%");
            // GridItem pairs the label given in NameTemplate with the currency drop-down given as
            // ChildContent.
            __builder3.OpenComponent<GaldaTra.Common.UIComponents.GridItem>(104);
            __builder3.AddAttribute(105, "NameTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenElement(106, "span");
                __builder4.AddContent(107, 
#nullable restore
#line 52 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                DictionaryService.GetDictionaryValue("Default Currency")

#line default
#line hidden
#nullable disable
                );
                __builder4.CloseElement();
            }
            ));
            __builder3.AddAttribute(108, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                // The value type is byte?, so an unset currency can be null. The chosen item's Id,
                // per the field settings, is written into ActiveCustomer.CurrencyId. OpenDialog
                // presets that property to the company's main currency.
                __builder4.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<System.Nullable<System.Byte>, GaldaTra.Common.ViewModels.GeneralViewModels.Currencies>>(109);
                // Currencies is assigned only in OpenDialog, so this list shows whatever that
                // method last loaded.
                __builder4.AddComponentParameter(110, "DataSource", 
#nullable restore
#line 53 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                           Currencies

#line default
#line hidden
#nullable disable
                );
                __builder4.AddComponentParameter(111, "Value", 
#nullable restore
#line 53 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                         ActiveCustomer.CurrencyId

#line default
#line hidden
#nullable disable
                );
                __builder4.AddComponentParameter(112, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.Byte>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ActiveCustomer.CurrencyId = __value, 
#nullable restore
#line 53 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                                                                                       ActiveCustomer.CurrencyId

#line default
#line hidden
#nullable disable
                )));
                __builder4.AddComponentParameter(113, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.Nullable<System.Byte>>>>( () => ActiveCustomer.CurrencyId));
                __builder4.AddAttribute(114, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                    __builder5.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(115);
                    __builder5.AddComponentParameter(116, "Text", "CurrencyName");
                    __builder5.AddComponentParameter(117, "Value", "Id");
                    __builder5.CloseComponent();
                }
                ));
                __builder4.CloseComponent();
            }
            ));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(118, "\n                        ");
            // The component receives the same Currencies list and the customer's PartnerId, with
            // GetValueOrDefault supplying the type's default when none is set. Its callback
            // replaces ActiveCustomer.PartnerCurrencies with the list it reports, so the saved
            // customer carries those currencies.
            __builder3.OpenComponent<GaldaTra.Common.Components.Partners.SupplierCurrencies>(119);
            __builder3.AddComponentParameter(120, "currencies", 
#nullable restore
#line 56 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                        Currencies

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(121, "Id", 
#nullable restore
#line 56 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                          ActiveCustomer.PartnerId.GetValueOrDefault()

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(122, "OnCurrencyListChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<GaldaTra.Common.ViewModels.Partners.PartnerCurrencyDto>>(this, 
#nullable restore
#line 56 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                                                                                                currencyList => ActiveCustomer.PartnerCurrencies=currencyList

#line default
#line hidden
#nullable disable
            ));
            __builder3.CloseComponent();
            __builder3.CloseElement();
            __builder3.AddMarkupContent(123, "\n\n                    ");
            __builder3.OpenElement(124, "div");
            __builder3.AddAttribute(125, "class", "d-flex gap-4 align-items-center");
            __builder3.AddAttribute(126, "style", "width: 100%");
            // The checkbox goes through the TypeInference helper so that its generic type is taken
            // from the bound value, bool here. The numbers that follow the builder are the
            // sequence numbers for the component and for each of its four attributes.
            global::__Blazor.GaldaTra.Common.Pages.PointofSales.Components.AddNewCustomer.TypeInference.CreateSfCheckBox_0<bool>(__builder3, 127, 128, 
#nullable restore
#line 59 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                               DictionaryService.GetDictionaryValue("Individual")

#line default
#line hidden
#nullable disable
            , 129, 
#nullable restore
#line 60 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
     ActiveCustomer.IsIndividual

#line default
#line hidden
#nullable disable
            , 130, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ActiveCustomer.IsIndividual = __value, 
#nullable restore
#line 60 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                                            ActiveCustomer.IsIndividual

#line default
#line hidden
#nullable disable
            )), 131, () => ActiveCustomer.IsIndividual);
#nullable restore
#line 60 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                       
                        // The tax registration box is rendered only for non-individual customers.
                        // Checking Individual again hides the box but does not clear a
                        // TaxRegistrationNumber already typed, so that value stays on
                        // ActiveCustomer and is sent when the customer is saved.
                        if (ActiveCustomer.IsIndividual == false)
                        {

#line default
#line hidden
#nullable disable
            __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(132);
            __builder3.AddComponentParameter(133, "CssClass", "e-outline");
            __builder3.AddComponentParameter(134, "Placeholder", 
#nullable restore
#line 62 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                    DictionaryService.GetDictionaryValue("Tax Registration Number")

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(135, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            __builder3.AddComponentParameter(136, "Value", 
#nullable restore
#line 62 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                                                            ActiveCustomer.TaxRegistrationNumber

#line default
#line hidden
#nullable disable
            );
            __builder3.AddComponentParameter(137, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ActiveCustomer.TaxRegistrationNumber = __value, 
#nullable restore
#line 62 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                                                                                                                                                                                      ActiveCustomer.TaxRegistrationNumber

#line default
#line hidden
#nullable disable
            )));
            __builder3.AddComponentParameter(138, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>( () => ActiveCustomer.TaxRegistrationNumber));
            __builder3.CloseComponent();
#nullable restore
#line 63 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                        }

#line default
#line hidden
#nullable disable

            __builder3.CloseElement();
            __builder3.CloseElement();
        }
        ));
        __builder2.CloseComponent();
        __builder2.AddMarkupContent(139, "\n        ");
        // DialogButtons renders the footer actions. Neither button closes the dialog by itself;
        // closing happens through IsVisible.
        __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(140);
        __builder2.AddAttribute(141, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
            __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(142);
            __builder3.AddComponentParameter(143, "IconCss", "fa-solid fa-save");
            __builder3.AddComponentParameter(144, "IsPrimary", true);
            __builder3.AddComponentParameter(145, "CssClass", "Confirm-button");
            // The label is picked by _languageHelper.IsRTL: the fixed right-to-left text when
            // true, otherwise "Save". Unlike the other labels, it is not looked up through
            // DictionaryService.
            __builder3.AddComponentParameter(146, "Content", 
#nullable restore
#line 68 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                         _languageHelper.IsRTL? "حفظ" : "Save"

#line default
#line hidden
#nullable disable
            );
            // Save does not save anything. It only opens the confirmation box, whose action runs
            // CreateCustomer.
            __builder3.AddComponentParameter(147, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 70 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                           ()=>{ShowSaveDialogBox = true; }

#line default
#line hidden
#nullable disable
            ));
            __builder3.CloseComponent();
            __builder3.AddMarkupContent(148, "\n            ");
            __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(149);
            __builder3.AddComponentParameter(150, "IconCss", "fa-solid fa-times");
            __builder3.AddComponentParameter(151, "CssClass", "Cancel-button");
            __builder3.AddComponentParameter(152, "Content", 
#nullable restore
#line 71 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                                      _languageHelper.IsRTL? "إلغاء" : "Cancel"

#line default
#line hidden
#nullable disable
            );
            // Cancel calls Discard, which closes the dialog, clears the form and clears the error
            // banner.
            __builder3.AddComponentParameter(153, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 73 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                           Discard

#line default
#line hidden
#nullable disable
            ));
            __builder3.CloseComponent();
        }
        ));
        __builder2.CloseComponent();
    }
    ));
    __builder.CloseComponent();
    __builder.AddMarkupContent(154, "\n\n    ");
    // The confirmation box sits outside the SfDialog and is shown by ShowSaveDialogBox.
    // CreateCustomer sets that flag back to false first, so the box closes whatever the validation
    // outcome.
    __builder.OpenComponent<GaldaTra.Common.UIComponents.Models.PosDialogBox>(155);
    __builder.AddComponentParameter(156, "IconClass", "fa-solid fa-check-circle");
    // The lambda returns CreateCustomer's Task. EventCallback awaits that Task when the box
    // invokes it and re-renders this component afterwards, so validation errors and the cleared
    // form appear without a separate refresh.
    __builder.AddComponentParameter(157, "OnClickAction", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
#nullable restore
#line 78 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                            ()=> CreateCustomer()

#line default
#line hidden
#nullable disable
    ));
    __builder.AddComponentParameter(158, "IconColor", "green");
    __builder.AddComponentParameter(159, "IsVisible", 
#nullable restore
#line 77 "/erp/Pages/PointofSales/Components/AddNewCustomer.razor"
                                          ShowSaveDialogBox

#line default
#line hidden
#nullable disable
    );
    // This two-way binding lets the box hide itself and write false back into ShowSaveDialogBox.
    // Without it, the next Save click would not count as a change.
    __builder.AddComponentParameter(160, "IsVisibleChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ShowSaveDialogBox = __value, ShowSaveDialogBox)));
    __builder.CloseComponent();
    __builder.AddMarkupContent(161, "\n\n\n");
    // The styles apply to the whole page. The header rule relies on the dialog ID set at the top,
    // the content rule on PosDialogBox's element id, and the button rules on the Confirm-button
    // and Cancel-button classes. Renaming any of these above drops the matching styling.
    __builder.AddMarkupContent(162, "<style>\n    div#AddNewCustomer_dialog-header {\n        background-image: linear-gradient(to bottom right, #1D2671, #f80759);\n    }\n\n    .cancel-Button {\n        background-color: grey;\n        color: #ef6262;\n        border: 2px solid #e77067;\n        font-size: 1.4rem;\n        padding: 0.4rem 0.8rem;\n        box-shadow: 0px 3px 6px #00000029;\n        border-radius: 0.6rem;\n        font-weight: bold;\n    }\n\n    .content-grid {\n        display: flex;\n        grid-gap: 19px;\n        width: 97%;\n        flex-direction: column;\n        align-items: center;\n        margin: 1rem;\n    }\n\n    .AddBoxText {\n        white-space: break-spaces !important;\n    }\n\n    div#PosDialogeBox_dialog-content {\n        position: relative;\n    }\n\n    button.e-control.e-btn.e-lib.e-flat.Confirm-button.e-primary {\n        background: green !important;\n        color: white !important;\n        border-radius: 6px;\n        font-size: 1.5rem;\n        width: 80px;\n    }\n\n    button.e-control.e-btn.e-lib.e-flat.Cancel-button.e-primary {\n        background: #808080 !important;\n        color: white !important;\n        border-radius: 6px;\n        font-size: 1.5rem;\n        width: 80px;\n    }\n\n    .e-dialog .e-dlg-content {\n        padding: 5px;\n    }\n\n    .heading-text {\n        color: white;\n        font-size: 2rem;\n        margin: 0;\n    }\n</style>");
  }
}
}
namespace __Blazor.GaldaTra.Common.Pages.PointofSales.Components.AddNewCustomer {
    /// <summary>
    /// Because the class is file-scoped, only code in this file can call it. It lets SfCheckBox's
    /// type argument be inferred from the value passed in instead of being written out.
    /// </summary>
    file static class TypeInference
    {
        /// <summary>
        /// The checkbox opens with the outer sequence number, and Label, Checked, CheckedChanged
        /// and ValueExpression each get their own number. Checked and CheckedChanged form the
        /// two-way binding with the caller's value, and ValueExpression names the bound property.
        /// </summary>
        public static void CreateSfCheckBox_0<T0>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, T0 __arg1, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<T0> __arg2, int __seq3, global::System.Linq.Expressions.Expression<global::System.Func<T0>> __arg3)
        {
        __builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<T0>>(seq);
        __builder.AddAttribute(__seq0, "Label", __arg0);
        __builder.AddAttribute(__seq1, "Checked", __arg1);
        __builder.AddAttribute(__seq2, "CheckedChanged", __arg2);
        __builder.AddAttribute(__seq3, "ValueExpression", __arg3);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
