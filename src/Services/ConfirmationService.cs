/*
 * Holds the state of one confirmation prompt, shared between the code that asks and the component
 * that displays it. ShowConfirmation fills in the text and either one callback or a list of named
 * choices, then raises OnShowConfirmation so the subscriber can read the properties.
 * InvokeConfirmation runs the stored callback or a given one.
 */
using GaldaTra.Common.Interfaces;

namespace GaldaTra.Common.Services
{
	public class ConfirmationService
	{
		public string Message { get; private set; } = string.Empty;
		public string Title { get; private set; } = string.Empty;
		public string ConfirmButtonString { get; private set; } = string.Empty;
		public string CancelButtonString { get; private set; } = string.Empty;

		public Action? OnShowConfirmation { get; set; }

		private Func<Task>? OnConfirm { get; set; }
		public IEnumerable<FunctionsToChoose>? OnConfirmList { get; private set; }


		public void ShowConfirmation(Func<Task> OnConfirm, string message = "Are you sure to continue?", string title = "", string confirmButtonString = "Confirm", string cancelButtonString = "Cancel")
		{
			Message = message;
			Title = title;
			ConfirmButtonString = confirmButtonString;
			CancelButtonString = cancelButtonString;
			this.OnConfirm = OnConfirm;
			// With no subscriber, the properties are still set but nothing is notified.
			OnShowConfirmation?.Invoke();
		}

		public void ShowConfirmation(IEnumerable<FunctionsToChoose> OnConfirm, string message = "Choose an option", string title = "Confirm dialog")
		{
			Message = message;
			Title = title;
			// Leaves OnConfirm and both button labels as an earlier call set them, just as the
			// first overload leaves OnConfirmList untouched.
			OnConfirmList = OnConfirm;
			OnShowConfirmation?.Invoke();
		}

		public async Task InvokeConfirmation()
		{
			if (OnConfirm is not null)
			{
				await OnConfirm();
			}
		}

		public async Task InvokeConfirmation(Func<Task> func)
		{

			await func();
		}

		public class FunctionsToChoose
		{
			public string FunctionName { get; set; } = string.Empty;
			public Func<Task>? Function { get; set; }
		}
	}
}
