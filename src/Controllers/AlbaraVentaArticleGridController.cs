/*
 * Keeps the lines grid and its popups in step with the note being edited. LoadDataAsync wraps the
 * facade's queryable in an EntityInstantFeedbackSource. New and edit only set ShowPopupForm,
 * PopupFormAction and the line's keys, which the view passes on to the line popup. Deleting takes
 * two steps: DeleteRecordAsync stores the row and shows the confirmation, and the accept handler
 * sends the delete. Closing the popup and accepting a delete both reload the grid and then invoke
 * RefreshParentForm.
 */
using DevExpress.Blazor;
using DevExpress.Data.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using MyApp.AlbaransVentaFormStd.Plugin.Facade;
using MyApp.AlbaransVentaFormStd.Plugin.Models;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Common.Data.Models;
using MyApp.Common.Enums;
using MyApp.Common.Services;
using MyApp.Persistence;

namespace MyApp.AlbaransVentaFormStd.Plugin.Controllers;

/// <summary>
/// Drives the lines grid of the note in RootModel: loading its lines, opening the line popup for a new or an
/// existing line, and deleting a line after confirming. New lines and deletions only while the note is open.
/// </summary>
public class AlbaraVentaArticleGridController : IAlbaraVentaArticleGridController
{
    private readonly IAdsToastService _adsToastService;
    private readonly IDbContextFactory<AppDbContext> _dbContextFactory;
    /// <summary>
    /// The row waiting for delete confirmation, or null when none is pending.
    /// </summary>
    private AlbaraVentaArticleTabularDto? _registreEliminar;
    private bool _deletePopupVisible;

    public AlbaraVentaArticleGridController(IAlbaraVentaArticleGridFacade gridFacade,
                                            IStringLocalizer<AlbaraVentaStdPlugin> appTrad,
                                            IAdsToastService adsToastService,
                                            IDbContextFactory<AppDbContext> dbContextFactory)
    {
        GridFacade = gridFacade;
        AppTrad = appTrad;
        _adsToastService = adsToastService;
        _dbContextFactory = dbContextFactory;
    }

    public IStringLocalizer<AlbaraVentaStdPlugin> AppTrad { get; set; }
    /// <summary>
    /// Assigned by LoadDataAsync and null until the first load.
    /// </summary>
    public EntityInstantFeedbackSource DataSource { get; set; } = null!;
    public IAlbaraVentaArticleGridFacade GridFacade { get; set; }
    public IGrid GridRef { get; set; } = null!;
    /// <summary>
    /// Filled by SetPkeyFieldNamesAsync from the EF model.
    /// </summary>
    public IReadOnlyList<string> KeyFieldNames { get; set; } = [];
    public bool Skeleton { get; set; }
    public bool ShowPopupForm { get; set; }
    public FormAction PopupFormAction { get; set; }
    public AlbaraVentaArticlePkeysDto AlbaraVentaArticlePkeys { get; set; } = null!;
    public AlbaraVentaRootModel RootModel { get; set; } = null!;
    public bool PanelLoading { get; set; }
    public EventCallback RefreshParentForm { get; set; }
    public string DecimalsImportMask { get; set; } = "N2";

    public event Action? OnStateChanged;

    public void CustomizeSummaryDisplayText(GridCustomizeSummaryDisplayTextEventArgs e) =>
        e.DisplayText = $"{ShowTrad("Total")}: {Convert.ToDecimal(e.Value).ToString(DecimalsImportMask)}";

    public bool CanNewRecord() => RootModel?.Estat == EstatsDocumentEnum.Oberts;

    public void NewRecord()
    {
        if (!CanNewRecord()) return;
        PopupFormAction = FormAction.New;
        ShowPopupForm = true;
        // The view is told to re-render so that the popup appears.
        OnStateChanged?.Invoke();
    }

    public bool CanDeleteRecord() => RootModel?.Estat == EstatsDocumentEnum.Oberts;

    public Task DeleteRecordAsync(object model)
    {
        if (!CanDeleteRecord()) return Task.CompletedTask;
        // Nothing is deleted yet: the row waits for OnAcceptMessagePopupClickAsync.
        _registreEliminar = (AlbaraVentaArticleTabularDto)model;
        _deletePopupVisible = true;
        return Task.CompletedTask;
    }

    /// <summary>
    /// This has no open-note check, so lines of an invoiced note can still be opened, read-only in
    /// the form controller. Unlike NewRecord, it raises no OnStateChanged.
    /// </summary>
    public void EditRecord(object editModel)
    {
        var registre = (AlbaraVentaArticleTabularDto)editModel;
        AlbaraVentaArticlePkeys = new AlbaraVentaArticlePkeysDto(registre.KeyDoc, registre.Linia);
        PopupFormAction = FormAction.Edit;
        ShowPopupForm = true;
    }

    public async Task LoadDataAsync()
    {
        if (RootModel == null) return;
        PanelLoading = true;
        DataSource = new EntityInstantFeedbackSource(await GridFacade.LoadDataSourceAsync(RootModel.AlbaraVentaPkeysDto.KeyDoc));
        // The mask is refreshed on each load, so a change to the note's DecimalImport reaches the
        // summary.
        DecimalsImportMask = $"N{RootModel.DecimalImport}";
        PanelLoading = false;
    }

    public async Task LoadGridDataStateAsync()
    {
        await LoadDataAsync();
        OnStateChanged?.Invoke();
    }

    public async Task OnAcceptMessagePopupClickAsync()
    {
        _deletePopupVisible = false;
        // With no pending row, the popup just hides and nothing is reloaded.
        if (_registreEliminar == null) return;
        var result = await GridFacade.DeleteItemAsync(_registreEliminar.KeyDoc, _registreEliminar.Linia);
        var resultToast = new ResultToastModel(result);
        // A failed delete is reported in the same toast. The grid and parent form are reloaded
        // either way.
        _adsToastService.ShowToast(resultToast.ResultDescription, resultToast.AdsToastLevel);
        _registreEliminar = null;
        await LoadGridDataStateAsync();
        await RefreshParentForm.InvokeAsync();
    }

    /// <summary>
    /// The Insert key starts a new line.
    /// </summary>
    public void OnKeyDown(KeyboardEventArgs e)
    {
        if (e.Key == "Insert") NewRecord();
    }

    public Task OnRejectMessagePopupClickAsync()
    {
        _deletePopupVisible = false;
        _registreEliminar = null;
        return Task.CompletedTask;
    }

    /// <summary>
    /// The grid's key fields are the primary key of the entity type named, as the EF model declares it.
    /// </summary>
    public async Task SetPkeyFieldNamesAsync(string entityType)
    {
        await using var ctx = await _dbContextFactory.CreateDbContextAsync();
        // Entity types are matched by their short CLR name. When none matches, First throws
        // InvalidOperationException.
        KeyFieldNames = ctx.Model.GetEntityTypes().First(e => e.ClrType.Name == entityType)
            .FindPrimaryKey()!.Properties.Select(p => p.Name).ToList();
    }

    public bool ShowDeletePopup() => _deletePopupVisible;

    public async Task PopupFormIsClosedAsync()
    {
        // Reloading after the popup closes shows the saved line, and refreshing the parent lets
        // the note's totals follow.
        ShowPopupForm = false;
        await LoadGridDataStateAsync();
        await RefreshParentForm.InvokeAsync();
    }

    public string ShowTrad(string trad) => AppTrad[trad];
}
