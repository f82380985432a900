/*
 * A string input whose button click reaches the search callback as a synthetic Enter key press, so
 * one handler serves both keyboard and button searches.
 */
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.Input
{
	public partial class SearchBar : InputBase<string>
	{
		[Parameter]
		public EventCallback<KeyboardEventArgs> HandleSearch { get; set; }

		[Inject]
		LanguageHelper LanguageHelper { get; set; }
		public string Search
		{
			get
			{
				if (LanguageHelper.IsRTL)
					return "بحث";
				else
					return "Search";
			}
		}

		protected override bool TryParseValueFromString(string? value, out string result, out string? validationErrorMessage)
		{
			// Parsing never fails: null becomes an empty string and no validation message is set.
			result = value ?? string.Empty;
			validationErrorMessage = null;
			return true;
		}

		public async Task HandleButtonClick()
		{
			KeyboardEventArgs keyboardEventArgs = new KeyboardEventArgs();
			keyboardEventArgs.Code = "Enter";
			await HandleSearch.InvokeAsync(keyboardEventArgs);
		}
	}
}
