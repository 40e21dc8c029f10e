/*
 * Turns an AlbaraVentaAddCmd into a new AlbaraVenta entity and saves it inside a transaction.
 * Handle passes the command to the base ExecuteHandlerAsync at ReadCommitted isolation, together
 * with MainHandleDelegate, which the constructor points at MainHandleAsync. MainHandleAsync builds
 * the entity and keeps it in the registre field. It then adds and saves the entity, and commits or
 * rolls back depending on the save result. The response builders read that field and DbIResult, so
 * they depend on MainHandleAsync having run first.
 */
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using MediatR;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using MyApp.Application.App.Translations;
using MyApp.AlbaransVentaFormStd.Plugin.Infrastructure;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.Domain.Entities;
using System.Data;
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;

internal class AlbaraVentaAddCmdHandler : AddCmdHandlerBase<AlbaraVenta, AlbaraVentaAddCmd, AlbaraVentaAddCmdResponse>,
    IRequestHandler<AlbaraVentaAddCmd, Result<AlbaraVentaAddCmdResponse>>
{
    private ILogger<AlbaraVentaAddCmdHandler> _logger;
    private IStringLocalizer<AppTranslation> _myTrad;
    /// <summary>
    /// Set by MainHandleAsync and read by CreateSuccedResponse to fill the returned keys and state;
    /// it stays null until a command has been handled.
    /// </summary>
    AlbaraVenta? registre = null;
    public AlbaraVentaAddCmdHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, IStringLocalizer<AppTranslation> trad, ILogger<AlbaraVentaAddCmdHandler> logger) : base(dbCtxWrapperFactory)
    {
        _logger = logger;
        _myTrad = trad;

        // Handle passes this delegate on to ExecuteHandlerAsync, so it has to be set here before
        // any command arrives.
        MainHandleDelegate = MainHandleAsync;

        MethodInvoker = nameof(AlbaraVentaAddCmdHandler);
    }

    public async Task<Result<AlbaraVentaAddCmdResponse>> Handle(AlbaraVentaAddCmd command, CancellationToken cancellationToken)
    {
        return await ExecuteHandlerAsync(command, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
    }

    public async Task <Result<AlbaraVentaAddCmdResponse>> MainHandleAsync(AlbaraVentaAddCmd command, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
    {
        registre = CreateAlbaraVenta(command);

        await ctx.AddAsync(registre);
        // The save result is kept in DbIResult because IsDbSuccess and, on failure,
        // CreateFailedResponse both read it.
        DbIResult = await ctx.SaveChangesAsync();

        // The commit happens only after a successful save; otherwise the transaction is rolled
        // back and the failure response carries the save code.
        if (IsDbSuccess(DbIResult))
        {
            await tx.CommitAsync();
            return await SuccedResponseAsync();
        }

        await tx.RollbackAsync();
        return await FailedResponseAsync(DbIResult);
    }

    private AlbaraVenta CreateAlbaraVenta(AlbaraVentaAddCmd cmd)
    {
        // The arguments are positional, so their order must match the AlbaraVenta constructor
        // exactly; swapping two fields of the same type would still compile.
        return new AlbaraVenta(
                        cmd.CodiEmpresa, 
                        cmd.CodiCanal,    
                        cmd.CodiSerie,     
                        cmd.CodiExercici,  
                        cmd.CodiClient,    
                        cmd.Referencia,    
                        cmd.Data,         
                        cmd.CodiFormaPago,
                        cmd.Frequencia,  
                       
                        cmd.Bultos,       
                        cmd.CodiMagatzem,  
                        cmd.CodiRepresentant, 
                        cmd.CodiCreditor,  
                        cmd.CodiTarifa,    
                        cmd.CodiMoneda,    
                        cmd.CanviDivisa,   
                        cmd.Ports,        
                        cmd.ImportPorts,   
                                       
                        cmd.CodiAdreca,   
                        cmd.NomEnvio,      
                        cmd.Nom2Envio,     
                        cmd.DirEnvio,     
                        cmd.Dir2Envio,     
                        cmd.PaisEnvio,     
                        cmd.CodiPostalEnvio, 
                        cmd.PoblacioEnvio, 
                        cmd.ProvinciaEnvio, 

                        cmd.CodiModalitatIva,
                       
                        cmd.Notes,        
                        cmd.DocumentRectificatiu);
    }

    /// <summary>
    /// The success code is fixed at 1, and the keys and Estat come from registre as it stands after
    /// the save.
    /// </summary>
    public override AlbaraVentaAddCmdResponse CreateSuccedResponse(string message) => new() { ResultCode = 1, ResultMessage = message,
                                                                                                                        AlbaraVentaPkeysDto =new AlbaraVentaPkeysDto(registre.KeyDoc),
                                                                                                                        Estat = registre.Estat };
    /// <summary>
    /// On failure the code returned is the raw save result rather than a fixed value.
    /// </summary>
    public override AlbaraVentaAddCmdResponse CreateFailedResponse(string message) => new() { ResultCode = DbIResult, ResultMessage = message };
    /// <summary>
    /// Maps a database result code to a message key through DbResultsMap, then looks up its
    /// localized text.
    /// </summary>
    public override string GetTranslation(int dbResult) => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];

    public override void LogError(Exception ex, string message)
    {
        _logger.LogError(ex, message);
    }
}
