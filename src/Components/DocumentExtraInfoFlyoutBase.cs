/*
 * Code-behind for a flyout component that takes its open state, a DocumentImportsReq to display
 * and a close callback from its parent, and receives two localizers for text; it adds no behaviour
 * beyond the default initialization.
 */
using Microsoft.AspNetCore.Components;
using DevExpress.Blazor;
using MyApp.Common.Data.Projections;
using Microsoft.Extensions.Localization;
using MyApp.AlbaransVentaFormStd.Plugin;

namespace MyApp.AlbaransVentaFormStd.Plugin.Components
{
	public class DocumentExtraInfoFlyoutBase : ComponentBase
	{	
		[Parameter]
		public bool IsOpen { get; set; }
		[Parameter]
		public  DocumentImportsReq DocumentExtraInfoDto{ get; set; }
		[Parameter]
		public EventCallback<FlyoutClosedEventArgs> Closed { get; set; }
		[Inject]
		public IStringLocalizer<DocumentExtraInfoFlyout> Trad { get; set; } = null!;
		[Inject]
		public IStringLocalizer<AlbaraVentaStdPlugin> AppTrad { get; set; } = null!;

		protected override async Task OnInitializedAsync()
		{
			await base.OnInitializedAsync();
		}
	}
}
