/*
 * Blazor base component for the article grid. It passes its RootModel to an injected grid
 * controller, re-renders on the controller's OnStateChanged event, and loads grid data once the
 * first render has finished.
 */
using Microsoft.AspNetCore.Components;
using MyApp.AlbaransVentaFormStd.Plugin.Controllers;
using MyApp.AlbaransVentaFormStd.Plugin.Models;

namespace MyApp.AlbaransVentaFormStd.Plugin.Components;

public class AlbaraVentaArticleGridBase : ComponentBase, IDisposable
{
    [Inject]
    public IAlbaraVentaArticleGridController GridController { get; set; }

    [Parameter]
    public AlbaraVentaRootModel RootModel { get; set; }

    protected override async Task OnInitializedAsync()
    {
        this.GridController.OnStateChanged += StateHasChanged;
        // The key field names are set before the base initialization runs and before any data load
        // in OnAfterRenderAsync.
        await this.GridController.SetPkeyFieldNamesAsync("AlbaraVentaArticle");

        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // With no RootModel the method returns early, leaving the controller's previous RootModel
        // in place and skipping the base call.
        if (RootModel == null) return;

        GridController.RootModel = RootModel;
        
        await base.OnParametersSetAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            await GridController.LoadGridDataStateAsync();
        }
    }

    private bool disposed = false;
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                this.GridController.OnStateChanged -= StateHasChanged;
            }
            disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~AlbaraVentaArticleGridBase()
    {
        Dispose(false);
    }
}
