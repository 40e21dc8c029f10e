/*
 * Invoices a single sales delivery note through the shared batch invoicing service. Handle hands
 * the request and MainHandleAsync to the base ExecuteHandlerAsync under ReadCommitted.
 * MainHandleAsync wraps the note's KeyDoc in a one-element list and passes it to
 * IFacturarAlbaransVentaSvc.DoAsync together with the command's company, channel, fiscal year,
 * client range, series, frequency, cut-off date and invoice date. The service's integer result is
 * stored in DbIResult and chooses between the success response with code 1 and the failure
 * response, which carries that result as its code. MainHandleAsync itself never commits or rolls
 * back the transaction it receives.
 */
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using MediatR;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using MyApp.AlbaransVentaFormStd.Plugin.Infrastructure;
using MyApp.Application.App.Translations;
using MyApp.Application.Features.FacturaVentaFeatures.Services;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;

using System.Data;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Facturar;

internal class FacturarAlbaraVentaCmdHandler : AddCmdHandlerBase<AlbaraVenta, FacturarAlbaraVentaCmd, FacturarAlbaraVentaCmdResponse>,
                                                   IRequestHandler<FacturarAlbaraVentaCmd, Result<FacturarAlbaraVentaCmdResponse>>
{
    private ILogger<FacturarAlbaraVentaCmdHandler> _logger;
    private IStringLocalizer<AppTranslation> _myTrad;

    private IFacturarAlbaransVentaSvc _facturarAlbaransVentaSvc;

    public FacturarAlbaraVentaCmdHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, IStringLocalizer<AppTranslation> trad, ILogger<FacturarAlbaraVentaCmdHandler> logger, IFacturarAlbaransVentaSvc facturarAlbaransVentaSvc)
        : base(dbCtxWrapperFactory)
    {
        _logger = logger;
        _myTrad = trad;

        _facturarAlbaransVentaSvc = facturarAlbaransVentaSvc;

        // Registered here because Handle passes MainHandleDelegate to the base executor.
        MainHandleDelegate = MainHandleAsync;
        MethodInvoker = "AlbaraVentaArticleAddCmdHandler";
    }

    public  async Task<Result<FacturarAlbaraVentaCmdResponse>> Handle(FacturarAlbaraVentaCmd command, CancellationToken cancellationToken)
    {
        return await ExecuteHandlerAsync(command, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
    }

    public async Task<Result<FacturarAlbaraVentaCmdResponse>> MainHandleAsync(FacturarAlbaraVentaCmd command, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
    {
        // A list holding one key limits the batch service to this note.
        IList<int> keyDocs = new List<int>() { command.KeyDoc };

        // Kept in the field so CreateFailedResponse can use it as ResultCode.
        DbIResult = await _facturarAlbaransVentaSvc.DoAsync(command.CodiEmpresa, command.CodiCanal, command.CodiExercici, 
                                                            command.CodiClientInicial, command.CodiClientFinal, command.CodiSerie, command.Frequencia, 
                                                            command.FacturarFins, command.DataFactura, keyDocs,
                                                            cancellationToken);

        if (IsDbSuccess(DbIResult))
        {
            return await SuccedResponseAsync();
        }
        return await FailedResponseAsync(DbIResult);
    }


    public override FacturarAlbaraVentaCmdResponse CreateSuccedResponse(string message) => new FacturarAlbaraVentaCmdResponse() { ResultCode = 1, ResultMessage = message };
    public override FacturarAlbaraVentaCmdResponse CreateFailedResponse(string message) => new FacturarAlbaraVentaCmdResponse() { ResultCode = DbIResult, ResultMessage = message };

    /// <summary>
    /// Turns the result code into a message key and reads its translation.
    /// </summary>
    public override string GetTranslation(int dbResult) => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];

    public override void LogError(Exception ex, string message)
    {
        _logger.LogError(ex, message);
    }
}
