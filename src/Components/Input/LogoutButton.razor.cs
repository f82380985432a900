/*
 * Renders a red MdButton with a sign-out icon and a label chosen from LanguageHelper.IsRTL. A
 * click stops internet-state monitoring and then asks AuthService to log out.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Components.Input
{
    public class LogoutButton : ComponentBase
    {
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MdButton>(0);
			builder.AddComponentParameter(1, "Confirm", true);
			builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create(this, Logout));
			builder.AddComponentParameter(3, "FontSize", 1.5);
			builder.AddComponentParameter(4, "IconClass", "fa-solid fa-sign-out");
			builder.AddComponentParameter(5, "Color", MdButton.Colors.Red);
			builder.AddAttribute(6, "ChildContent", (RenderFragment)(contentBuilder =>
			{
				// The Arabic label is used when the language is right-to-left and the English one
				// otherwise. The choice is made again on every render.
				contentBuilder.AddContent(7, LanguageHelper.IsRTL ? "الخروج" : "Log Out");
			}));
			builder.CloseComponent();
		}
		[Inject]
		public LanguageHelper LanguageHelper { get; set; }
		[Inject]
		public AuthService AuthService { get; set; }
		[Inject]
		public ConnectivityHelper _ConnectivityHelper { get; set; }
		/// <summary>
		/// Monitoring is stopped before the logout call, so it is no longer running while
		/// AuthService logs out.
		/// </summary>
		public async void Logout()
		{
			_ConnectivityHelper.StopMonitoringInternetState();
			await AuthService.Logout();	
		}
	}
}
