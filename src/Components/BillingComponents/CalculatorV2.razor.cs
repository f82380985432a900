/*
 * Renders a modal, draggable Syncfusion dialog that holds a keypad calculator, built in code with
 * RenderTreeBuilder, with its CSS written as a style block after the dialog. Button clicks and key
 * presses both go to Display, del, allClear and Calculate. These edit the Calc expression string
 * and the Result text shown above it, and Calculate passes Calc to DataTable.Compute. Focus
 * handlers call a JavaScript Focus function on the root div so that keystrokes keep reaching
 * HandleKeyDown while the dialog is visible. Closing the dialog clears both strings and reports
 * false through VisibleChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;
using System.Data;
using System.Linq;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Components.BillingComponents
{
    public class CalculatorV2 : ComponentBase
    {
        /// <summary>
        /// Raw string literal of CSS that BuildRenderTree adds as markup. The calc class goes to
        /// the dialog's CssClass, and the other classes match those set in BuildCalculatorBody and
        /// AddButton.
        /// </summary>
        private const string CalculatorStyle = """
            <style>

                .calc {
                    border-radius: 15px;
                }

                    .calc .e-dlg-content {
                        border-radius: 0 0 15px 15px;
                    }

                .calc-body {
                    width: 300px;
                    background-color: #243441;
                    backdrop-filter: blur(10px);
                    border-radius: 15px;
                    padding: 40px 30px;
                    font-family: 'Montserrat', sans-serif;
                }


                .result-display {
                    color: white;
                    background-color: #13181d25;
                    padding: 20px;
                    text-align: right;
                    border-radius: 10px;
                    overflow: hidden;
                }

                    .calc-display h3,
                    .result-display h1 {
                        margin: 0;
                        font-weight: 300;
                    }

                .calc-display {
                    display: flex;
                    justify-content: end;
                    align-items: center;
                    background-color: #13181d25;
                    color: white;
                    height: 50px;
                    padding: 0 12px;
                    text-align: right;
                    margin-top: 20px;
                    border-radius: 10px;
                    overflow: hidden;
                }

                .btn-wrap {
                    margin-top: 10px;
                    display: flex;
                    justify-content: space-around;
                    flex-wrap: wrap;
                    align-items: center;
                }

                .btn {
                    padding: 10px;
                    height: 55px;
                    width: 55px;
                    font-size: medium;
                    color: rgb(191, 191, 191);
                    background-color: #243441;
                    border: none;
                    outline: none;
                    margin-top: 10px;
                    border-radius: 10px;
                    box-shadow: 0px 8px 15px rgba(0, 0, 0, 0.2);
                    transition: all 0.1s ease 0s;
                    cursor: pointer;
                }

                    .btn:hover {
                        background-color: #212b33;
                        color: white;
                    }

                    .btn:active {
                        background-color: #13181d;
                        box-shadow: none;
                    }

                .btn-orange {
                    color: #ED802E;
                }

                .btn-lg {
                    width: 120px;
                    background-color: #ED802E;
                    color: #243441;
                }

                    .btn-lg:hover {
                        background-color: #e3741f;
                    }

            </style>
            """;

        /// <summary>
        /// Two-way bindable visibility, which SetFocusAsync checks before it calls into JavaScript.
        /// </summary>
        [Parameter]
        public bool Visible { get; set; }

        [Parameter]
        public EventCallback<bool> VisibleChanged { get; set; }

        [Inject]
        public DictionaryService dictionaryService { get; set; }

        [Inject]
        public IJSRuntime jSRuntime { get; set; }

        /// <summary>
        /// Asks the parent to show the dialog. The callback is not awaited, so the method can
        /// return before the parent has handled it.
        /// </summary>
        public void ChangeVisibility()
        {
            VisibleChanged.InvokeAsync(true);
        }

        /// <summary>
        /// Optional parent handler. HandleKeyDownEvent forwards every key press to it before the
        /// calculator acts on the key.
        /// </summary>
        [Parameter]
        public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; } = EventCallback<KeyboardEventArgs>.Empty;
        /// <summary>
        /// Text of the upper h1 display: the last evaluated number or an error message. allClear
        /// and Close reset it to "0".
        /// </summary>
        public string Result { get; set; } = "0";

        /// <summary>
        /// Expression being typed, shown in the lower h3 display and passed unchanged to
        /// DataTable.Compute by Calculate.
        /// </summary>
        public string Calc { get; set; } = string.Empty;
        private ElementReference CalculatorInput;

        /// <summary>
        /// Set true on focus-in and by SetFocusAsync, and false on focus-out.
        /// </summary>
        private bool hasFocus = false;

        /// <summary>
        /// Sequence numbers are fixed per call site so the renderer can match frames across
        /// renders. The style markup at 9 is a sibling of the dialog, not part of its content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "Width", "325px");
            builder.AddComponentParameter(2, "IsModal", true);
            builder.AddComponentParameter(3, "AllowDragging", true);
            builder.AddComponentParameter(4, "ShowCloseIcon", true);
            builder.AddComponentParameter(5, "CssClass", "calc");
            builder.AddComponentParameter(6, "Visible", Visible);
            // Visibility changes made by the dialog itself only update the local Visible property.
            // The parent learns of a close through Close, which is wired to OnClose below.
            builder.AddComponentParameter(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => Visible = value));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogEvents>(0);
                dialog.AddComponentParameter(1, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, Close));
                dialog.CloseComponent();
                dialog.OpenComponent<DialogTemplates>(2);
                dialog.AddAttribute(3, "Header", (RenderFragment)(header =>
                {
                    // Header text is read from the dictionary service's chosen dictionary under
                    // the key Calculator.
                    header.AddContent(0, dictionaryService.ChosenDictionary["Calculator"]);
                }));
                dialog.AddAttribute(4, "Content", (RenderFragment)BuildCalculatorBody);
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(9, CalculatorStyle);
        }

        private void BuildCalculatorBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "calc-body");
            // Whenever focus leaves the div or an element inside it, OnFocusOutAsync asks
            // JavaScript to focus the div again, so key presses keep reaching onkeydown.
            builder.AddAttribute(2, "onfocusin", EventCallback.Factory.Create<FocusEventArgs>(this, OnFocusIn));
            builder.AddAttribute(3, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, OnFocusOutAsync));
            builder.AddAttribute(4, "id", "Calculator");
            // tabindex 0 makes the div focusable, which both the JavaScript Focus call and the
            // keydown handler rely on.
            builder.AddAttribute(5, "tabindex", "0");
            builder.AddAttribute(6, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            // Keeps a reference to the rendered root div in CalculatorInput.
            builder.AddElementReferenceCapture(7, element => CalculatorInput = element);

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "result-display");
            builder.OpenElement(10, "h1");
            builder.AddAttribute(11, "id", "result-display");
            builder.AddContent(12, Result);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "calc-display");
            builder.OpenElement(15, "h3");
            builder.AddAttribute(16, "id", "calc-display");
            builder.AddContent(17, Calc);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "btn-wrap");
            // AC clears both strings, while C removes only the last character of Calc. The ÷ and x
            // buttons append / and *, the operator forms that DataTable.Compute reads.
            AddButton(builder, 20, "btn btn-orange", "AC", allClear);
            AddButton(builder, 21, "btn btn-orange", "C", del);
            // % is passed through as the DataTable expression modulus operator, so 10%3 evaluates
            // to 1.
            AddButton(builder, 22, "btn btn-orange", "%", () => Display('%'));
            AddButton(builder, 23, "btn btn-orange", "\u00F7", () => Display('/'));
            AddButton(builder, 24, "btn", "7", () => Display('7'));
            AddButton(builder, 25, "btn", "8", () => Display('8'));
            AddButton(builder, 26, "btn", "9", () => Display('9'));
            AddButton(builder, 27, "btn btn-orange", "x", () => Display('*'));
            AddButton(builder, 28, "btn", "4", () => Display('4'));
            AddButton(builder, 29, "btn", "5", () => Display('5'));
            AddButton(builder, 30, "btn", "6", () => Display('6'));
            AddButton(builder, 31, "btn btn-orange", "-", () => Display('-'));
            AddButton(builder, 32, "btn", "1", () => Display('1'));
            AddButton(builder, 33, "btn", "2", () => Display('2'));
            AddButton(builder, 34, "btn", "3", () => Display('3'));
            AddButton(builder, 35, "btn btn-orange", "+", () => Display('+'));
            AddButton(builder, 36, "btn", "0", () => Display('0'));
            AddButton(builder, 37, "btn", ".", () => Display('.'));
            AddButton(builder, 38, "btn btn-lg", "=", Calculate);
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Each button gets its own region at the given sequence, so the inner sequence numbers 0
        /// to 3 repeat for every button without clashing with the caller's numbering.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int sequence, string cssClass, string text, Action onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            // An EventCallback created with this as receiver re-renders the component after the
            // click, so handlers such as allClear and Calculate need no StateHasChanged.
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(2, "class", cssClass);
            builder.AddContent(3, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        public void OnFocusIn(FocusEventArgs e)
        {
            hasFocus = true;
        }

        /// <summary>
        /// Any failure of the refocus call, including the exception that SetFocusAsync rethrows, is
        /// swallowed here, so a focus-out never surfaces an error.
        /// </summary>
        public async Task OnFocusOutAsync(FocusEventArgs e)
        {
            hasFocus = false;
            try
            {
                await SetFocusAsync();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Does nothing while hidden. Otherwise it calls the JavaScript Focus function with the
        /// root div's id, Calculator, and rethrows any exception to its caller.
        /// </summary>
        public async Task SetFocusAsync()
        {
            if (!Visible)
            {
                return;
            }

            hasFocus = true;
            try
            {
                await jSRuntime.InvokeVoidAsync("Focus", "Calculator");
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Forwards the raw key event only when the parent has bound a handler.
        /// </summary>
        public async Task HandleKeyDownEvent(KeyboardEventArgs args)
        {
            if (OnKeyDown.HasDelegate)
            {
                await OnKeyDown.InvokeAsync(args);
            }
        }

        /// <summary>
        /// Invoked through the dialog's OnClose. It clears the expression and resets the result so
        /// the next opening starts at "0", then reports false to the parent without awaiting.
        /// </summary>
        public void Close()
        {
            Calc = string.Empty;
            Result = "0";
            VisibleChanged.InvokeAsync(false);
        }

        private bool IsOperator(char value)
        {
            return new[] { '+', '-', '*', '/' }.Contains(value);
        }

        public void allClear()
        {
            Calc = string.Empty;
            Result = "0";
        }

        /// <summary>
        /// Removes one trailing character, so "12+3" becomes "12+". An empty Calc is left as it is,
        /// and Result is not touched.
        /// </summary>
        public void del()
        {
            if (Calc.Length > 0)
            {
                Calc = Calc.Substring(0, Calc.Length - 1);
                StateHasChanged();
            }
        }

        /// <summary>
        /// On an empty expression only a digit or a leading + or - is accepted, so pressing * first
        /// changes nothing. Once Calc has text, every character is appended; for example, "5"
        /// followed by * gives "5*". Repeated operators or dots are not checked here, and Calculate
        /// reports any parse error.
        /// </summary>
        public void Display(char value)
        {
            var charArray = Calc.ToCharArray();
            if (charArray.Length == 0)
            {
                if (value == '+' || value == '-' || char.IsDigit(value))
                {
                    Calc += value;
                }
            }
            else
            {
                Array.Resize(ref charArray, charArray.Length + 1);
                charArray[charArray.Length - 1] = value;
                Calc = new string(charArray);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Writes the evaluated number, or the exception message when evaluation fails, into
        /// Result, and leaves Calc in place. For example, "7+8*2" gives 23 because * binds tighter
        /// than +.
        /// </summary>
        void Calculate()
        {
            try
            {
                string expression = Calc;
                double result = EvaluateExpression(expression);
                Result = result.ToString();
            }
            catch (Exception ex)
            {
                Result = ex.Message;
            }
        }

        /// <summary>
        /// DataTable.Compute parses the string with DataColumn expression syntax and a null filter,
        /// and the returned object is converted to double.
        /// </summary>
        double EvaluateExpression(string expression)
        {
            return Convert.ToDouble(new DataTable().Compute(expression, null));
        }

        private bool IsOperator(string value)
        {
            return value == "+" || value == "-" || value == "*" || value == "/";
        }

        /// <summary>
        /// The parent handler runs first. Digits, the dot, the four operators, Enter and Backspace
        /// are acted on: Enter evaluates, Backspace deletes one character, and the rest go to
        /// Display as their first character. % can only be entered through its button.
        /// </summary>
        private async Task HandleKeyDown(KeyboardEventArgs e)
        {
            await HandleKeyDownEvent(e);
            var key = e.Key;

            if (char.IsDigit(key, 0) || key == "." || IsOperator(key) || key == "Enter" || key == "Backspace")
            {
                switch (key)
                {
                    case "Enter":
                        Calculate();
                        break;
                    case "Backspace":
                        del();
                        break;
                    default:
                        Display(key[0]);
                        break;
                }
            }
        }
    }
}
