using DevExpress.XtraReports.UI;
using Microsoft.AspNetCore.Components;
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.Common.Enums;

namespace MyApp.BlazorServer.Abstractions.ViewControllers
{
    /// <summary>
    /// Marker of the controllers behind the application's forms.
    /// </summary>
    public interface IFormController { }
}

namespace MyApp.Facade.UI.Abstractions.Infrastructure
{
    /// <summary>
    /// Marker of the facades between a controller and the application's requests.
    /// </summary>
    public interface IFacade { }

    public interface IGridFacade<T> : IFacade { }
}

namespace MyApp.CommonPlugin
{
    /// <summary>
    /// The plugins of type T that the host registered.
    /// </summary>
    public class GenericPluginProvider<T>(IEnumerable<T> plugins)
    {
        public IEnumerable<T> GetPlugins() => plugins;
    }
}

namespace MyApp.FormPlugin.Abstractions
{
    /// <summary>
    /// Marker of a plugin that is the default form of its document.
    /// </summary>
    public interface IDefaultFormPlugin { }
}

namespace MyApp.AlbaraVentaStdFragmentPlugin.Abstractions
{
    /// <summary>
    /// The sales delivery note form, as a fragment that the host renders in its own page.
    /// </summary>
    public interface IAlbaraVentaFormFragmentPlugin
    {
        Task<RenderFragment> GetFragmentContentAsync(AlbaraVentaPkeysDto albaraVentaPkeys, bool showPopupForm,
            FormAction popupFormAction, AlbaraVentaTabularFilterDto filterDto, Func<Task> popupFormIsClosed);

        RenderFragment<(AlbaraVentaPkeysDto AlbaraVentaPkeys, bool ShowPopupForm, FormAction PopupFormAction,
            AlbaraVentaTabularFilterDto FilterDto, Func<Task> PopupFormIsClosed)> GetFragmentWithParamsContentAsync { get; }
    }
}

namespace MyApp.FormTabPlugin.Abstractions
{
    /// <summary>
    /// Extra tabs that a host adds to the sales delivery note form.
    /// </summary>
    public interface IAlbaraVentaFormTabPlugin
    {
        Task<IReadOnlyList<RenderFragment>> GetFormTabItemsAsync();
    }
}

namespace MyApp.ReportPlugin.Abstractions
{
    public interface IAlbaraVentaReportPlugin
    {
        Task<XtraReport> GetReportAsync(IList<int> keyDocs);
    }

    public interface IFacturaVentaReportPlugin
    {
        Task<XtraReport> GetReportAsync(IList<int> keyDocs);
    }
}
