/*
 * Blazor base component for the article add/edit popup. It hands all of its parameters to an
 * injected form controller and re-renders whenever that controller raises OnGridFormStateChanged.
 * The subscription is made once on initialization and removed on disposal. The controller's popup
 * setup runs again on every parameter update.
 */
using Microsoft.AspNetCore.Components;
using MyApp.AlbaransVentaFormStd.Plugin.Controllers;
using MyApp.AlbaransVentaFormStd.Plugin.Models;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Common.Enums;

namespace MyApp.AlbaransVentaFormStd.Plugin.Components;

public class AlbaraVentaArticleAddEditBase : ComponentBase, IDisposable
{
    [Inject]
    public IAlbaraVentaArticleFormController FormController { get; set; }

    [Parameter]
    public AlbaraVentaRootModel RootModel { get; set; }

    [Parameter]
    public bool ShowPopupForm { get; set; }

    [Parameter]
    public FormAction PopupFormAction { get; set; }

    [Parameter]
    public AlbaraVentaArticlePkeysDto AlbaraVentaArticlePkeys { get; set; }

    [Parameter]
    public EventCallback PopupFormIsClosed { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        this.FormController.OnGridFormStateChanged += StateHasChanged;
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // This runs after every parameter set, not only the first, so each new combination of
        // popup visibility, action and keys from the parent initializes the controller again.
        await FormController.InitPopupFormAsync(RootModel,
                                                ShowPopupForm,
                                                PopupFormAction,
                                                AlbaraVentaArticlePkeys,
                                                PopupFormIsClosed);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }
    }

    private bool disposed = false;
    /// <summary>
    /// The disposed flag makes repeated calls harmless. The handler is only detached on an explicit
    /// Dispose, because the finalizer path passes false and skips the detach.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                this.FormController.OnGridFormStateChanged -= StateHasChanged;
            }
            disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~AlbaraVentaArticleAddEditBase()
    {
        Dispose(false);
    }
}
