/*
 * Applies an edit to one line of a sales delivery note inside a ReadCommitted transaction. Handle
 * passes the request and MainHandleAsync, registered as MainHandleDelegate in the constructor, to
 * the base ExecuteHandlerAsync, which calls it with a database context and transaction.
 * MainHandleAsync loads the note, lets the entity change its own line, saves, then commits or
 * rolls back according to the save result. That result is kept in DbIResult, which the failure
 * response reads as its code.
 */
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using MediatR;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using MyApp.AlbaransVentaFormStd.Plugin.Infrastructure;
using MyApp.Application.App.Translations;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;

using System.Data;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;

internal class AlbaraVentaArticleEditCmdHandler : EditCmdHandlerBase<AlbaraVentaArticle, AlbaraVentaArticleEditCmd, AlbaraVentaArticleEditCmdResponse>,
                                                   IRequestHandler<AlbaraVentaArticleEditCmd, Result<AlbaraVentaArticleEditCmdResponse>>
{
    private ILogger<AlbaraVentaArticleEditCmdHandler> _logger;
    private IStringLocalizer<AppTranslation> _myTrad;

    public AlbaraVentaArticleEditCmdHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, ILogger<AlbaraVentaArticleEditCmdHandler> logger, IStringLocalizer<AppTranslation> trad)
        : base(dbCtxWrapperFactory)
    {
        _logger = logger;
        _myTrad = trad;

        // Must be set before Handle runs, since Handle passes this delegate to the base executor.
        MainHandleDelegate = MainHandleAsync;
    }

    public async Task<Result<AlbaraVentaArticleEditCmdResponse>> Handle(AlbaraVentaArticleEditCmd command, CancellationToken cancellationToken)
    {
        return await ExecuteHandlerAsync(command, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
    }

    public async Task<Result<AlbaraVentaArticleEditCmdResponse>> MainHandleAsync(AlbaraVentaArticleEditCmd command, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
    {
        AlbaraVenta? albaraVenta = await ctx.FindAsync<AlbaraVenta>(command.KeyDoc);
        // A missing note returns a failure before any change or save is made.
        if (albaraVenta == null) return await FailedResponseAsync(DbIResult);

        // The entity applies the change to its own line; saving works through change tracking.
        ModificarArticle(albaraVenta, command);

        // Stored in the field so CreateFailedResponse can copy it into ResultCode.
        DbIResult = await ctx.SaveChangesAsync();
        if (IsDbSuccess(DbIResult))
        {
            await tx.CommitAsync();

            return await SuccedResponseAsync();
        }
        // Rolled back when the save result is not a success, so none of the change is committed.
        await tx.RollbackAsync();
        return await FailedResponseAsync(DbIResult);
    }

    public override AlbaraVentaArticleEditCmdResponse CreateSuccedResponse(string message) => new AlbaraVentaArticleEditCmdResponse() { ResultCode = 1, ResultMessage = message };
    /// <summary>
    /// Success always reports 1; failure reports the stored DbIResult.
    /// </summary>
    public override AlbaraVentaArticleEditCmdResponse CreateFailedResponse(string message) => new AlbaraVentaArticleEditCmdResponse() { ResultCode = DbIResult, ResultMessage = message };

    /// <summary>
    /// Maps the numeric database result to a message key, then looks that key up in the app
    /// translations.
    /// </summary>
    public override string GetTranslation(int dbResult) => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];

    public override void LogError(Exception ex, string message)
    {
        _logger.LogError(ex, message);
    }

    /// <summary>
    /// Forwards all command fields to the entity; MainHandleAsync does not use the returned line.
    /// </summary>
    private AlbaraVentaArticle ModificarArticle(AlbaraVenta albaraVenta, AlbaraVentaArticleEditCmd command)
    {
        return albaraVenta.ModificarArticle(command.KeyDoc, command.Linia, command.CodiArticle, command.Descripcio, command.TipusSerial, command.NumSerieLot,
                                            command.Quantitat1, command.Quantitat2, command.PreuDivisa, command.DescompteUnitat, command.PercentDescompte1, command.PercentDescompte2, command.PercentComissio,
                                            command.CodiTipusIva, command.Observacio);
    }

}
