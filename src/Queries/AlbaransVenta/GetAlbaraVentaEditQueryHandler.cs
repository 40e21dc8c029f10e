using AutoMapper;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using MyApp.AlbaransVentaFormStd.Plugin.Infrastructure;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.AlbaransVentaSharedStd.Specifications;
using MyApp.Application.App.Translations;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;
using System;
using System.Data;

namespace MyApp.AlbaransVentaFormStd.Plugin.Queries.AlbaransVenta;

/// <summary>
/// Loads one sales delivery note with its related lookups and maps it to the edit model; the base
/// class owns the context, transaction and error handling.
/// </summary>
public class GetAlbaraVentaEditQueryHandler
    : SingleRequestHandlerBase<
        GetAlbaraVentaEditQuery,
        AlbaraVentaModel>,
    IRequestHandler<GetAlbaraVentaEditQuery, Result<AlbaraVentaModel>>
{

    private ILogger<GetAlbaraVentaEditQueryHandler> _logger;

    private IStringLocalizer<AppTranslation> _myTrad;

    private IMapper _mapper;

    public GetAlbaraVentaEditQueryHandler(
        IDbCtxWrapperFactory dbCtxWrapperFactory,
        IStringLocalizer<AppTranslation> trad,
        ILogger<GetAlbaraVentaEditQueryHandler> logger,
        IMapper mapper
    )
    : base(dbCtxWrapperFactory)
    {

        _logger = logger;
        _myTrad = trad;
        _mapper = mapper;
        // The base class runs MainHandleDelegate, so it must be set before Handle is called or
        // there is nothing to execute.
        MainHandleDelegate = MainHandleAsync;

    }

    // Handle must call ExecuteHandlerAsync method.
    public async Task<Result<AlbaraVentaModel>> Handle(
        GetAlbaraVentaEditQuery query,
        CancellationToken cancellationToken)
    {
        // Runs the delegate inside a ReadCommitted transaction, so the header and the separate
        // FindAsync lookups each see committed data but not one shared snapshot.
        return await ExecuteHandlerAsync(query, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
    }


    /// <summary>
    /// El metode principal que executa el handler per a obtenir unes dades concretes.
    /// </summary>
    /// <param name="query"></param>
    /// <param name="ctx"></param>
    /// <param name="tx"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<Result<AlbaraVentaModel>> MainHandleAsync(
     GetAlbaraVentaEditQuery query,
     IDbCtxWrapper ctx, // Could be useful to access more data
     ITxWrapper? tx, // Could be useful to create derivate transactions
     CancellationToken cancellationToken)
    {


        // *******************************************************************
        // *******************************************************************
        // Consulta principal de la capçalera d'albarà
        // *******************************************************************
        // *******************************************************************


        AlbaraVenta? albaraVenta = await ctx.Set<AlbaraVenta>()
            .Where(new GetAlbaraVentaSpc(query.keyDoc).ToExpression())
            .Include(c => c.Client)
            .Include(c => c.Magatzem)
            .Include(c => c.Creditor)
            .Include(c => c.Moneda)
            .FirstOrDefaultAsync(cancellationToken);
        
        // The header comes from FirstOrDefaultAsync, so it is null when no note matches keyDoc;
        // the dereference here then throws before any lookup runs, and that exception is what the
        // base handler receives.
        Pais? pais = await ctx.FindAsync<Pais>(albaraVenta!.PaisEnvio);
        // Tarifa and Representant have composite keys, so the key values must be passed in the
        // entity's key order, company code first.
        Tarifa? tarifa = await ctx.FindAsync<Tarifa>(albaraVenta.CodiEmpresa, albaraVenta.CodiTarifa);
        FormaPago? formaPago = await ctx.FindAsync<FormaPago>(albaraVenta.CodiFormaPago);
        Representant? representant= await ctx.FindAsync<Representant>(albaraVenta.CodiEmpresa, albaraVenta.CodiRepresentant);
        ModalitatIva? modIva= await ctx.FindAsync<ModalitatIva>(albaraVenta.CodiModalitatIva);

        // Mapegem el resultat en el model de sortida de la consulta
        var model = _mapper.Map<AlbaraVentaModel>(albaraVenta);

        // Assignem les relacions als models de sortida
        model.AssignaRelacioClient(albaraVenta.Client);
        // The included navigations are passed as loaded; any that has no matching row stays null,
        // and the Assigna methods receive it as null.
        model.AssignaRelacioMagatzem(albaraVenta.Magatzem);
        model.AssignaRelacioCreditor(albaraVenta.Creditor);
        model.AssignaRelacioMoneda(albaraVenta.Moneda);
        // The relations not loaded by Include are assigned from the FindAsync results, each of
        // which may be null when its code has no row.
        model.AssignaRelacioPais(pais);
        model.AssignaRelacioTarifa(tarifa);
        model.AssignaRelacioFormaPago(formaPago);
        model.AssignaRelacioRepresentant(representant);
        model.AssignaRelacioModIva(modIva);

        // Only the success path is built here; failures are expected to surface as exceptions
        // handled by ExecuteHandlerAsync.
        return await SuccedResponseAsync(model);

}
    // getting the translated meesages depending on the current language
    // DbResult->numeric value
    // DbResultsMap.GetDbMessageMap() -> string value with the name of the translation
    public override string GetTranslation(int dbResult) => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];

    /// <summary>
    /// Called by the base handler when the main delegate throws, so the exception reaches the
    /// handler's own logger category.
    /// </summary>
    public override void LogError( Exception ex, string message)
    {
        _logger.LogError(ex, message);
    }
}
