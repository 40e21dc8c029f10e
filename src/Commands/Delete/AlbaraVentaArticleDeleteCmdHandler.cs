/*
 * Deletes one article line from a sales delivery note inside a ReadCommitted transaction. Handle
 * passes MainHandleAsync to the base class's ExecuteHandlerAsync. MainHandleAsync loads the parent
 * note, asks it to remove the line, saves, and then commits or rolls back. Database result codes
 * are mapped to localized messages through DbResultsMap.
 */
using MyApp.Domain.Entities;
using MyApp.Application.Infrastructure.DbMessages;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using Microsoft.Extensions.Localization;
using MyApp.Application.App.Translations;
using Microsoft.Extensions.Logging;
using System.Data;
using MediatR;
using MyApp.AlbaransVentaFormStd.Plugin.Infrastructure;
namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Delete;

internal class AlbaraVentaArticleDeleteCmdHandler :
        DeleteCmdHandlerBase<AlbaraVentaArticle, AlbaraVentaArticleDeleteCmd>,
        IRequestHandler<AlbaraVentaArticleDeleteCmd, Common.Wrapper.Result<int>>,
        IDisposable
{
    private ILogger<AlbaraVentaArticleDeleteCmdHandler> _logger;
    private IStringLocalizer<AppTranslation> _myTrad;

    public AlbaraVentaArticleDeleteCmdHandler(IDbCtxWrapperFactory dbCtxWrapperFactory,
        ILogger<AlbaraVentaArticleDeleteCmdHandler> logger,
        IStringLocalizer<AppTranslation> trad) : base(dbCtxWrapperFactory)
    {
        _logger = logger;
        _myTrad = trad;
        // Must be set here, because Handle hands this delegate to the base executor.
        MainHandleDelegate = MainHandleAsync;
    }

    /// <summary>
    ///  Method from IRequestHandler
    /// </summary>
    /// <param name="command"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<Common.Wrapper.Result<int>> Handle(AlbaraVentaArticleDeleteCmd command, CancellationToken cancellationToken)
    {
        return await ExecuteHandlerAsync(command: command, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
    }

    public async Task<Common.Wrapper.Result<int>> MainHandleAsync(AlbaraVentaArticleDeleteCmd command,
        IDbCtxWrapper ctx,
        ITxWrapper tx,
        CancellationToken cancellationToken)
    {
        // KeyDoc finds the parent AlbaraVenta, not the line itself; the line is removed through
        // that parent.
        var searchEntity = await ctx.FindAsync<AlbaraVenta>(command.KeyDoc);

        // The lookup failed before any save in this call, so the failure reports whatever
        // DbIResult already holds.
        if (searchEntity == null) return await FailedResponseAsync(DbIResult);

        // Linia picks which line of the document KeyDoc identifies is removed.
        searchEntity.EliminaArticle(command.KeyDoc, command.Linia);

        //----- Update Db
        DbIResult = await ctx.SaveChangesAsync();
        if (IsDbSuccess(DbIResult)) //Db Ok ?
        {
            // Commits only after the save reports success, so the removal is never stored half
            // done.
            await tx.CommitAsync();
            return await SuccedResponseAsync();
        }

        await tx.RollbackAsync();
        return await FailedResponseAsync(DbIResult);
    }

    /// <summary>
    /// The numeric result is first turned into a message key, which is then localized.
    /// </summary>
    public override string GetTranslation(int dbResult) => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];
    public override void LogError(Exception ex, string message) => _logger.LogError(ex, message);

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Nothing is released when disposing, since this handler owns no disposable resources.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {

        }
    }
}
