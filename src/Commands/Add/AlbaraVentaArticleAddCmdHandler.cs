/*
 * Adds a line to an existing AlbaraVenta inside a transaction. Handle runs MainHandleAsync through
 * the base ExecuteHandlerAsync at ReadCommitted isolation. MainHandleAsync finds the parent by
 * KeyDoc and lets the parent create the line through AfegirArticle. It then saves, and commits or
 * rolls back depending on the save result. The created line is kept in registre so
 * CreateSuccedResponse can return its KeyDoc and Linia.
 */
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Domain.Entities;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using MediatR;
using AutoMapper;
using System.Data;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Localization;
using MyApp.Application.App.Translations;
using MyApp.AlbaransVentaFormStd.Plugin.Infrastructure;
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;

internal class AlbaraVentaArticleAddCmdHandler : AddCmdHandlerBase<AlbaraVentaArticle, AlbaraVentaArticleAddCmd, AlbaraVentaArticleAddCmdResponse>, 
    IRequestHandler<AlbaraVentaArticleAddCmd, Result<AlbaraVentaArticleAddCmdResponse>>
{
    private ILogger<AlbaraVentaArticleAddCmdHandler> _logger;
    private IStringLocalizer<AppTranslation> _myTrad;
    /// <summary>
    /// Set only by CreateAlbaraVentaArticle; it stays null when the parent is not found.
    /// </summary>
    private AlbaraVentaArticle? registre = null;

    public AlbaraVentaArticleAddCmdHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, IStringLocalizer<AppTranslation> trad, ILogger<AlbaraVentaArticleAddCmdHandler> logger) : base(dbCtxWrapperFactory)
    {
        _logger = logger;
        _myTrad = trad;

        MainHandleDelegate = MainHandleAsync;

        MethodInvoker = nameof(AlbaraVentaArticleAddCmdHandler);
    }

    public async Task<Result<AlbaraVentaArticleAddCmdResponse>> Handle(AlbaraVentaArticleAddCmd command, CancellationToken cancellationToken)
    {
        return await ExecuteHandlerAsync(command, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
    }

    public async Task <Result<AlbaraVentaArticleAddCmdResponse>> MainHandleAsync(AlbaraVentaArticleAddCmd command, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
    {
        var albaraVenta = await ctx.FindAsync<AlbaraVenta>(command.KeyDoc);
        // With no document for KeyDoc, nothing is created or saved, and a failure response is
        // returned at once.
        if (albaraVenta == null) return await FailedResponseAsync(DbIResult);

        // No AddAsync is made for the line: it is created through the parent found above, and the
        // save that follows is what writes it.
        CreateAlbaraVentaArticle(albaraVenta, command);
        // DbIResult feeds both the commit choice and the failure response code.
        DbIResult = await ctx.SaveChangesAsync();

        if (IsDbSuccess(DbIResult))
        {
            await tx.CommitAsync();
            return await SuccedResponseAsync();
        }

        await tx.RollbackAsync();
        return await FailedResponseAsync(DbIResult);
    }

    /// <summary>
    /// KeyDoc and Linia are read from the line after the save to form the keys returned to the
    /// caller.
    /// </summary>
    public override AlbaraVentaArticleAddCmdResponse CreateSuccedResponse(string message) => new() { ResultCode = 1, ResultMessage = message,
                                                                                                                        AlbaraVentaArticlePkeysDto = new AlbaraVentaArticlePkeysDto(registre.KeyDoc, registre.Linia)};
    public override AlbaraVentaArticleAddCmdResponse CreateFailedResponse(string message) => new() { ResultCode = DbIResult, ResultMessage = message } ;
    public override string GetTranslation(int dbResult) => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];

    public override void LogError(Exception ex, string message)
    {
        _logger.LogError(ex, message);
    }

    private AlbaraVentaArticle CreateAlbaraVentaArticle(AlbaraVenta albaraVenta, AlbaraVentaArticleAddCmd command)
    {
        // AfegirArticle takes its values positionally, so this order must match its parameters;
        // the returned line is stored in registre for the success response.
        registre = albaraVenta.AfegirArticle (command.CodiArticle, command.Descripcio, command.TipusSerial, command.NumSerieLot, command.Quantitat1, command.Quantitat2, command.PreuDivisa, 
            command.DescompteUnitat, command.PercentDescompte1, command.PercentDescompte2, command.PercentComissio, command.CodiTipusIva, command.Observacio);
        return registre;
    }
}
