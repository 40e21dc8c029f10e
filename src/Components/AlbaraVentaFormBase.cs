/*
 * Binds a Blazor sales-document form to an injected form controller and to plugins that supply
 * extra tabs and reports. On initialization it hands the filter to the controller, re-renders
 * whenever the controller reports a state change, takes the first registered tab plugin and both
 * report plugins, and builds two toolbar button lists. Each time parameters are set, it forwards
 * the popup settings to the controller and reloads the extra tabs. Printing works through a
 * controller flag: the print button sets it, GetMostrarReportAlbaraPopup reads it, and
 * GetReportAsync builds the report for the controller's current document type.
 */
using MyApp.AlbaransVentaFormStd.Plugin.Controllers;
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.Common.Data.Projections;
using MyApp.Common.Enums;
using MyApp.CommonPlugin;
using MyApp.FormTabPlugin.Abstractions;
using MyApp.ReportPlugin.Abstractions;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using DevExpress.XtraReports.UI;

namespace MyApp.AlbaransVentaFormStd.Plugin.Components;

public class AlbaraVentaFormBase : ComponentBase , IDisposable
{
	[Inject]
	public IAlbaraVentaFormController FormController { get; set; } = null!;
	[Inject]
	public GenericPluginProvider<IAlbaraVentaFormTabPlugin>? AlbaraVentaFormTabPluginProvider { get; set; } = null!;
	[Inject]
	public GenericPluginProvider<IAlbaraVentaReportPlugin>? AlbaraVentaReportPluginProvider { get; set; } = null!;
	[Inject]
	public GenericPluginProvider<IFacturaVentaReportPlugin>? FacturaVentaReportPluginProvider { get; set; } = null!;

	[Parameter]
	public AlbaraVentaTabularFilterDto? FilterDto { get; set; }
	[Parameter]
	public bool ShowPopupForm { get; set; }
	[Parameter]
	public FormAction PopupFormAction { get; set; } = FormAction.Read;
	[Parameter]
	public AlbaraVentaPkeysDto? AlbaraVentaPkeys { get; set; }
	[Parameter]
	public Func<Task>? PopupFormIsClosed { get; set; }
	[Parameter]
	public EventCallback PopupFormArticleIsClosedAsync { get; set; }

	public IList<DxButton> ButtonSlot1 { get; set; } = null!;
	public IList<DxButton> ButtonSlot2 { get; set; } = null!;

	public IReadOnlyList<Microsoft.AspNetCore.Components.RenderFragment>? ExtraTabs { get; set; }

	private IAlbaraVentaFormTabPlugin? formTabPlugin { get; set; }
	private IAlbaraVentaReportPlugin? albaraVentaReportPlugin { get; set; }
	private IFacturaVentaReportPlugin? facturaVentaReportPlugin { get; set; }

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		// The filter is copied only here, so later changes to the FilterDto parameter are not
		// forwarded to the controller.
		FormController.FilterDto = FilterDto;

		// The handler is removed in Dispose, so the controller stops calling back into a component
		// that has been disposed.
		FormController.OnGridFormStateChanged += StateHasChanged;


		// First() throws if a provider has no registered plugin, and only the first plugin is used
		// when several exist; the providers are dereferenced with ! even though they are declared
		// nullable.
		formTabPlugin = AlbaraVentaFormTabPluginProvider!.GetPlugins().First();
		albaraVentaReportPlugin = AlbaraVentaReportPluginProvider!.GetPlugins().First();
		facturaVentaReportPlugin = FacturaVentaReportPluginProvider!.GetPlugins().First();

		// The buttons are built after the controller is available, because their tooltips read its
		// AppTrad translations.
		RenderUiButtons();
	}

	protected override async Task OnParametersSetAsync()
	{
		await base.OnParametersSetAsync();

		//Echo the flag to FormController and init the content
		//If the UC is called in modal window the corrersponding parameters are set
		await FormController.InitPopupFormAsync(ShowPopupForm, PopupFormAction, AlbaraVentaPkeys, PopupFormIsClosed);
		
		// formTabPlugin is already assigned here, because OnInitializedAsync completes before the
		// first OnParametersSetAsync; the tabs are reloaded after every popup initialization.
		ExtraTabs = await formTabPlugin!.GetFormTabItemsAsync();
	}

	public bool GetMostrarReportAlbaraPopup()
	{
		return FormController.ConfirmarMostrarReportAlbaraPopupVisible;
	}

	public async Task<XtraReport> GetReportAsync()
	{
		// The report starts empty, so a document type other than FacturaVenda or AlbaraVenda
		// returns a blank report rather than null.
		XtraReport report = new XtraReport();
		if (FormController.TipusDocument == TipusDocumentEnum.FacturaVenda)
		{
			report = await facturaVentaReportPlugin!.GetReportAsync(FormController.KeyDocsReport);
		}

		if (FormController.TipusDocument == TipusDocumentEnum.AlbaraVenda)
		{
			report = await albaraVentaReportPlugin!.GetReportAsync(FormController.KeyDocsReport);
		}

		return report;
	}

	//Render Ui Buttons in ButtonSlots
	private void RenderUiButtons()
	{
		//Form Button area
		ButtonSlot1 = new List<DxButton>()
		{
			new DxButton()
			{
				// Both buttons have empty text, so the translated title attribute is their only
				// label; this print button only sets the controller's popup flag.
				CssClass="btn btn-sm dx-btn btn-info",
				RenderStyle=ButtonRenderStyle.Info,
				Text=string.Empty,
				IconCssClass="fa-solid fa-print fa-lg",
				Attributes = new Dictionary<string, Object>
							{
								{ "title", FormController.AppTrad["Imprimir"]}
							},
				Click=EventCallback.Factory.Create<MouseEventArgs>(this,args=>FormController.ConfirmarMostrarReportAlbaraPopupVisible = true)
			}
		};

		// The invoice button awaits the controller's FacturarAsync inside the event callback.
		ButtonSlot2 = new List<DxButton>()
		{
			 new DxButton()
			{
				CssClass="btn btn-sm dx-btn btn-dark",
				RenderStyle=ButtonRenderStyle.Dark,
				Text=string.Empty,
				IconCssClass="fa-solid fa-file-lines fa-lg",
				Attributes = new Dictionary<string, Object>
							{
								{ "title", FormController.AppTrad["Facturar"]}
							},
				Click=EventCallback.Factory.Create<MouseEventArgs>(this,async args=>await FormController.FacturarAsync())
			}
		};
	}

	#region IDisposable

	/// <summary>
	/// Prevents the handler from being unsubscribed twice when Dispose is called more than once.
	/// </summary>
	private bool disposed = false;

	protected virtual void Dispose(bool disposing)
	{
		if (!disposed)
		{
			// The finalizer passes false and skips this branch, so the controller is touched only
			// on an explicit Dispose.
			if (disposing)
			{
				// Dispose managed resources
				FormController.OnGridFormStateChanged -= StateHasChanged;
			}

			disposed = true;
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	~AlbaraVentaFormBase()
	{
		Dispose(false);
	}
	
	#endregion
}
