/*
 * Wraps a Syncfusion SfTextBox bound to a string Value that is limited to MaxLength characters. In
 * multiline mode it also shows the current length against MaxLength. Each keystroke goes through
 * OnInputHandler, which writes Value, and the Value setter raises ValueChanged only when the text
 * actually changes, so the parent's binding sees one notification per change. OnInput and OnChange
 * are passed on to the caller.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.Input
{
    public class MdTextBox : ComponentBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The multiline branch passes no ValueChanged or CssClass to SfTextBox, so there Value
			// is updated only through OnInputHandler.
			if (Multiline)
			{
				builder.OpenElement(0, "div");
				builder.AddAttribute(1, "class", "txt_box");
				builder.AddAttribute(2, "b-7hg4xsz6i9");
				builder.OpenElement(3, "span");
				builder.AddAttribute(4, "class", "word_count " + languageHelper.dir);
				builder.AddAttribute(5, "b-7hg4xsz6i9");
				// For a 12-character value with the default MaxLength this renders "12 / 100". A
				// null Value shows nothing before the slash.
				builder.AddContent(6, Value?.Length);
				builder.AddContent(7, " / ");
				builder.AddContent(8, MaxLength);
				builder.CloseElement();
				builder.OpenComponent<SfTextBox>(10);
				builder.AddComponentParameter(11, "Multiline", true);
				builder.AddComponentParameter(12, "Enabled", Enabled);
				builder.AddComponentParameter(13, "Placeholder", Placeholder);
				builder.AddComponentParameter(14, "OnInput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputHandler));
				builder.AddComponentParameter(15, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
				builder.AddComponentParameter(16, "Value", Value);
				builder.AddComponentParameter(17, "maxlength", MaxLength);
				builder.CloseComponent();
				builder.CloseElement();
				return;
			}
			builder.OpenComponent<SfTextBox>(18);
			builder.AddComponentParameter(19, "Enabled", Enabled);
			builder.AddComponentParameter(20, "CssClass", CssClass);
			builder.AddComponentParameter(21, "Placeholder", Placeholder);
			builder.AddComponentParameter(22, "OnInput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputHandler));
			builder.AddComponentParameter(23, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
			builder.AddComponentParameter(24, "maxlength", MaxLength);
			builder.AddComponentParameter(25, "Value", Value);
			// The change is written through the Value property, so an edit in the inner box also
			// reaches this component's own ValueChanged.
			builder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => Value = value));
			builder.AddComponentParameter(27, "ValueExpression", (Expression<Func<string>>)(() => Value));
			builder.CloseComponent();
		}
		[Inject]
		public LanguageHelper languageHelper { get; set; }
		string _value { get; set; } = string.Empty;
		[Parameter]
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Equal values return early, so setting the same text again raises no
				// ValueChanged.
				if (_value == value)
					return;
				_value = value;
				ValueChanged.InvokeAsync(_value);
			}
		}
		[Parameter]
		public EventCallback<string> ValueChanged { get; set; }
		[Parameter]
		public bool Enabled { get; set; } = true;
		[Parameter]
		public int MaxLength { get; set; } = 100;
		[Parameter]
		public string Placeholder { get; set; } = string.Empty;
		[Parameter]
		public string CssClass { get; set; } = string.Empty;
		[Parameter]
		public EventCallback OnInput { get; set; } = EventCallback.Empty;
		[Parameter]
		public bool Multiline { get; set; } = false;
		[Parameter]
		public EventCallback<ChangeEventArgs> OnChange { get; set; }
		public void OnInputHandler(ChangeEventArgs args)
		{
			// A null event or a null value becomes an empty string, so input never sets Value to
			// null.
			Value = args?.Value?.ToString() ?? string.Empty;
			OnInput.InvokeAsync();
		}
	}
}
