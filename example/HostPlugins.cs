/*
 * Supplies the example host's side of the form's plugins: toasts kept in a list, one extra form
 * tab and two reports. The two report plugins share one base and differ only in title; each call
 * opens a fresh context and prints, per note, a header, its articles in line order and a total.
 */
using DevExpress.Blazor;
using DevExpress.XtraReports.UI;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using MyApp.Common.Services;
using MyApp.FormTabPlugin.Abstractions;
using MyApp.Persistence;
using MyApp.ReportPlugin.Abstractions;

namespace MyApp.Example;

/// <summary>
/// The host's toasts: the messages shown so far; the Toasts component shows them as they come.
/// </summary>
public class ToastService : IAdsToastService
{
    /// <summary>
    /// Each ShowToast appends, so entries stay in call order.
    /// </summary>
    public List<(string Message, AdsToastLevel Level)> Toasts { get; } = [];

    public event Action? OnChange;

    public void ShowToast(string message, AdsToastLevel level)
    {
        Toasts.Add((message, level));
        // Raised after the add, so a handler already sees the new entry.
        OnChange?.Invoke();
    }
}

/// <summary>
/// The host's extra tab of the form: a note of where the form runs.
/// </summary>
public class HostFormTabPlugin : IAlbaraVentaFormTabPlugin
{
    public Task<IReadOnlyList<RenderFragment>> GetFormTabItemsAsync()
    {
        RenderFragment tab = builder =>
        {
            builder.OpenComponent<DxFormLayoutTabPage>(0);
            builder.AddComponentParameter(1, "Caption", "Amfitrió");
            // The tab's body is a fragment of its own, so its sequence numbers start again at 0 on
            // that separate builder.
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(0, "<p class=\"col-12 mt-2\">Pestanya afegida per l'amfitrió.</p>")));
            builder.CloseComponent();
        };
        return Task.FromResult<IReadOnlyList<RenderFragment>>([tab]);
    }
}

/// <summary>
/// Stand-in for the host's report plugins: a plain report of the notes whose keys it is given.
/// </summary>
public abstract class HostReportPlugin(IDbContextFactory<AppDbContext> dbContextFactory, string title)
{
    public async Task<XtraReport> GetReportAsync(IList<int> keyDocs)
    {
        // The context stays open until the method returns, after every line has been added.
        await using var ctx = await dbContextFactory.CreateDbContextAsync();
        var report = new XtraReport { DisplayName = title };
        foreach (var albara in ctx.Set<MyApp.Domain.Entities.AlbaraVenta>().Where(a => keyDocs.Contains(a.KeyDoc)).ToList())
        {
            // For example, series A and note 42 give A-0000042, followed by the date as
            // day/month/year, the client's fiscal name and the currency.
            report.Lines.Add($"{albara.CodiSerie}-{albara.CodiAlbara:d7} {albara.Data:dd/MM/yyyy} {albara.Client.NomFiscal} ({albara.CodiMoneda})");
            foreach (var linia in albara.Articles.OrderBy(l => l.Linia))
            {
                report.Lines.Add($"{linia.Linia}. {linia.CodiArticle} {linia.Descripcio} {linia.Quantitat2:N2} x {linia.PreuDivisa:N2} = {linia.ImportLiniaDivisa:N2}");
            }
            report.Lines.Add($"Total: {albara.TotalAmbDivisa:N2} {albara.CodiMoneda}");
        }
        return report;
    }
}

public class HostAlbaraVentaReportPlugin(IDbContextFactory<AppDbContext> dbContextFactory)
    : HostReportPlugin(dbContextFactory, "Albarà de venta"), IAlbaraVentaReportPlugin;

public class HostFacturaVentaReportPlugin(IDbContextFactory<AppDbContext> dbContextFactory)
    : HostReportPlugin(dbContextFactory, "Factura de venta"), IFacturaVentaReportPlugin;
