// Stand-in for Syncfusion Blazor (not the real package): date picker and date range picker, as
// plain date inputs bound two-way.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Inputs;

namespace Syncfusion.Blazor.Calendars
{
    public enum CalendarView { Month, Year }

    public class SfDatePicker<TValue> : SfInputTextBase<TValue>
    {
        [Parameter] public DateTime Min { get; set; } = new(1900, 1, 1);
        [Parameter] public DateTime Max { get; set; } = new(2099, 12, 31);
        [Parameter] public string Format { get; set; }
        [Parameter] public CalendarView Start { get; set; }
        [Parameter] public CalendarView Depth { get; set; }

        private bool MonthOnly => Depth == CalendarView.Year || Start == CalendarView.Year;

        private async Task Changed(ChangeEventArgs e)
        {
            var text = e.Value?.ToString();
            object date = null;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
                date = d < Min ? Min : d > Max ? Max : d;
            await SetValue((TValue)DataOperations.Convert(date, typeof(TValue)));
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var value = DataOperations.Convert(Value, typeof(DateTime?)) as DateTime?;
            RenderInput(b, "e-date-wrapper", MonthOnly ? "month" : "date", value?.ToString(MonthOnly ? "yyyy-MM" : "yyyy-MM-dd", CultureInfo.InvariantCulture), i =>
            {
                i.AddAttribute(22, "min", Min.ToString(MonthOnly ? "yyyy-MM" : "yyyy-MM-dd", CultureInfo.InvariantCulture));
                i.AddAttribute(23, "max", Max.ToString(MonthOnly ? "yyyy-MM" : "yyyy-MM-dd", CultureInfo.InvariantCulture));
                // Format only lands in a data attribute here, so the browser's own date input
                // decides how the date is shown, whereas the real picker displays and parses the
                // value in this format.
                if (Format != null) i.AddAttribute(24, "data-format", Format);
                i.AddAttribute(25, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Changed));
            });
        }
    }

    /// <summary>Two date inputs (start and end), each bound two-way.</summary>
    public class SfDateRangePicker<TValue> : SfBaseComponent
    {
        [CascadingParameter] private EditContext EditContext { get; set; }
        [Parameter] public TValue StartDate { get; set; }
        [Parameter] public EventCallback<TValue> StartDateChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> StartDateExpression { get; set; }
        [Parameter] public TValue EndDate { get; set; }
        [Parameter] public EventCallback<TValue> EndDateChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> EndDateExpression { get; set; }
        [Parameter] public DateTime Min { get; set; } = new(1900, 1, 1);
        [Parameter] public DateTime Max { get; set; } = new(2099, 12, 31);
        /// <summary>
        /// Format is never read in this stub, while the real range picker uses it to display both
        /// dates.
        /// </summary>
        [Parameter] public string Format { get; set; }

        private async Task Set(bool start, object text)
        {
            object date = DateTime.TryParse(text?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
                ? (d < Min ? Min : d > Max ? Max : d) : null;
            var value = (TValue)DataOperations.Convert(date, typeof(TValue));
            if (start) { StartDate = value; await StartDateChanged.InvokeAsync(value); }
            else { EndDate = value; await EndDateChanged.InvokeAsync(value); }
            var expression = start ? StartDateExpression : EndDateExpression;
            if (expression != null) EditContext?.NotifyFieldChanged(FieldIdentifier.Create(expression));
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "span", "e-input-group e-date-range-wrapper");
            foreach (var start in new[] { true, false })
            {
                var value = DataOperations.Convert(start ? StartDate : EndDate, typeof(DateTime?)) as DateTime?;
                b.OpenElement(12, "input");
                b.AddAttribute(13, "type", "date");
                b.AddAttribute(14, "class", start ? "e-input e-start-date" : "e-input e-end-date");
                b.AddAttribute(15, "min", Min.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                b.AddAttribute(16, "max", Max.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                b.AddAttribute(17, "value", value?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                b.AddAttribute(18, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Set(start, e.Value)));
                b.CloseElement();
            }
            b.CloseElement();
        }
    }
}
