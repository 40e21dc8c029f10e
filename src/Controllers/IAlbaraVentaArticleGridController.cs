/*
 * Declares the state and handlers behind a DevExpress grid of article lines, fed by an
 * EntityInstantFeedbackSource and an IAlbaraVentaArticleGridFacade. The grid holds the RootModel
 * and the keys, action and visibility flag that describe the popup form for a line. It also
 * exposes hooks for deleting a line, for key presses and for the step after the popup closes.
 */
using DevExpress.Blazor;
using DevExpress.Data.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MyApp.AlbaransVentaFormStd.Plugin.Facade;
using MyApp.AlbaransVentaFormStd.Plugin.Models;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Common.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using MyApp.BlazorServer.Abstractions.ViewControllers;
using MyApp.Common;

namespace MyApp.AlbaransVentaFormStd.Plugin.Controllers;

public interface IAlbaraVentaArticleGridController
{
    IStringLocalizer<AlbaraVentaStdPlugin> AppTrad { get; set; }
    EntityInstantFeedbackSource DataSource { get; set; }
    IAlbaraVentaArticleGridFacade GridFacade { get; set; }

    IGrid GridRef { get; set; }

    IReadOnlyList<string> KeyFieldNames { get; set; }
    bool Skeleton { get; set; }
    bool ShowPopupForm { get; set; }
    FormAction PopupFormAction { get; set; }
    /// <summary>
    /// Holds the keys of the line handed to the popup. Its type matches the albaraVentaArticlePkeys
    /// parameter of IAlbaraVentaArticleFormController.InitPopupFormAsync.
    /// </summary>
    AlbaraVentaArticlePkeysDto AlbaraVentaArticlePkeys { get; set; }
    AlbaraVentaRootModel RootModel { get; set; }
    bool PanelLoading { get; set; }
    EventCallback RefreshParentForm { get; set; }
    string DecimalsImportMask { get; set; }

    event Action OnStateChanged;

    void CustomizeSummaryDisplayText(GridCustomizeSummaryDisplayTextEventArgs e);
    bool CanNewRecord();
    void NewRecord();
    bool CanDeleteRecord();
    Task DeleteRecordAsync(object model);
    void EditRecord(object editModel);
    Task LoadDataAsync();
    Task LoadGridDataStateAsync();
    Task OnAcceptMessagePopupClickAsync();
    void OnKeyDown(KeyboardEventArgs e);
    Task OnRejectMessagePopupClickAsync();
    Task SetPkeyFieldNamesAsync(string entityType);
    bool ShowDeletePopup();
    Task PopupFormIsClosedAsync();
    string ShowTrad(string trad);
}
