/*
 * Wraps the Syncfusion numeric text box for a numeric TValue without spin buttons. Min and Max
 * default to the full range of the type, and value changes are passed back through ValueChanged
 * and OnChange. On the first focus of an instance it calls the onTextFocus script function with
 * its ID. GetNumericValue supplies the range limits and unwraps nullable types.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace GaldaTra.Common.Components.GridComponents
{
    public class MdNumericTextBox<TValue> : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Step is zero of the underlying type, converted to TValue: for int? the underlying
            // int gives (int)0, which is then boxed into int?. Convert.ChangeType fails for a
            // nullable type itself, which is why the underlying type is used.
            TValue step = (TValue)Convert.ChangeType(0, Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue));

            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<TValue>>(0);
            builder.AddComponentParameter(1, "Step", step);
            builder.AddComponentParameter(2, "OnFocus", EventCallback.Factory.Create<FocusEventArgs>(this, FocusTextBox));
            builder.AddComponentParameter(3, "Value", Value);
            builder.AddComponentParameter(4, "Min", Min);
            builder.AddComponentParameter(5, "Max", Max);
            builder.AddComponentParameter(6, "ID", ID);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<TValue>(this, (TValue e) =>
            {
                // Value is stored locally before ValueChanged is raised, so the next render passes
                // the new value back to the text box even without a parent binding.
                Value = e;
                ValueChanged.InvokeAsync(e);
            }));
            builder.AddComponentParameter(8, "Enabled", Enabled);
            builder.AddComponentParameter(9, "ShowSpinButton", false);
            builder.AddComponentParameter(10, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this,
                (Microsoft.AspNetCore.Components.ChangeEventArgs e) => OnChange.InvokeAsync(e)));
            builder.CloseComponent();
        }

        [Parameter]
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Both defaults are computed per instance from TValue, for example int.MaxValue and
        /// int.MinValue for int or int?.
        /// </summary>
        [Parameter]
        public TValue Max { get; set; } = GetNumericValue<TValue>("MaxValue");

        [Parameter]
        public TValue Min { get; set; } = GetNumericValue<TValue>("MinValue");

        [Parameter]
        public string ID { get; set; }

        [Parameter]
        public EventCallback<Microsoft.AspNetCore.Components.ChangeEventArgs> OnChange { get; set; }

        [Parameter]
        public TValue Value { get; set; }

        [Parameter]
        public EventCallback<TValue> ValueChanged { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Set after the first successful script call and never reset, so later focus events on the
        /// same instance skip the script.
        /// </summary>
        private bool ElementFocused { get; set; }

        public async Task FocusTextBox()
        {
            try
            {
                if (!ElementFocused)
                {
                    // If the script call throws, the exception is swallowed and ElementFocused
                    // stays false, so the next focus tries again.
                    await JSRuntime.InvokeVoidAsync("onTextFocus", ID);
                    ElementFocused = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns the MinValue or MaxValue of int, double, byte, short, long or decimal, also for
        /// their nullable forms. Any other type or name gives default(T).
        /// </summary>
        public static T GetNumericValue<T>(string value)
        {
            // Unwrapping the nullable type lets int? map to the int limits.
            Type typeToUse = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // The name match ignores case, so "maxvalue" also selects the maximum.
            if (string.Equals(value, "MinValue", StringComparison.OrdinalIgnoreCase))
            {
                // The cast goes through object because a generic T cannot be cast directly from
                // int; boxing and then unboxing to T or T? succeeds because the underlying types
                // match.
                if (typeToUse == typeof(int))
                    return (T)(object)int.MinValue;
                if (typeToUse == typeof(double))
                    return (T)(object)double.MinValue;
                if (typeToUse == typeof(byte))
                    return (T)(object)byte.MinValue;
                if (typeToUse == typeof(short))
                    return (T)(object)short.MinValue;
                if (typeToUse == typeof(long))
                    return (T)(object)long.MinValue;
                if (typeToUse == typeof(decimal))
                    return (T)(object)decimal.MinValue;
            }
            else if (string.Equals(value, "MaxValue", StringComparison.OrdinalIgnoreCase))
            {
                if (typeToUse == typeof(int))
                    return (T)(object)int.MaxValue;
                if (typeToUse == typeof(double))
                    return (T)(object)double.MaxValue;
                if (typeToUse == typeof(byte))
                    return (T)(object)byte.MaxValue;
                if (typeToUse == typeof(short))
                    return (T)(object)short.MaxValue;
                if (typeToUse == typeof(long))
                    return (T)(object)long.MaxValue;
                if (typeToUse == typeof(decimal))
                    return (T)(object)decimal.MaxValue;
            }
            return default(T);
        }
    }
}
