using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System.Linq.Expressions;
using EditMode = Syncfusion.Blazor.Grids.EditMode;
using GaldaTra.Common.Enums;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.ViewModels.POS;


namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]

    public partial class PosProfile : PosProfileBase
    {

        #region Policies Grid

#if SPARE_COPY // the role policies grid it binds is in none of the files (README, "Not in the build")
        /// <summary>
        /// Runs after the policy grid binds its data; it hides the spinner and decides whether the
        /// policies card is shown at all.
        /// </summary>
        void DataBoundProfileRolePolicies()
        {
            spinnerVisible = false;

            // An empty policy list hides the grid rather than rendering an empty table.
            if (PoSPofileRolePolicies.Count == 0)
            {

                HideShowPolicyGrid = false;
            }
            else
            {
                HideShowPolicyGrid = true;
                PoSPofileRolePolicies.ForEach(item =>
                {
                    switch (item.PolicyNo)
                    {
                        // Only policy 33 gets special handling; every other policy number passes
                        // through unchanged.
                        case 33:
                            policyNo33 = item;
                            // In right-to-left languages policy 33 is switched off; otherwise it
                            // is forced on, overriding whatever value was loaded.
                            policyNo33.IsActive = _languageHelper.IsRTL ? false : true;
                            policyNo33.Has_FiscalYear = _languageHelper.IsRTL ? false : true;
                            // This assigns the description on policyNo22, not on the policy 33
                            // item matched here, so policy 33 keeps its loaded description.
                            policyNo22.Description = @"الرجاء اختيار الحسابات التي تمثل حساب المبيعات ، وحساب المشتريات ، وحساب الخصم المسموح به. وحساب الخصم المكتسب. وحساب المردودات. مع ملاحظة أن الحسابات التي أخترتها سوف تقوم بالمحاسبة عليها شاشة البيع بآلة  العرض بشكل خلفي (بمعنى أن هذه الحسابات لا يمكن تحديدها في أثناء عمليات البيع) لذا يجب التأكد مسبقا من وجود ضوابط محاسبية في النظام للرقابة على هذه الحسابات";
                            break;
                            default:break;
                    }
                });
            }
        }
#endif

        /// <summary>
        /// Shared edit settings for the grids. Batch mode with no confirm dialog means cell edits
        /// are collected and saved together without a prompt.
        /// </summary>
        void BuildEditableGrid(RenderTreeBuilder __builder, bool edit, RenderFragment columns)
        {
            __builder.OpenComponent<GridEditSettings>(0);
            __builder.AddComponentParameter(1, "ShowConfirmDialog", false);
            __builder.AddComponentParameter(2, "AllowEditing", edit);
            __builder.AddComponentParameter(3, "Mode", EditMode.Batch);
            __builder.CloseComponent();
            __builder.OpenComponent<GridColumns>(4);
            __builder.AddAttribute(5, "ChildContent", columns);
            __builder.CloseComponent();
        }

#if SPARE_COPY // a second BuildPolicyColumns: PosProfile.cs's is built (README, "Not in the build")
        void BuildPolicyColumns(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<GridColumn>(0);
            __builder.AddComponentParameter(1, "HeaderText", DictionaryService.GetDictionaryValue("Invoice Designer", ScreenCode));
            // The bound field follows the layout direction: RTL shows ForeignPolicyName, LTR shows
            // PolicyName.
            __builder.AddComponentParameter(2, "Field", _languageHelper.IsRTL ? "ForeignPolicyName" : "PolicyName");
            __builder.AddComponentParameter(3, "AllowEditing", false);
            __builder.CloseComponent();
            __builder.OpenComponent<GridColumn>(4);
            __builder.AddComponentParameter(5, "TextAlign", _languageHelper.IsRTL ? TextAlign.Right : TextAlign.Center);
            __builder.AddComponentParameter(6, "HeaderText", string.Empty);
            __builder.AddComponentParameter(7, "Field", "IsActive");
            __builder.AddComponentParameter(8, "AllowEditing", false);
            // The IsActive cell is drawn by PolicyIsActiveTemplate. With AllowEditing false, the
            // switch in that template is the only way to change the value.
            __builder.AddAttribute(9, "Template", (RenderFragment<object>)PolicyIsActiveTemplate);
            __builder.CloseComponent();
        }
#endif

        void BuildShiftPoliciesCard(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CardHeader>(0);
            __builder.AddComponentParameter(1, "Title", DictionaryService.GetDictionaryValue("Shift Policies", ScreenCode));
            __builder.CloseComponent();
            __builder.OpenComponent<CardContent>(2);
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)Pieces.BuildShiftPolicies);
            __builder.CloseComponent();
        }


        #endregion

        /// <summary>
        /// After the payment grid binds, the spinner is hidden and the button is disabled until
        /// something changes.
        /// </summary>
        void DataBoundPaymentType()
        {
            spinnerVisible = false;
            ButtonDisable = true;
        }

        #region Setup

        /// <summary>
        /// Cell template for the payment type column. Each grid row gets its own combo box bound to
        /// that row's PosPaymentTypeId.
        /// </summary>
        RenderFragment PaymentTypeTemplate(object context) => __builder =>
        {
            var item = context as PosPaymentSetupView;
            __builder.OpenComponent<SfComboBox<short?, PaymentType>>(0);
            __builder.AddComponentParameter(1, "AllowCustom", true);
            __builder.AddComponentParameter(2, "AllowFiltering", true);
            // Only payment types with ShowInPos explicitly true are offered. A null ShowInPos
            // counts as hidden.
            __builder.AddComponentParameter(3, "DataSource", paymentTypes.Where(v => v.ShowInPos.HasValue && v.ShowInPos.Value).ToList());
            __builder.AddComponentParameter(4, "Value", item.PosPaymentTypeId);
            // Typing or clearing a value updates the row's id directly. The name fields change
            // only through OnChange or AddCustomItem.
            __builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<short?>(this, value => item.PosPaymentTypeId = value));
            __builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<short?>>)(() => item.PosPaymentTypeId));
            __builder.AddAttribute(7, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<ComboBoxFieldSettings>(8);
                __builder2.AddComponentParameter(9, "Text", DictionaryService.IsEnglish ? "PaymentTypeName" : "ForeignName");
                __builder2.AddComponentParameter(10, "Value", "Id");
                __builder2.CloseComponent();
                __builder2.OpenComponent<ComboBoxEvents<short?, PaymentType>>(11);
                __builder2.AddComponentParameter(12, "Filtering", EventCallback.Factory.Create<FilteringEventArgs>(this, new Func<FilteringEventArgs, Task>(OnFiltering)));
                __builder2.AddComponentParameter(13, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<PaymentType>>(this, new Func<SelectEventArgs<PaymentType>, Task>(args => OnChange(args, item))));
                __builder2.CloseComponent();
                __builder2.OpenComponent<ComboBoxTemplates<PaymentType>>(14);
                __builder2.AddAttribute(15, "NoRecordsTemplate", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenElement(16, "span");
                    __builder3.AddContent(17, DictionaryExtension.GetValueOrDefault(langDictoinary, "No matching item found"));
                    __builder3.CloseElement();
                }));
                __builder2.AddAttribute(18, "ItemTemplate", (RenderFragment<PaymentType>)(payment => __builder3 =>
                {
                    __builder3.OpenElement(19, "span");
                    __builder3.AddContent(20, DictionaryService.IsEnglish ? payment.PaymentTypeName : payment.ForeignName);
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
            }));
            // Every rendered row overwrites ComboObj, so it points at the last combo box rendered,
            // not necessarily the one being edited.
            __builder.AddComponentReferenceCapture(21, value => ComboObj = (SfComboBox<short?, PaymentType>)value);
            __builder.CloseComponent();
        };

        /// <summary>
        /// Adds the Custom text as a payment type with Id 0 and points the row at it. Any real
        /// payment type with Id 0 would collide with it.
        /// </summary>
        async Task AddCustomItem(PosPaymentSetupView item)
        {
            PaymentType additem = new PaymentType();
            additem.Id = 0;
            additem.PaymentTypeName = Custom;
            item.PosPaymentTypeId =0;
            item.PosPaymnetTypeName =Custom;
            item.ForeignName = Custom;
            // The item goes into the open combo box and also into paymentTypes, so templates
            // rendered later include it. Calling this more than once adds duplicate Id 0 entries.
            await ComboObj.AddItemsAsync(new List<PaymentType>() { additem });
            paymentTypes.Add(additem);
            await ComboObj.HidePopupAsync();

        }

        async Task OnChange(SelectEventArgs<PaymentType> args, PosPaymentSetupView item)
        {
            // The cast to short throws or wraps if a payment type Id falls outside the short
            // range.
            item.PosPaymentTypeId = (short)args.ItemData.Id;
            item.PosPaymnetTypeName = args.ItemData.PaymentTypeName;
            item.ForeignName = args.ItemData.ForeignName;
            // The row is located by TempKey, so that key must be unique per row for the right grid
            // row to refresh.
            await Grid.SetRowDataAsync(item.TempKey, item);
        }
        #endregion

    }
}
