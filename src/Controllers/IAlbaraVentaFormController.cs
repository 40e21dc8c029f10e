/*
 * Declares everything the header view of an AlbaraVentaModel binds to: the new, edit and clone
 * states, the visibility of the popup and message popup, the submit and cancel handlers, and the
 * handlers for client, address and moneda selection. It also carries the state for invoicing,
 * report display, the extra-info flyout and document imports. The popup is opened through
 * InitPopupFormAsync, which takes the document keys and a Func<Task> for the closing step.
 */
using System.Threading.Tasks;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MyApp.AlbaransVentaFormStd.Plugin.Models;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.Application.Abstractions.Dtos;
using MyApp.BlazorServer.Abstractions.ViewControllers;
using MyApp.Common.Enums;
using MyApp.Common.Services;
using MyApp.Common.Wrapper;
using MyApp.Application.Features.ClientFeatures.Projections;
using MyApp.Application.Features.ClientFeatures.Queries.GetPaginatedClientsMinimal;
using MyApp.Application.Features.MonedaFeatures.Projections;
using MyApp.Application.Features.SessioFeatures.Projections;
using MyApp.Common.Data.Projections;

namespace MyApp.AlbaransVentaFormStd.Plugin.Controllers;

public interface IAlbaraVentaFormController : IFormController
{
    Task SetNouModelStateAsync();
    Task SetEditRecordStateAsync(IPksDto pksDto);
    /// <summary>
    /// Unlike the article controller, this one has a clone state, matched by InitCloneModelAsync
    /// here and by the facade's InitCloneModelAsync(int keyDoc).
    /// </summary>
    Task SetCloneRecordStateAsync();

    int ActiveTabIndex { get; set; }
    
    IAdsToastService AdsToastService { get; set; }
    IStringLocalizer<AlbaraVentaStdPlugin> AppTrad { get; set; }
    AlbaraVentaModel EditModel { get; set; }
    
    AlbaraVentaRootModel RootModel { get; set; }

    event Action OnGridFormStateChanged;

    /// <summary>
    /// Func&lt;Task&gt; rather than the EventCallback that IAlbaraVentaArticleFormController uses,
    /// so a caller invokes it and awaits the returned Task.
    /// </summary>
    Func<Task> OnFormIsClosing { get; set; }
    DateTime DataFacturacio { get; set; }

    AlbaraVentaTabularFilterDto FilterDto { get; set; }
    
    List<PortTypeWrapper> PortsEnum { get; } // Tipus de ports

    Task InitPopupFormAsync(bool showPopupForm, FormAction popupFormAction, AlbaraVentaPkeysDto albaraVentaPkeys,
        Func<Task> popupFormIsClosed);

    bool GetIsReadOnly();
    bool GetPopupVisible();
    bool GetMessagePopupVisible();

    SessioDto SessioDto { get; set; }
    
    void DisplayToast(Result<int> result);
    Task<AlbaraVentaModel> InitEditModelAsync(params object[] pkeys);
    Task<AlbaraVentaModel> InitCloneModelAsync();
    Task FacturarAsync();
    void FlyoutExtraInfoClosed(FlyoutClosedEventArgs args);
    IList<int> KeyDocsReport { get; set; }
    bool ConfirmarMostrarReportAlbaraPopupVisible { get; set; }
    bool GetCanSave();
    bool GetFacturarAlbaraPopup();
    bool MostrarReportFactura { get; set; }
    bool MostrarReportVisible { get; set; }
    string DecimalsImportMask { get; set; }
    DocumentImportsReq ImportsDto { get; set; }
    bool MostrarFlyout { get; set; }

    Task HandleValidSubmitAsync();
    Task HandleInvalidSubmitAsync();
    Task OnCancelFormClickAsync();
    Task PopupClosingAsync(PopupClosingEventArgs args);
    Task<AlbaraVentaModel> InitNouModelAsync();
    Task OnAcceptMessagePopupClickAsync();
    Task OnRejectMessagePopupClickAsync();
    Task OnAcceptFacturarMessagePopupClickAsync();
    Task OnAcceptMostrarReportAlbaraClickAsync();
    Task OnGridShowImportsAsync();

    /// <summary>
    /// The reject handlers in this interface are synchronous void methods, while the matching
    /// accept handlers return Task.
    /// </summary>
    void OnRejectFacturarMessagePopupClick();
    void OnRejectMostrarReportAlbaraClick();
    Task OnSelectedAdrecaEnvioEventHandlerAsync(ClientAdrecaMinimalRes clientAdreca);
    Task OnSelectedClientEventHandlerAsync(ClientMinimalRes client);
    
    Task OnSelectedMonedaEventHandlerAsync(MonedaMinimalRes moneda);
    /// <summary>
    /// OpcionsImpresio, the next member, has only a getter, so the values offered for this
    /// selection come from the implementation.
    /// </summary>
    TipusImpresioEnum OpcioImpresioSel { set; get; }
    IEnumerable<TipusImpresioEnum> OpcionsImpresio { get; }
    TipusDocumentEnum TipusDocument { get; set; }

    string ShowTrad(string trad);
    Task OnClosedAsync();
}
