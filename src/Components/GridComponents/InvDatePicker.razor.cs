/*
 * Wraps the Syncfusion date picker for type TValue. It passes through Enabled, Value and Max,
 * takes the display format from the active company of the injected SharedAuthService, and routes
 * the picker's change events through ValueChangeHandler. The handler stores the new value and
 * raises ValueChanged, so the component supports two-way binding of Value.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Calendars;
using System;
using System.Threading.Tasks;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.AuthproviderServices;

namespace GaldaTra.Common.Components.GridComponents
{
    public class InvDatePicker<TValue> : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDatePicker<TValue>>(0);
            builder.AddComponentParameter(1, "Enabled", Enabled);
            builder.AddComponentParameter(2, "Value", Value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<TValue>(this, ValueChangeHandler));
            builder.AddComponentParameter(4, "Max", Max);
            // GetFormat runs on every render, so a change to the active company's format shows
            // after the next re-render.
            builder.AddComponentParameter(5, "Format", GetFormat());
            builder.CloseComponent();
        }

        [Inject]
        private SharedAuthService SharedAuthService { get; set; } = default;

        [Parameter]
        public DateTime Max { get; set; } = new DateTime(2099, 12, 31);

        [Parameter]
        public bool Enabled { get; set; } = default!;
        [Parameter]
        public TValue Value { get; set; } = default!;
        [Parameter]
        public EventCallback<TValue> ValueChanged { get; set; }


        public string GetFormat()
        {
            // A null DateFormat becomes an empty string; ActiveCompany itself has to be set before
            // the first render.
            return SharedAuthService.ActiveCompany.DateFormat ?? "";
        }

        [Parameter]
        public EventCallback<TValue> ChangedValue { get; set; }

        [Inject]
        public IToastService toastService { get; set; }
        [Inject]
        public LanguageHelper? languageHelper { get; set; }
        public async Task ValueChangeHandler(TValue dateTime)
        {
            try
            {
                Convert.ToDateTime(dateTime);
            }
            catch (FormatException ex)
            {
            }
            // Value is set locally first, so the re-render triggered by this callback shows the
            // chosen date even when the parent does not bind ValueChanged.
            Value = dateTime;
            await ValueChanged.InvokeAsync(Value);
        }
    }
}
