/*
 * Drives a popup form for an AlbaraVentaModel, loading, creating, cloning, saving and invoicing it
 * through a facade while a form state context decides which step runs. The constructor gives the
 * state context callbacks for new, edit, clone, toast and close. A call such as
 * SetNouModelStateAsync therefore goes into the state context and comes back into
 * InitNouModelAsync or its siblings. Each model loaded by the Init and save methods has its
 * PropertyChanged hooked so that edits mark the state dirty, and state changes are relayed outward
 * through OnGridFormStateChanged. RootModel, the selected currency and the decimal mask are
 * refreshed as documents load, save or change currency.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DevExpress.Blazor;
using Microsoft.Extensions.Localization;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Facturar;
using MyApp.AlbaransVentaFormStd.Plugin.Components;
using MyApp.AlbaransVentaFormStd.Plugin.Facade;
using MyApp.AlbaransVentaFormStd.Plugin.Models;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.Application.Abstractions.Dtos;
using MyApp.Application.Features.ClientFeatures.Projections;
using MyApp.Application.Features.MagatzemFeatures.Projections;
using MyApp.Application.Features.MonedaCanviFeatures.Projections;
using MyApp.Application.Features.MonedaFeatures.Projections;
using MyApp.Application.Features.PortCarrecFeatures.Projections;
using MyApp.Application.Features.SessioFeatures.Projections;
using MyApp.BlazorServer.Abstractions.ViewControllers;
using MyApp.Common.Data.Models;
using MyApp.Common.Data.Projections;
using MyApp.Common.Enums;
using MyApp.Common.Extensions;
using MyApp.Common.Services;
using MyApp.Common.Wrapper;
using MyApp.UiInteractions.UiStates.FormStates.Contract;
using MyApp.UiInteractions.UiStates.FormStates.States;

namespace MyApp.AlbaransVentaFormStd.Plugin.Controllers;

public class AlbaraVentaFormController : IAlbaraVentaFormController, IFormController, IDisposable
{
    /// <summary>
    /// Standard .NET numeric format with two decimals, used for a new document. Loaded documents
    /// replace it with N followed by their currency's DecimalImport.
    /// </summary>
    private const string DefDecimalsImportMask = "N2";
    
    /// <summary>
    /// Only CodiExercici and CodiSerie are read from this filter, and only when a new model is
    /// initialized.
    /// </summary>
    public AlbaraVentaTabularFilterDto FilterDto { get; set; } = new AlbaraVentaTabularFilterDto();

    public IAdsToastService AdsToastService { get; set; }

    private IAlbaraVentaFormFacade formFacade { get; set; }

    private IFormStateContext formStateContext { get; set; }

    public IStringLocalizer<AlbaraVentaStdPlugin> AppTrad { get; set; }

    public event Action OnGridFormStateChanged;

    /// <summary>
    /// Copied from the parent in InitPopupFormAsync and returned by GetPopupVisible.
    /// </summary>
    private bool _showPopupForm { get; set; }

    public AlbaraVentaRootModel RootModel { get; set; }

    public AlbaraVentaModel EditModel { get; set; } = new AlbaraVentaModel();

    /// <summary>
    /// Keys the popup was opened with. InitCloneModelAsync clones from their KeyDoc, so
    /// InitPopupFormAsync must have stored them first.
    /// </summary>
    private AlbaraVentaPkeysDto _albaraVentaPkeys { get; set; }

    public int ActiveTabIndex { get; set; }

    public List<PortTypeWrapper> PortsEnum { get; private set; }

    /// <summary>
    /// Parent callback awaited when the form closes: through the state context's close delegate, on
    /// accepting the message popup, and from PopupClosingAsync for new or edit states.
    /// </summary>
    public Func<Task> OnFormIsClosing { get; set; }

    public SessioDto SessioDto { get; set; }

    public string DecimalsImportMask { get; set; }

    /// <summary>
    /// Currency of the current document. Its DecimalPreu and DecimalImport go into each RootModel
    /// built here.
    /// </summary>
    private MonedaMinimalRes SelMoneda { get; set; }

    public bool ConfirmarMostrarReportAlbaraPopupVisible { get; set; }

    /// <summary>
    /// Visibility of the confirm-invoicing popup. FacturarAsync opens it and either popup button
    /// closes it.
    /// </summary>
    private bool facturarMessagePopupVisible = false;

    public DateTime DataFacturacio { get; set; }

    public bool MostrarReportFactura { get; set; }

    public TipusImpresioEnum OpcioImpresioSel { get; set; }

    /// <summary>
    /// Builds a new two-element array on each read.
    /// </summary>
    public IEnumerable<TipusImpresioEnum> OpcionsImpresio
    {
        get
        {
            return new[]
            {
                 TipusImpresioEnum.Pantalla,
                 TipusImpresioEnum.Impressora
            };
        }
    }

    public TipusDocumentEnum TipusDocument { get; set; }

    public IList<int> KeyDocsReport { get; set; }

    public bool MostrarReportVisible { get; set; }

    public DocumentImportsReq ImportsDto { get; set; }

    
    public bool MostrarFlyout { get; set; }

    public AlbaraVentaFormController(IAdsToastService adsToastService,
                                     IAlbaraVentaFormFacade albaraVentaFormFacade,
                                     IStringLocalizer<AlbaraVentaStdPlugin> appTrad,
                                     IFormStateWrapperFactory formStateWrapperFactory)
    {
        EditModel = new AlbaraVentaModel();
        // Each dependency is required, and a null one throws during construction. The state
        // context comes from the factory's Create call.
        AdsToastService = adsToastService ?? throw new Exception("ToastService not injected");
        formFacade = albaraVentaFormFacade ?? throw new Exception("FormFacade not injected");
        AppTrad = appTrad ?? throw new Exception("AppTrad not ijected");
        formStateContext = (formStateWrapperFactory?.Create()) ?? throw new Exception("StateWrapperFactory not ijected");

        // These delegates let the state context call back into this controller. Its new, edit and
        // clone actions load the model through the Init methods, and its close action runs the
        // parent's closing callback.
        formStateContext.NouModelDelegate = InitNouModelAsync;
        formStateContext.EditModelDelegate = InitEditModelAsync;
        formStateContext.CloneModelDelegate = InitCloneModelAsync;
        formStateContext.DisplayToastDelegate = DisplayToast;
        formStateContext.CloseAsyncDelegate = CloseFormAsync;

        // Unsubscribed in Dispose(true).
        formStateContext.OnChange += OnFormStateHasChangedEventHandler;
    }

    public async Task SetNouModelStateAsync() => await formStateContext.NouModelActionAsync();

    /// <summary>
    /// The keys are flattened with GetPksArray and arrive in InitEditModelAsync as its params
    /// array.
    /// </summary>
    public async Task SetEditRecordStateAsync(IPksDto pksDto) => await formStateContext.EditModelActionAsync(pksDto.GetPksArray());

    public async Task SetCloneRecordStateAsync() => await formStateContext.CloneModelActionAsync();

    /// <summary>
    /// Reloads the session on every call, then stores the popup settings before dispatching on the
    /// action. Any action other than New, Edit or Clone only stores the settings.
    /// </summary>
    public async Task InitPopupFormAsync(bool showPopupForm, FormAction popupFormAction, AlbaraVentaPkeysDto albaraVentaPkeys, Func<Task> popupFormIsClosed)
    {
        SessioDto = await formFacade.GetSessioAsync();

        _showPopupForm = showPopupForm;
        _albaraVentaPkeys = albaraVentaPkeys;
        OnFormIsClosing = popupFormIsClosed;

        if (popupFormAction == FormAction.New) await SetNouModelStateAsync();

        if (popupFormAction == FormAction.Edit) await SetEditRecordStateAsync(albaraVentaPkeys);

        if (popupFormAction == FormAction.Clone) await SetCloneRecordStateAsync();
    }

    /// <summary>
    /// A null EditModel counts as not read-only.
    /// </summary>
    public bool GetIsReadOnly() => EditModel?.Estat == EstatsDocumentEnum.Facturat;

    public bool GetPopupVisible() => _showPopupForm;

    public bool GetMessagePopupVisible() => formStateContext.MessagePopupVisible; 

    public async Task<AlbaraVentaModel> InitNouModelAsync()
    {
        // Builds one option per PortsEnum value. Its text is the DisplayAttribute Name looked up
        // in the plugin's translations, with an empty key used when Name is null.
        PortsEnum = Enum.GetValues(typeof(PortsEnum))
                        .OfType<PortsEnum>()
                        .Select(t => new PortTypeWrapper
                        {
                            Type = t,
                            DisplayText = AppTrad[t.GetAttribute<DisplayAttribute>().Name ?? string.Empty]
                        })
                        .ToList();

        // The first warehouse returned by the facade becomes the CodiMagatzem of the new document.
        MagatzemMinimalRes selMagatzem = await formFacade.GetFirstMagatzemAsync();

        EditModel = await formFacade.InitNouModelAsync(FilterDto.CodiExercici, FilterDto.CodiSerie, selMagatzem.CodiMagatzem);
        // Hooking PropertyChanged here is what moves the state context to dirty once a field of
        // the model changes.
        EditModel.PropertyChanged += OnViewModelPropertyChangedEventHandler;

        // No currency is loaded for a new document at this point, so the default two-decimal mask
        // applies.
        DecimalsImportMask = DefDecimalsImportMask;

        return EditModel;
    }

    public async Task<AlbaraVentaModel> InitEditModelAsync(params object[] pkeys)
    {
        // Only the first key is used, cast to int. When the array is null, the current EditModel's
        // KeyDoc is reloaded instead.
        int keyDoc = pkeys != null ? (int)pkeys[0] : EditModel.KeyDoc;

        EditModel = await formFacade.InitEditModelAsync(keyDoc);
        EditModel.PropertyChanged += OnViewModelPropertyChangedEventHandler;

        // The currency is fetched before RootModel is built because its price and amount decimals
        // go into it.
        SelMoneda = await formFacade.ObtenirMonedaAsync(EditModel.CodiMoneda);

        RootModel = new AlbaraVentaRootModel(new AlbaraVentaPkeysDto(EditModel.KeyDoc),
                                             EditModel.Estat,
                                             EditModel.CodiEmpresa,
                                             EditModel.CodiMagatzem,
                                             SelMoneda.DecimalPreu,
                                             SelMoneda.DecimalImport);

        PortsEnum = Enum.GetValues(typeof(PortsEnum))
                        .OfType<PortsEnum>()
                        .Select(t => new PortTypeWrapper
                        {
                            Type = t,
                            DisplayText = AppTrad[t.GetAttribute<DisplayAttribute>().Name ?? string.Empty]
                        })
                        .ToList();

        // For example, a currency with DecimalImport 3 gives "N3", the numeric format with three
        // decimal places.
        DecimalsImportMask = $"N{SelMoneda.DecimalImport}";

        return EditModel;
    }

    public async Task<AlbaraVentaModel> InitCloneModelAsync()
    {
        // Unlike the edit path, cloning does not rebuild RootModel.
        EditModel = await formFacade.InitCloneModelAsync(_albaraVentaPkeys.KeyDoc);
        EditModel.PropertyChanged += OnViewModelPropertyChangedEventHandler;

        PortsEnum = Enum.GetValues(typeof(PortsEnum))
                        .OfType<PortsEnum>()
                        .Select(t => new PortTypeWrapper
                        {
                            Type = t,
                            DisplayText = AppTrad[t.GetAttribute<DisplayAttribute>().Name ?? string.Empty]
                        })
                        .ToList();

        SelMoneda = await formFacade.ObtenirMonedaAsync(EditModel.CodiMoneda);

        DecimalsImportMask = $"N{SelMoneda.DecimalImport}";
        
        return EditModel;
    }

    /// <summary>
    /// Passes each state-context change on to OnGridFormStateChanged subscribers.
    /// </summary>
    private void OnFormStateHasChangedEventHandler() => this.OnGridFormStateChanged?.Invoke();

    /// <summary>
    /// A change to any property of the model reports it as dirty, whatever the property name.
    /// </summary>
    private async void OnViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e) => await formStateContext.ModelDirtyActionAsync();

    /// <summary>
    /// Saving needs both the state context's permission and a document whose Estat is Oberts.
    /// </summary>
    public bool GetCanSave() => formStateContext.CanSave && EditModel.Estat == EstatsDocumentEnum.Oberts;

    /// <summary>
    /// On success, RootModel is rebuilt from the returned keys and Estat, and the stored document
    /// is reloaded by its new KeyDoc. On failure, it returns code 0 with the first message.
    /// </summary>
    protected async Task<Result<int>> AltaNouModelHandlerAsync()
    {
        Result<AlbaraVentaAddCmdResponse> response = await formFacade.AltaNouAlbaraAsync(EditModel);

        if (!response.Succeeded) return await Result<int>.FailAsync(0, response.Messages.FirstOrDefault());

        RootModel = new AlbaraVentaRootModel(response.Data.AlbaraVentaPkeysDto,
                                             response.Data.Estat,
                                             EditModel.CodiEmpresa,
                                             EditModel.CodiMagatzem,
                                             SelMoneda.DecimalPreu,
                                             SelMoneda.DecimalImport);

        EditModel = await formFacade.InitEditModelAsync(response.Data.AlbaraVentaPkeysDto.KeyDoc);
        EditModel.PropertyChanged += OnViewModelPropertyChangedEventHandler;

        return await Result<int>.SuccessAsync(1, response.Messages.FirstOrDefault());
    }

    /// <summary>
    /// The document is reloaded before RootModel is rebuilt, so RootModel carries the Estat and
    /// codes as stored after the save.
    /// </summary>
    protected async Task<Result<int>> SaveExistentModelHandlerAsync()
    {
        Result<AlbaraVentaEditCmdResponse> response = await formFacade.SaveExistentModelAsync(EditModel);
        if (!response.Succeeded) return await Result<int>.FailAsync(0, response.Messages.FirstOrDefault());

        EditModel = await formFacade.InitEditModelAsync(EditModel.KeyDoc);
        EditModel.PropertyChanged += OnViewModelPropertyChangedEventHandler;

        RootModel = new AlbaraVentaRootModel(new AlbaraVentaPkeysDto(EditModel.KeyDoc),
                                             EditModel.Estat,
                                             EditModel.CodiEmpresa,
                                             EditModel.CodiMagatzem,
                                             SelMoneda.DecimalPreu,
                                             SelMoneda.DecimalImport);

        return await Result<int>.SuccessAsync(1, response.Messages.FirstOrDefault());
    }

    public async Task HandleValidSubmitAsync()
    {
        if (!formStateContext.CanSave) return;

        // The save path is chosen at submit time from IsNewModel, and the state context then runs
        // it through SaveModelAsyncDelegate.
        formStateContext.SaveModelAsyncDelegate = formStateContext.IsNewModel ? AltaNouModelHandlerAsync : SaveExistentModelHandlerAsync;

        await formStateContext.SaveModelActionAsync();
    }

    public async Task HandleInvalidSubmitAsync()
    {
        // Code -1 marks a validation failure, and the message key is translated through AppTrad.
        var result = await Result<int>.FailAsync(-1, AppTrad["Registre invàlid, revisa els camps!"]);

        DisplayToast(result);
    }

    public void DisplayToast(Result<int> result)
    {
        // ResultToastModel turns the result into the text and level that are shown.
        ResultToastModel resultToastModel = new(result);
        AdsToastService.ShowToast(resultToastModel.ResultDescription, resultToastModel.AdsToastLevel);
    }

    private async Task CloseFormAsync() => await OnFormIsClosing.Invoke();

    public async Task OnAcceptMessagePopupClickAsync() => await OnFormIsClosing.Invoke();

    public async Task OnRejectMessagePopupClickAsync() => await formStateContext.RejectMessagePopupActionAsync();

    /// <summary>
    /// Cancelling goes through the state context, which decides whether to close directly or ask
    /// first.
    /// </summary>
    public async Task OnCancelFormClickAsync() => await formStateContext.CloseFormActionAsync();

    public async Task PopupClosingAsync(PopupClosingEventArgs args)
    {
        // The state read here is the one before closing, which decides whether the close goes
        // ahead.
        var state = formStateContext.GetState();

        switch (state) // l'estat previ
        {
            // Clean new or edit states close straight away through the parent callback.
            case NewFormState or EditFormState:
                await OnFormIsClosing.Invoke();
                break;

            // Unsaved changes cancel the close and show the discard-changes message. Any other
            // state lets the popup close without calling the parent.
            case DirtyModelState:
                args.Cancel = true;
                await formStateContext.MessagePopupActionAsync(); // mostrar el missatge de descartar canvis
                break;
        }
    }

    #region gridImports
    public async Task OnGridShowImportsAsync()
    {
        // The amounts are fetched on every call, including calls that hide the flyout.
        ImportsDto = await formFacade.GetImportsAsync(EditModel.KeyDoc);

        this.MostrarFlyout = !this.MostrarFlyout;
    }

    /// <summary>
    /// Resetting the flag here means the next OnGridShowImportsAsync opens the flyout instead of
    /// toggling it shut.
    /// </summary>
    public void FlyoutExtraInfoClosed(FlyoutClosedEventArgs args) => this.MostrarFlyout = false;

    #endregion

    public async Task OnSelectedClientEventHandlerAsync(ClientMinimalRes client)
    {
        // A cleared selection leaves the model unchanged.
        if (client == null) return;

        // Each listed client default is copied onto the model, replacing values entered earlier.
        ClientDocumentVentaDto clientExtraInfo = await formFacade.GetSelClientDataForDocumentVentaAsync(client.CodiClient);

        EditModel.CodiClient = clientExtraInfo.CodiClient;
        EditModel.Frequencia = clientExtraInfo.Frequencia;
        EditModel.CodiMoneda = clientExtraInfo.CodiMoneda;
        EditModel.CodiFormaPago = clientExtraInfo.CodiFormaPago;
        EditModel.Ports = clientExtraInfo.Ports;
        EditModel.CodiModalitatIva = clientExtraInfo.CodiModalitatIva;
        EditModel.CodiAdreca = clientExtraInfo.CodiAdreca;
        EditModel.NomEnvio = clientExtraInfo.NomEnvio;
        EditModel.Nom2Envio = clientExtraInfo.Nom2Envio;
        EditModel.DirEnvio = clientExtraInfo.DirEnvio;
        EditModel.Dir2Envio = clientExtraInfo.Dir2Envio;
        EditModel.CodiPostalEnvio = clientExtraInfo.CodiPostalEnvio;
        EditModel.PoblacioEnvio = clientExtraInfo.PoblacioEnvio;
        EditModel.ProvinciaEnvio = clientExtraInfo.ProvinciaEnvio;
        EditModel.PaisEnvio = clientExtraInfo.PaisEnvio;
        EditModel.CodiTarifa = clientExtraInfo.CodiTarifa;
        EditModel.CodiRepresentant = clientExtraInfo.CodiRepresentant;
        EditModel.CodiCreditor = clientExtraInfo.CodiCreditor;
        EditModel.CanviDivisa = clientExtraInfo.CanviDivisa;

        // The currency is reloaded from the client's CodiMoneda, while the mask comes from the
        // client's NumDecimalsImport.
        SelMoneda = await formFacade.ObtenirMonedaAsync(EditModel.CodiMoneda);

        DecimalsImportMask = $"N{clientExtraInfo.NumDecimalsImport}";        
    }

    public async Task OnSelectedMonedaEventHandlerAsync(MonedaMinimalRes moneda)
    {
        if (moneda == null) return;

        // The exchange rate of the chosen currency is written to CanviDivisa before the selected
        // currency and mask switch over.
        MonedaCanviMinimalRes monedaCanvi = await formFacade.ObtenirCanviMonedaAsync(moneda.CodiMoneda);

        EditModel.CanviDivisa = monedaCanvi.Canvi;

        SelMoneda = moneda;

        DecimalsImportMask = $"N{moneda.DecimalImport}";
    }

    public async Task OnSelectedAdrecaEnvioEventHandlerAsync(ClientAdrecaMinimalRes clientAdreca)
    {
        if (clientAdreca == null) return;

        // Only the shipping fields plus CodiTarifa, CodiRepresentant and CodiCreditor are
        // overwritten from the selected address.
        ClientAdrecaDocumentVentaDto adrecaExtraInfo = await formFacade.GetSelClientAdrecaDataForDocumentVentaAsync(clientAdreca.CodiClient, clientAdreca.CodiAdreca);

        EditModel.NomEnvio = adrecaExtraInfo.NomEnvio;
        EditModel.Nom2Envio = adrecaExtraInfo.Nom2Envio;
        EditModel.DirEnvio = adrecaExtraInfo.DirEnvio;
        EditModel.Dir2Envio = adrecaExtraInfo.Dir2Envio;
        EditModel.CodiPostalEnvio = adrecaExtraInfo.CodiPostalEnvio;
        EditModel.PoblacioEnvio = adrecaExtraInfo.PoblacioEnvio;
        EditModel.ProvinciaEnvio = adrecaExtraInfo.ProvinciaEnvio;
        EditModel.PaisEnvio = adrecaExtraInfo.CodiPaisEnvio;
        EditModel.CodiTarifa = adrecaExtraInfo.CodiTarifa;
        EditModel.CodiRepresentant = adrecaExtraInfo.CodiRepresentant;
        EditModel.CodiCreditor = adrecaExtraInfo.CodiCreditor;
    }

    #region report albara
    /// <summary>
    /// Accepting the prompt shows this one document as AlbaraVenda on screen.
    /// </summary>
    public async Task OnAcceptMostrarReportAlbaraClickAsync()
    {
        this.ConfirmarMostrarReportAlbaraPopupVisible = false;

        this.TipusDocument = TipusDocumentEnum.AlbaraVenda;

        this.OpcioImpresioSel = TipusImpresioEnum.Pantalla;

        this.KeyDocsReport = new List<int>() { EditModel.KeyDoc };

        this.MostrarReportVisible = true;
    }

    public void OnRejectMostrarReportAlbaraClick() => this.ConfirmarMostrarReportAlbaraPopupVisible = false;

    /// <summary>
    /// Completes synchronously and only hides the report.
    /// </summary>
    public Task OnClosedAsync()
    {
        this.MostrarReportVisible = false;

        return Task.CompletedTask;
    }

    #endregion

    #region Facturar albara

    /// <summary>
    /// Opens the confirm popup only for a loaded document that is not Facturat. The invoice date
    /// defaults to the session's working date, and the invoice report option starts off.
    /// </summary>
    public async Task FacturarAsync()
    {
        if (EditModel != null && EditModel.Estat != EstatsDocumentEnum.Facturat)
        {
            DataFacturacio = SessioDto.DataTreball;
            MostrarReportFactura = false;

            this.facturarMessagePopupVisible = true;
        }
    }

    public bool GetFacturarAlbaraPopup() => facturarMessagePopupVisible;

    public async Task OnAcceptFacturarMessagePopupClickAsync()
    {
        facturarMessagePopupVisible = false;

        // The command covers this one document. The first and last client are both its client,
        // KeyDoc is its key, CodiExercici is the year of DataFacturacio, and FacturarFins is the
        // current time.
        var cmd = new FacturarAlbaraVentaCmd
        {
            CodiEmpresa = EditModel.CodiEmpresa,
            CodiCanal = EditModel.CodiCanal,

            CodiExercici = DataFacturacio.Year,
            FacturarFins = DateTime.Now,
            CodiSerie = EditModel.CodiSerie,
            Frequencia = EditModel.Frequencia,
            CodiClientInicial = EditModel.CodiClient,
            CodiClientFinal = EditModel.CodiClient,
            
            DataFactura = DataFacturacio,

            KeyDoc = EditModel.KeyDoc
        };

        var response = await formFacade.FacturarAlbaraAsync(cmd);

        // The toast combines the success flag with the facade's ResultCode and ResultMessage.
        ResultToastModel resultToast = new ResultToastModel(response.Succeeded, response.Data.ResultCode, response.Data.ResultMessage);

        AdsToastService.ShowToast(resultToast.ResultDescription, resultToast.AdsToastLevel);

        // Reloads the document through the state context using the RootModel keys, so the form
        // reflects the Estat after invoicing and GetIsReadOnly can become true.
        await this.formStateContext.EditModelActionAsync(this.RootModel.AlbaraVentaPkeysDto.GetPksArray());

        // The invoice report opens only after a successful call, and only if MostrarReportFactura
        // was set to true after FacturarAsync reset it. The report is keyed by the reloaded
        // document's KeyDoc.
        if (EditModel != null && response.Succeeded && MostrarReportFactura)
        {
            this.TipusDocument = TipusDocumentEnum.FacturaVenda;
            this.KeyDocsReport = new List<int>() { EditModel.KeyDoc };

            this.MostrarReportVisible = true;
        }
    }

    public void OnRejectFacturarMessagePopupClick() => facturarMessagePopupVisible = false;

    /// <summary>
    /// Looks up a translation by key in the plugin's localizer.
    /// </summary>
    public string ShowTrad(string trad) => AppTrad[trad];
    #endregion

    #region IDisposable
    private bool disposed = false;
    /// <summary>
    /// Unhooks the state-context relay and the current EditModel's dirty handler. The finalizer
    /// path skips both steps.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                this.formStateContext.OnChange -= OnFormStateHasChangedEventHandler;
                this.EditModel.PropertyChanged -= OnViewModelPropertyChangedEventHandler;
            }
            disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~AlbaraVentaFormController()
    {
        Dispose(false);
    }
    #endregion
}
