/*
 * Marks as invoiced, in one save, the open delivery notes among keyDocs that also match the
 * company, channel, series, frequency, client range and cut-off date. A note that fails any of
 * these conditions is left as it is.
 */
using Dotnetsvcs.DbCtx.Abstractions;
using MyApp.Common.Enums;
using MyApp.Domain.Entities;

namespace MyApp.Application.Features.FacturaVentaFeatures.Services;

public interface IFacturarAlbaransVentaSvc
{
    Task<int> DoAsync(int codiEmpresa, int codiCanal, int codiExercici, int codiClientInicial, int codiClientFinal,
        string codiSerie, string frequencia, DateTime facturarFins, DateTime dataFactura, IList<int> keyDocs,
        CancellationToken cancellationToken);
}

/// <summary>
/// Invoices the open delivery notes that the arguments select, marking them Facturat; returns how many
/// rows it saved, so a result above zero means at least one note was invoiced.
/// </summary>
public class FacturarAlbaransVentaSvc(IDbCtxWrapperFactory dbCtxWrapperFactory) : IFacturarAlbaransVentaSvc
{
    public async Task<int> DoAsync(int codiEmpresa, int codiCanal, int codiExercici, int codiClientInicial, int codiClientFinal,
        string codiSerie, string frequencia, DateTime facturarFins, DateTime dataFactura, IList<int> keyDocs,
        CancellationToken cancellationToken)
    {
        using var ctx = dbCtxWrapperFactory.Create();
        // Both client bounds are inclusive, so a range of 10 to 20 takes clients 10 and 20, and
        // the cut-off date is too.
        var albarans = ctx.Set<AlbaraVenta>()
            .Where(a => keyDocs.Contains(a.KeyDoc)
                        && a.Estat == EstatsDocumentEnum.Oberts
                        && a.CodiEmpresa == codiEmpresa
                        && a.CodiCanal == codiCanal
                        && a.CodiSerie == codiSerie
                        && a.CodiClient >= codiClientInicial && a.CodiClient <= codiClientFinal
                        && a.Frequencia == frequencia
                        && a.Data <= facturarFins)
            .ToList();
        // MarcaFacturat changes each loaded note, so the single SaveChangesAsync below writes them
        // together; with no match the list is empty and the save returns 0.
        albarans.ForEach(a => a.MarcaFacturat());
        return await ctx.SaveChangesAsync(cancellationToken);
    }
}
