/*
 * Answers a MediatR request for the money totals of one sales albarà identified by keyDoc. Handle
 * runs MainHandleAsync through the base class's ExecuteHandlerAsync at ReadCommitted isolation.
 * MainHandleAsync reads the header with the GetAlbaraVentaSpc specification and looks up the
 * company's currency. It then packs the document and company currency codes, their decimal counts
 * and every total into a DocumentImportsReq. The GetTranslation and LogError overrides supply
 * localized messages for database result codes and route errors to the injected logger.
 */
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
using MyApp.Common.Data.Projections;
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;
using System.Data;

namespace MyApp.AlbaransVentaFormStd.Plugin.Queries.AlbaransVenta;

/// <summary>
/// The base class is parameterized by request and result types. The IRequestHandler interface lets
/// MediatR dispatch GetAlbaraVentaImportsQuery here.
/// </summary>
public class GetAlbaraVentaImportsQueryHandler
    : SingleRequestHandlerBase<
        GetAlbaraVentaImportsQuery,
        DocumentImportsReq>,
    IRequestHandler<GetAlbaraVentaImportsQuery, Result<DocumentImportsReq>>
{

    private ILogger<GetAlbaraVentaImportsQueryHandler> _logger;

    private IStringLocalizer<AppTranslation> _myTrad;

    private IMapper _mapper;

    public GetAlbaraVentaImportsQueryHandler(
        IDbCtxWrapperFactory dbCtxWrapperFactory,
        IStringLocalizer<AppTranslation> trad,
        ILogger<GetAlbaraVentaImportsQueryHandler> logger,
        IMapper mapper
    )
    : base(dbCtxWrapperFactory)
    {

        _logger = logger;
        _myTrad = trad;
        _mapper = mapper;
        // Must be assigned in the constructor, since Handle passes this delegate to
        // ExecuteHandlerAsync as the work to run.
        MainHandleDelegate = MainHandleAsync;

    }

    // Handle must call ExecuteHandlerAsync method.
    public async Task<Result<DocumentImportsReq>> Handle(
        GetAlbaraVentaImportsQuery query,
        CancellationToken cancellationToken)
    {
        // The base method receives the query, the isolation level and the delegate. Its Result is
        // returned unchanged to the caller.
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
    public async Task<Result<DocumentImportsReq>> MainHandleAsync(
     GetAlbaraVentaImportsQuery query,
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
            .FirstOrDefaultAsync(cancellationToken);

        // Fetches the company's currency record by the code on the header's Empresa navigation.
        // Its DecimalImport goes into the result next to the document currency's.
        Moneda? monedaEmpresa = await ctx.FindAsync<Moneda>(albaraVenta.Empresa.CodiMoneda);

        // Arguments are positional, so their order must match the DocumentImportsReq constructor.
        // It takes the two currency codes, then the two DecimalImport values, then each total as
        // its AmbDivisa value followed by its counterpart, from ImportBrut through ImportTotal.
        var dto = new DocumentImportsReq(
            albaraVenta.CodiMoneda,
            albaraVenta.Empresa.CodiMoneda,
            albaraVenta.Moneda.DecimalImport,
            monedaEmpresa.DecimalImport,
            albaraVenta.ImportBrutAmbDivisa,
            albaraVenta.ImportBrut,
            albaraVenta.PortsAmbDivisa,
            albaraVenta.ImportPorts,
            albaraVenta.DescompteEspecialAmbDivisa,
            albaraVenta.TotalDescompteEspecial,
            albaraVenta.DescompteProntoPagoAmbDivisa,
            albaraVenta.TotalDescompteProntoPago,
            albaraVenta.SumaBasesAmbDivisa,
            albaraVenta.SumaBases,
            albaraVenta.SumaIvaAmbDivisa,
            albaraVenta.SumaIva,
            albaraVenta.SumaRecarrecAmbDivisa,
            albaraVenta.SumaRecarrec,
            albaraVenta.IrpfAmbDivisa,
            albaraVenta.ImportIrpf,
            albaraVenta.TotalAmbDivisa,
            albaraVenta.ImportTotal);

        // Wraps the DTO in a successful Result through the base helper.
        return await SuccedResponseAsync(dto);

    }
    // getting the translated meesages depending on the current language
    // DbResult->numeric value
    // DbResultsMap.GetDbMessageMap() -> string value with the name of the translation
    public override string GetTranslation(int dbResult) => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];

    /// <summary>
    /// Base-class error hook, forwarded unchanged to the injected ILogger.
    /// </summary>
    public override void LogError(Exception ex, string message)
    {
        _logger.LogError(ex, message);
    }
}

/// <summary>
/// Query message carrying only keyDoc. Its IRequest result type matches this handler's Handle,
/// which is how MediatR pairs the two.
/// </summary>
public record GetAlbaraVentaImportsQuery(int keyDoc) : IRequest<Result<DocumentImportsReq>>;
