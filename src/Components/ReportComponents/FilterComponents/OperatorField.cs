/*
 * Renders a quantity filter with an operator dropdown and a nullable integer box side by side,
 * two-way bindable through Operator/OperatorChanged and Qty/QtyChanged. The dropdown lists the
 * entries of Operators, stores the chosen entry's Id as a byte and shows its Type text. User edits
 * go through each inner component's ValueChanged into the matching property setter, which stores
 * the value and raises the parent's callback only when the value differs. Labels go through
 * Translate, which switches to the Lang table when the injected language code is Arabic.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Components.ReportComponents.FilterComponents
{
    public class OperatorField : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex gap-4");

            // The generic arguments make the bound value a byte, the operator Id, and each list
            // item a CustomOperator. The builder's sequence numbers are fixed literals so Blazor's
            // diff can match frames between renders.
            builder.OpenComponent<SfDropDownList<byte, CustomOperator>>(2);
            builder.AddAttribute(3, "Placeholder", Translate("Operators"));
            builder.AddAttribute(4, "DataSource", (IEnumerable<CustomOperator>)Operators);
            builder.AddAttribute(5, "Value", Operator);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<byte>(this, value => Operator = value));
            // ValueExpression points the dropdown at Operator, which completes the Value,
            // ValueChanged and ValueExpression set that two-way binding uses.
            builder.AddAttribute(7, "ValueExpression", (Expression<Func<byte>>)(() => Operator));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(dropDownBuilder =>
            {
                // Maps each item's Id to the stored value and its Type to the shown text, so
                // picking "Greater Than or Equal" sets Operator to 2.
                dropDownBuilder.OpenComponent<DropDownListFieldSettings>(9);
                dropDownBuilder.AddAttribute(10, "Value", "Id");
                dropDownBuilder.AddAttribute(11, "Text", "Type");
                dropDownBuilder.CloseComponent();
                dropDownBuilder.AddMarkupContent(12, "\n        ");

                // The item and value templates show the translated Type, both in the open list and
                // in the closed box.
                dropDownBuilder.OpenComponent<DropDownListTemplates<CustomOperator>>(13);
                dropDownBuilder.AddAttribute(14, "ItemTemplate", (RenderFragment<CustomOperator>)(context => itemBuilder =>
                {
                    itemBuilder.OpenElement(15, "span");
                    itemBuilder.AddContent(16, Translate(context.Type));
                    itemBuilder.CloseElement();
                }));
                dropDownBuilder.AddAttribute(17, "ValueTemplate", (RenderFragment<CustomOperator>)(context => valueBuilder =>
                {
                    valueBuilder.OpenElement(18, "span");
                    valueBuilder.AddContent(19, Translate(context.Type));
                    valueBuilder.CloseElement();
                }));
                dropDownBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(20, "\n    ");

            builder.OpenComponent<SfNumericTextBox<int?>>(21);
            builder.AddAttribute(22, "Placeholder", Translate("Qty"));
            builder.AddAttribute(23, "Value", Qty);
            builder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Qty = value));
            builder.AddAttribute(25, "ValueExpression", (Expression<Func<int?>>)(() => Qty));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private int? qty
        {
            get; set;
        }

        private byte _operator { get; set; }

        [Parameter]
        public int? Qty
        {
            get => qty;
            // The equality check stops a parent that passes the same Qty back on re-render from
            // firing QtyChanged again. The callback is started but not awaited.
            set
            {
                if (qty == value)
                {
                    return;
                }
                qty = value;
                QtyChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<int?> QtyChanged { get; set; }

        [Parameter]
        public byte Operator
        {
            get => _operator;
            // Uses the same guard as Qty: only a real change is stored and sent to
            // OperatorChanged, without awaiting. The default 0 matches no Id in Operators.
            set
            {
                if (value == _operator)
                    return;

                _operator = value;
                OperatorChanged.InvokeAsync(value);
                return;
            }
        }

        [Parameter]
        public EventCallback<byte> OperatorChanged { get; set; }

        /// <summary>
        /// Lowercases the language code, so "AR" also selects the Lang lookup. Any other code
        /// returns the key itself, which is the English text.
        /// </summary>
        string Translate(string key)
        {
            if (languageHelper.LangCode.ToLower() == "ar")
            {
                return Lang.GetValueOrDefault(key);
            }
            else
            {
                return key;
            }
        }
        [Inject] LanguageHelper languageHelper { get; set; }
        /// <summary>
        /// Operator choices in display order. Ids 1 to 6 are the values Operator holds and
        /// OperatorChanged delivers.
        /// </summary>
        public List<CustomOperator> Operators = new()
        {
            new ()
            {
                Type = "Greater Than",
                Id=1
            },
            new ()
            {
                Type = "Greater Than or Equal",
                Id=2
            },
            new ()
            {
                Type = "Equal",
                Id=3
            },
            new ()
            {
                Type = "Not Equal",
                Id=4
            },
            new ()
            {
                Type = "Less Than",
                Id=5
            },
            new ()
            {
                Type = "Less Than or Equal",
                Id=6
            }
        };
        /// <summary>
        /// Arabic texts keyed by the English strings Translate receives: both placeholders and
        /// every Type in Operators.
        /// </summary>
        public Dictionary<string, string> Lang { get; set; } = new Dictionary<string, string>()
        {
            {"Operators","عمليات" },
            {"Qty","الكمية" },

            {"Greater Than","أكثر من" },
            {"Greater Than or Equal","أكبر من أو يساوي" },
            {"Equal","يساوي" },
            {"Not Equal","لا يساوي" },
            {"Less Than","أقل من" },
            {"Less Than or Equal","اصغر من أو يساوي" },
        };
    }
}
