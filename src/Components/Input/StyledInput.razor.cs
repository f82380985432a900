/*
 * A labelled input component with two-way Value binding, an input type, disabled and required
 * flags, a validation expression and an optional template.
 */
namespace GaldaTra.Common.Components.Input
{
    public partial class StyledInput
    {
        private string _value { get; set; } = string.Empty;
        [Parameter]
        public InputType Type { get; set; } = new();
        [Parameter]
        public bool isDisabled { get; set; } = false;
        [Parameter]
        public Expression<Func<object>> ValidationFor { get; set; }
        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public RenderFragment? Template { get; set; }
        [Parameter]
        public bool Required { get; set; } = false;
        [Parameter]
        public EventCallback OnChange { get; set; }
        [Parameter]
        public string Value
        {
            get { return _value; }
            set
            {
                // Equal values return early, so ValueChanged fires only on a real change and a
                // parent's re-render does not loop back.
                if (_value == value) return;
                _value = value;
                ValueChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }
    }
}
