/*
 * Keeps the line popup's form state in step with its model. The constructor hands the form state
 * context its callbacks for loading a new or edited model, showing toasts and closing. Each submit
 * picks the add or edit save callback. InitPopupFormAsync must run first, because loading, saving
 * and the editable check all read RootModel. Every property change on the loaded model marks the
 * context dirty. The context's OnChange is relayed as OnGridFormStateChanged, so the hosting view
 * can re-render.
 */
using System.ComponentModel;
using AutoMapper;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MyApp.AlbaransVentaFormStd.Plugin.Facade;
using MyApp.AlbaransVentaFormStd.Plugin.Models;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Application.Abstractions.Dtos;
using MyApp.Application.Features.ArticleFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.BlazorServer.Abstractions.ViewControllers;
using MyApp.Common.Data.Models;
using MyApp.Common.Enums;
using MyApp.Common.Services;
using MyApp.Common.Wrapper;
using MyApp.UiInteractions.UiStates.FormStates.Contract;
using MyApp.UiInteractions.UiStates.FormStates.States;

namespace MyApp.AlbaransVentaFormStd.Plugin.Controllers;

/// <summary>
/// Drives the popup of one line of the note in RootModel, through its own form state context: new or edited
/// line, the chosen article's data, saving, toasts and the discard prompt. A saved line closes the popup, so
/// the grid reloads and shows it.
/// </summary>
public class AlbaraVentaArticleFormController : IAlbaraVentaArticleFormController, IFormController, IDisposable
{
    private readonly IAlbaraVentaArticleFormFacade formFacade;
    /// <summary>
    /// Created once per controller by the factory. It holds the form's state (new, edit, dirty) and
    /// the callbacks assigned below.
    /// </summary>
    private readonly IFormStateContext formStateContext;
    private readonly IMapper mapper;
    private bool _showPopupForm;
    /// <summary>
    /// Kept from InitPopupFormAsync so that InitEditModelAsync can fall back to these keys when it
    /// is given a null array.
    /// </summary>
    private AlbaraVentaArticlePkeysDto? _albaraVentaArticlePkeys;

    public AlbaraVentaArticleFormController(IAdsToastService adsToastService,
                                            IAlbaraVentaArticleFormFacade albaraVentaArticleFormFacade,
                                            IStringLocalizer<AlbaraVentaStdPlugin> appTrad,
                                            IFormStateWrapperFactory formStateWrapperFactory,
                                            IMapper mapper)
    {
        AdsToastService = adsToastService ?? throw new Exception("ToastService not injected");
        formFacade = albaraVentaArticleFormFacade ?? throw new Exception("FormFacade not injected");
        AppTrad = appTrad ?? throw new Exception("AppTrad not injected");
        this.mapper = mapper;
        formStateContext = (formStateWrapperFactory?.Create()) ?? throw new Exception("StateWrapperFactory not injected");

        // These callbacks let the context load models, report results and close the popup without
        // knowing this controller.
        formStateContext.NouModelDelegate = InitNouModelAsync;
        formStateContext.EditModelDelegate = InitEditModelAsync;
        formStateContext.DisplayToastDelegate = DisplayToast;
        formStateContext.CloseAsyncDelegate = CloseFormAsync;

        // Removed again in Dispose.
        formStateContext.OnChange += OnFormStateHasChangedEventHandler;
    }

    public int ActiveTabIndex { get; set; }
    public IAdsToastService AdsToastService { get; set; }
    public IStringLocalizer<AlbaraVentaStdPlugin> AppTrad { get; set; }
    public AlbaraVentaRootModel RootModel { get; set; } = null!;
    public AlbaraVentaArticleModel EditModel { get; set; } = new AlbaraVentaArticleModel();
    /// <summary>
    /// The mask is "N" followed by a decimal count, so DecimalPreu 3 gives "N3", a numeric format
    /// with three decimals. InitPopupFormAsync replaces the "N2" default.
    /// </summary>
    public string DecimalsPreuMask { get; set; } = "N2";
    public string DecimalsImportMask { get; set; } = "N2";
    public EventCallback OnFormIsClosing { get; set; }

    public event Action? OnGridFormStateChanged;

    public async Task SetNouModelStateAsync() => await formStateContext.NouModelActionAsync();

    /// <summary>
    /// The grid passes an AlbaraVentaArticlePkeysDto holding KeyDoc and Linia.
    /// </summary>
    public async Task SetEditRecordStateAsync(IPksDto pksDto) => await formStateContext.EditModelActionAsync(pksDto.GetPksArray());

    public async Task InitPopupFormAsync(AlbaraVentaRootModel rootModel, bool showPopupForm, FormAction popupFormAction,
        AlbaraVentaArticlePkeysDto albaraVentaArticlePkeys, EventCallback popupFormIsClosed)
    {
        // RootModel and the masks are stored before any state action, because InitNouModelAsync
        // reads RootModel.AlbaraVentaPkeysDto. A FormAction other than New or Edit only stores the
        // arguments.
        RootModel = rootModel;
        DecimalsPreuMask = $"N{rootModel.DecimalPreu}";
        DecimalsImportMask = $"N{rootModel.DecimalImport}";
        _showPopupForm = showPopupForm;
        _albaraVentaArticlePkeys = albaraVentaArticlePkeys;
        OnFormIsClosing = popupFormIsClosed;

        if (popupFormAction == FormAction.New) await SetNouModelStateAsync();

        if (popupFormAction == FormAction.Edit) await SetEditRecordStateAsync(albaraVentaArticlePkeys);
    }

    /// <summary>
    /// With no RootModel this gives false, so the form stays editable. A Facturat note makes its
    /// lines read-only.
    /// </summary>
    public bool GetIsReadOnly() => RootModel?.Estat == EstatsDocumentEnum.Facturat;

    public bool GetPopupVisible() => _showPopupForm;

    public bool GetMessagePopupVisible() => formStateContext.MessagePopupVisible;

    public void DisplayToast(Result<int> result)
    {
        // ResultToastModel turns the result into the toast's text and level.
        ResultToastModel resultToastModel = new(result);
        AdsToastService.ShowToast(resultToastModel.ResultDescription, resultToastModel.AdsToastLevel);
    }

    public async Task<AlbaraVentaArticleModel> InitNouModelAsync()
    {
        EditModel = await formFacade.InitNouModelAsync(RootModel.AlbaraVentaPkeysDto);
        // From here on, each property change on the model marks the form dirty through the
        // context.
        EditModel.PropertyChanged += OnViewModelPropertyChangedEventHandler;
        return EditModel;
    }

    public async Task<AlbaraVentaArticleModel> InitEditModelAsync(params object[] pkeys)
    {
        // A null array falls back to the keys stored by InitPopupFormAsync.
        EditModel = await formFacade.InitEditModelAsync(pkeys ?? _albaraVentaArticlePkeys!.GetPksArray());
        EditModel.PropertyChanged += OnViewModelPropertyChangedEventHandler;
        return EditModel;
    }

    /// <summary>
    /// Lines are saved only while their note is open.
    /// </summary>
    public bool GetCanSave() => formStateContext.CanSave && RootModel?.Estat == EstatsDocumentEnum.Oberts;

    /// <summary>
    /// The add command's typed response is reduced to the 1 or 0 result that the save callback must
    /// return.
    /// </summary>
    private async Task<Result<int>> AltaNouModelHandlerAsync() => await ToSaveResultAsync(await formFacade.AltaArticleAsync(EditModel));

    private async Task<Result<int>> SaveExistentModelHandlerAsync() => await ToSaveResultAsync(await formFacade.SaveExistentModelAsync(EditModel));

    /// <summary>
    /// The form state reads a save as 1 on success and 0 on failure, with the command's message.
    /// </summary>
    private static async Task<Result<int>> ToSaveResultAsync<T>(Result<T> response) => response.Succeeded
        ? await Result<int>.SuccessAsync(1, response.Messages.FirstOrDefault())
        : await Result<int>.FailAsync(0, response.Messages.FirstOrDefault());

    public async Task HandleValidSubmitAsync()
    {
        // When the note is not open, or the context forbids saving, a submit does nothing and
        // shows no toast.
        if (!GetCanSave()) return;

        // Chosen on each submit from the context's IsNewModel: a new line goes through the add
        // command, an existing one through the edit command.
        formStateContext.SaveModelAsyncDelegate = formStateContext.IsNewModel ? AltaNouModelHandlerAsync : SaveExistentModelHandlerAsync;

        await formStateContext.SaveModelActionAsync();

        // The popup closes only when the context is in EditFormState after the save. In any other
        // state it stays open.
        if (formStateContext.GetState() is EditFormState) await OnFormIsClosing.InvokeAsync();
    }

    /// <summary>
    /// The -1 only marks the result as failed for the toast. The text is localized through AppTrad.
    /// </summary>
    public async Task HandleInvalidSubmitAsync() => DisplayToast(await Result<int>.FailAsync(-1, AppTrad["Registre invàlid, revisa els camps!"]));

    public async Task OnCancelFormClickAsync() => await formStateContext.CloseFormActionAsync();

    public async Task PopupClosingAsync(PopupClosingEventArgs args)
    {
        // A new or edited model that is still clean closes through the callback. A dirty model
        // cancels the close and shows the discard prompt. Any other state lets the popup close
        // without the callback.
        switch (formStateContext.GetState())
        {
            case NewFormState or EditFormState:
                await OnFormIsClosing.InvokeAsync();
                break;

            case DirtyModelState:
                args.Cancel = true;
                await formStateContext.MessagePopupActionAsync();
                break;
        }
    }

    /// <summary>
    /// Accepting the prompt closes the popup and leaves the changes unsaved.
    /// </summary>
    public async Task OnAcceptMessagePopupClickAsync() => await OnFormIsClosing.InvokeAsync();

    public async Task OnRejectMessagePopupClickAsync() => await formStateContext.RejectMessagePopupActionAsync();

    /// <summary>
    /// True for any serial type other than None. This matches the line validator, which then
    /// requires NumSerieLot.
    /// </summary>
    public bool GetArticleTeNSerieLot() => EditModel.TipusSerial != TipusSerialEnum.None;

    /// <summary>
    /// Fills the line with the chosen article's data, priced for this note.
    /// </summary>
    public async Task OnSelectedArticleEventHandlerAsync(ArticleMinimalRes article)
    {
        // A cleared selection leaves the line unchanged.
        if (article == null) return;

        // The article's data is asked for in the context of this note's KeyDoc, then mapped to the
        // response type that AssignaDadesArticle takes.
        var articleData = await formFacade.GetSelArticleDataForDocumentVentaAsync(RootModel.AlbaraVentaPkeysDto.KeyDoc, article.CodiArticle);

        EditModel.CodiArticle = article.CodiArticle;
        EditModel.AssignaDadesArticle(mapper.Map<AlbaraVentaArticleResponse>(articleData));
    }

    public void OnSelectedTipusIvaEventHandler(TipusIvaMinimalRes tipusIva)
    {
        if (tipusIva == null) return;
        EditModel.CodiTipusIva = tipusIva.CodiTipusIva;
    }

    public string ShowTrad(string trad) => AppTrad[trad];

    private async Task CloseFormAsync() => await OnFormIsClosing.InvokeAsync();

    private void OnFormStateHasChangedEventHandler() => OnGridFormStateChanged?.Invoke();

    /// <summary>
    /// PropertyChanged handlers return void, so the setter that raised the event does not wait for
    /// the dirty transition to finish.
    /// </summary>
    private async void OnViewModelPropertyChangedEventHandler(object? sender, PropertyChangedEventArgs e) => await formStateContext.ModelDirtyActionAsync();

    public void Dispose()
    {
        formStateContext.OnChange -= OnFormStateHasChangedEventHandler;
        // Only the current EditModel is unsubscribed here.
        EditModel.PropertyChanged -= OnViewModelPropertyChangedEventHandler;
        GC.SuppressFinalize(this);
    }
}
