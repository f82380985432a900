/*
 * A string input whose Typing CSS state tracks focus and content: focus or a non-empty value sets
 * it, and blurring an empty field clears it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace GaldaTra.Common.Components.Input
{
	public partial class StyledInput2 : InputBase<string>
	{
		public string Typing { get; set; } = "";
		public bool ShowPassword { get; set; }
		[Parameter]
		public string InputType { get; set; } = string.Empty;
		[Parameter, EditorRequired]
		public Expression<Func<string>> ValidationFor { get; set; }
		[Parameter]
		public string Label { get; set; }
		[Parameter]
		public bool IsRtl { get; set; }
		public string Rtl
		{
			get
			{
				if (IsRtl)
				{
					return "rtl";
				}
				return "";
			}
		}
		protected override void OnParametersSet()
		{
			// A value arriving from the parent sets the typing state; an emptied value does not
			// clear it here.
			if (!string.IsNullOrEmpty(CurrentValue))
			{
				Typing = "typing";
			}
		}
		protected override bool TryParseValueFromString(string? value, out string result, out string? validationErrorMessage)
		{
			// Parsing always succeeds and passes the text through unchanged.
			result = value;
			validationErrorMessage = null;
			return true;
		}

		public void HandleFocus()
		{
			Typing = "typing";
		}
		public void HandleDeFocus()
		{
			if (string.IsNullOrEmpty(CurrentValue))
				Typing = "";
		}
	}
}
