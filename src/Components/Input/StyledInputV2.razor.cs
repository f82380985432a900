/*
 * An input that registers itself in a cascaded list so a parent can validate every input. Validate
 * runs each regex rule against the current value and marks the input valid only when every rule
 * matches.
 */
using System.Text.RegularExpressions;
using GaldaTra.Common.Extensions;

namespace GaldaTra.Common.Components.Input;

public partial class StyledInputV2
{
    private string _value { get; set; } = string.Empty;

    [CascadingParameter]
    public List<StyledInputV2> Inputs { get; set; }
    [Parameter]
    public IEnumerable<Validation> Validations { get; set; } = new List<Validation>();
    [Parameter]
    public InputType Type { get; set; } = new();
    [Parameter]
    public bool isDisabled { get; set; } = false;
    [Parameter]
    public string Label { get; set; }
    [Parameter]
    public Dictionary<string, string> langDictionary { get; set; } =
        new Dictionary<string, string>();
    [Parameter]
    public RenderFragment? Template { get; set; }
    [Parameter]
    public bool Required { get; set; } = false;
    [Parameter]
    public EventCallback OnChange { get; set; }
    [Parameter]
    public string Value { get { return _value; } set { if (_value == value) return; _value = value; ValueChanged.InvokeAsync(value); } }
    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }
    public bool IsValid { get; set; } = true;

    protected override void OnInitialized()
    {
        // The cascading list must be supplied, otherwise Add throws; each instance adds itself
        // once on initialization.
        Inputs.Add(this);
    }

    public void Validate()
    {
        foreach (var validation in Validations)
        {
            validation.Validate(Value);
        }

        // Every rule runs before this check, so each rule's own state is refreshed; an empty rule
        // set counts as valid.
        IsValid = Validations.All(v => v.IsValid);
        StateHasChanged();
    }

    public class Validation
    {
        public string ValidationMessage { get; set; } = string.Empty;
        public string Regex { get; set; } = string.Empty;
        bool _isValid { get; set; } = true;
        public bool IsValid { get { return _isValid; } }
        public bool Validate(string Value)
        {
            // Match finds the pattern anywhere in the value unless it is anchored, e.g. "\d"
            // accepts "a1".
            Regex regex = new Regex(Regex);
            _isValid = regex.Match(Value).Success;
            return IsValid;
        }
    }
}
