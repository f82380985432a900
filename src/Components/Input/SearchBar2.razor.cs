/*
 * A debounced search box: each input restarts a 500 ms delay before the search callback gets the
 * current value. Value and ValueChanged support two-way binding, and the placeholder has a
 * direction-dependent default.
 */
namespace GaldaTra.Common.Components.Input;

using System.Threading;
using GaldaTra.Common.Helper;

public partial class SearchBar2
{
    private string _value { get; set; }

    [Parameter]
    public string Value
    {
        get { return _value; }
        set
        {
            // Returning on equal values keeps a parent's re-render from echoing the same value
            // back through ValueChanged.
            if (_value == value) return;
            _value = value;
            ValueChanged.InvokeAsync(value);
        }
    }

    [Parameter]
	public string PlaceHolder
    {
		// A null or empty placeholder falls back to the default text.
		get {
			if (string.IsNullOrEmpty(_placeHolder))
			{
				return DefaultPlaceHolder;
			}
			return _placeHolder;
		}
		set {
			// Setting the same value again returns early; null is compared safely.
			if (string.Equals(value, _placeHolder)) return;
			_placeHolder = value;
		}
	}
	
	private string _placeHolder { get; set; } = string.Empty;
	[Inject]
	LanguageHelper languageHelper { get; set; }
	private string DefaultPlaceHolder
    {
		get {
			if (languageHelper.IsRTL)
			return "أبحث...";
		else
			return"Search...";
        }
    }
    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public EventCallback<string> HandleSearch { get; set; }

    [Parameter]
    public EventCallback<string> OnChange { get; set; }
    public CancellationTokenSource cts { get; set; }
 
    public async Task AfterInput()
    {
        // Cancelling the earlier token ends that call's pending delay before its search, so only
        // the last input within 500 ms searches.
        cts?.Cancel();
        cts = new CancellationTokenSource();
        await Task.Delay(500, cts.Token);
        await HandleSearch.InvokeAsync(Value);
    }

    public void OnChangeHandler()
    {
        OnChange.InvokeAsync(Value);
    }
}
