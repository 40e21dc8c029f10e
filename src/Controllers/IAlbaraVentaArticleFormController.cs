/*
 * Declares what a view binds to when it adds or edits one AlbaraVentaArticleModel in a popup. The
 * interface covers the state changes for new and edit, the bound models and number masks, the
 * visibility queries for the popup and message popup, and the submit, cancel and selection
 * handlers. The popup is set up through InitPopupFormAsync, which receives the parent RootModel
 * together with the action, the line keys and an EventCallback.
 */
using System.Threading.Tasks;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MyApp.AlbaransVentaFormStd.Plugin.Models;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Application.Abstractions.Dtos;
using MyApp.Application.Features.ArticleFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.BlazorServer.Abstractions.ViewControllers;
using MyApp.Common.Enums;
using MyApp.Common.Services;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Controllers;

public interface IAlbaraVentaArticleFormController : IFormController
{
    Task SetNouModelStateAsync();
    Task SetEditRecordStateAsync(IPksDto pksDto);

    int ActiveTabIndex { get; set; }
    
    IAdsToastService AdsToastService { get; set; }
    IStringLocalizer<AlbaraVentaStdPlugin> AppTrad { get; set; }
    AlbaraVentaRootModel RootModel { get; set; }
    AlbaraVentaArticleModel EditModel { get; set; }
    
    string DecimalsPreuMask { get; set; }
    string DecimalsImportMask { get; set; }

    event Action OnGridFormStateChanged;

    /// <summary>
    /// Typed as EventCallback here, while IAlbaraVentaFormController uses Func&lt;Task&gt; for its
    /// OnFormIsClosing.
    /// </summary>
    EventCallback OnFormIsClosing { get; set; }

    bool GetIsReadOnly();

    /// <summary>
    /// Takes the same FormAction, AlbaraVentaArticlePkeysDto and AlbaraVentaRootModel types that
    /// IAlbaraVentaArticleGridController exposes as PopupFormAction, AlbaraVentaArticlePkeys and
    /// RootModel, next to its ShowPopupForm flag.
    /// </summary>
    Task InitPopupFormAsync(AlbaraVentaRootModel rootModel, bool showPopupForm, FormAction popupFormAction, AlbaraVentaArticlePkeysDto albaraVentaArticlePkeys,EventCallback popupFormIsClosed);

    bool GetPopupVisible();
    bool GetMessagePopupVisible();
    void DisplayToast(Result<int> result);
    /// <summary>
    /// The pkeys come as params object[], matching the object[] of
    /// IAlbaraVentaArticleFormFacade.InitEditModelAsync. InitNouModelAsync takes no arguments, yet
    /// the facade's version needs an AlbaraVentaPkeysDto, so the implementation has to supply one.
    /// </summary>
    Task<AlbaraVentaArticleModel> InitEditModelAsync(params object[] pkeys);
    Task<AlbaraVentaArticleModel> InitNouModelAsync();
    bool GetCanSave();
    Task HandleValidSubmitAsync();
    Task HandleInvalidSubmitAsync();
    Task OnCancelFormClickAsync();
    Task PopupClosingAsync(PopupClosingEventArgs args);
    Task OnAcceptMessagePopupClickAsync();
    Task OnRejectMessagePopupClickAsync();
    bool GetArticleTeNSerieLot();

    Task OnSelectedArticleEventHandlerAsync(ArticleMinimalRes article);
    void OnSelectedTipusIvaEventHandler(TipusIvaMinimalRes tipusIva);
    string ShowTrad(string trad);

}
