using MediatR;
using MyApp.AlbaransVentaFormStd.Plugin.Infrastructure;
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.Common.Enums;
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Localization;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Application.App.Translations;
using System.Data;


namespace MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit
{
    /// <summary>
    /// Edit request for one sales delivery note header, located by KeyDoc; every header field is
    /// sent and overwrites the stored value, so omitted strings become empty, not unchanged.
    /// </summary>
    public record AlbaraVentaEditCmd : IFeatureReq, IRequest<Result<AlbaraVentaEditCmdResponse>>
    {
        // Clau Registre a modificar 
        public int KeyDoc { get; init; }

        /// <summary>
        ///  CAMPS REGISTRE  albaranVentaCabec
        /// </summary>
        public int CodiClient { get; init; }
        public string Referencia { get; init; } = string.Empty;
        /// <summary>
        /// DateTime.MinValue means no date was supplied; it is passed to the entity as is.
        /// </summary>
        public DateTime Data { get; init; } = DateTime.MinValue;
        public string CodiFormaPago { get; init; } = string.Empty; //obligado
        public string Frequencia { get; init; } = string.Empty; //obligado
        public int Bultos { get; init; } = 0;
        public int CodiMagatzem { get; init; }
        public int CodiRepresentant { get; init; }
        public int CodiCreditor { get; init; }
        public int CodiTarifa { get; init; }
        public string CodiMoneda { get; init; } = string.Empty;
        public decimal CanviDivisa { get; init; }
        public PortsEnum Ports { get; init; }
        public decimal ImportPorts { get; init; }
        public int CodiAdreca { get; init; }  // codigo de dirección
        public string NomEnvio { get; init; } = string.Empty;
        public string Nom2Envio { get; init; } = string.Empty;
        public string DirEnvio { get; init; } = string.Empty;
        public string Dir2Envio { get; init; } = string.Empty;
        public string PaisEnvio { get; init; } = string.Empty;
        public string CodiPostalEnvio { get; init; } = string.Empty;
        public string PoblacioEnvio { get; init; } = string.Empty;
        public string ProvinciaEnvio { get; init; } = string.Empty;
        public int CodiModalitatIva { get; init; } // obligado
        public string Notes { get; init; } = string.Empty;
        public string DocumentRectificatiu { get; init; } = string.Empty;
      
    }

    /// <summary>
    /// Handler kept per request: DbIResult and the response factories share state across one call,
    /// so an instance must not serve two commands at once.
    /// </summary>
    internal class AlbaraVentaEditCmdHandler : EditCmdHandlerBase<AlbaraVenta, AlbaraVentaEditCmd, AlbaraVentaEditCmdResponse>, IRequestHandler<AlbaraVentaEditCmd, Result<AlbaraVentaEditCmdResponse>>
    {
        private ILogger<AlbaraVentaEditCmdHandler> _logger;
        private readonly IStringLocalizer<AppTranslation> _myTrad;
 
        public AlbaraVentaEditCmdHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, 
            ILogger<AlbaraVentaEditCmdHandler> logger,
            IStringLocalizer<AppTranslation> trad) : base(dbCtxWrapperFactory) {

            _logger=logger;
            _myTrad=trad;

            // The base class runs this delegate inside its transaction and exception handling;
            // without it ExecuteHandlerAsync has no work to execute.
            MainHandleDelegate = MainHandleAsync;

        }

        public async Task<Result<AlbaraVentaEditCmdResponse>> Handle(AlbaraVentaEditCmd command, CancellationToken cancellationToken) {

            // ReadCommitted keeps the read and the update in one transaction without blocking
            // other readers of committed rows.
            return await ExecuteHandlerAsync(command, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);

        }


        /// <summary>
        /// Implementación del acceso a base de datos
        /// </summary>
        /// <param name="command">Objeto con los parámetros</param>
        /// <param name="ctx">Contexto para acceder a la base de datos. Se recibe y se devuelve a las capas superiores para 
        /// que su ciclo de vida se gestione entero (a la entrada del servicio o caso de uso) aunque la ejecución pase por
        /// lógica de negocio. De este modo si algún caso de uso iterior (antes de la base de datos) requiere el uso del
        /// contexto ya estará disponible.
        /// No incluír try-catch que lo gestiona ExecuteHandlerAsync()
        /// </param>
        /// <param name="tx">Objeto transacción a nivel ORM</param>
        /// <param name="cancellationToken">Token de cancelación</param>
        /// <returns></returns>
        public async Task<Result<AlbaraVentaEditCmdResponse>> MainHandleAsync(AlbaraVentaEditCmd command, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
        {
            // Buscar el registro por su clave primaria
            var albaraVenta = await ctx.FindAsync<AlbaraVenta>(command.KeyDoc);

            // When the key is not found nothing is changed and the failure uses whatever DbIResult
            // currently holds, so no save or commit happens.
            if (albaraVenta == null) { return await FailedResponseAsync(DbIResult); }

            // Actualizar propiedad y guardar
            ModificarAlbaraVenta(albaraVenta, command);

            // DbIResult is stored on the instance because CreateFailedResponse reads it later to
            // build the result code.
            DbIResult=await ctx.SaveChangesAsync(default);

            // Commit only on a successful save result; otherwise roll back so a partial header
            // update is never kept.
            if (IsDbSuccess(DbIResult)) {
                //confirmar la transaccion si usa..
                await tx.CommitAsync();
                return await SuccedResponseAsync();
            } else {
                //cancelar la transaccion si usa..
                await tx.RollbackAsync();
                return await FailedResponseAsync(DbIResult);
            }

        }

        /// <summary>
        /// Argument order must match the ModificaRegistre signature exactly; several neighbours
        /// share a type, so a swap still compiles.
        /// </summary>
        private void ModificarAlbaraVenta(AlbaraVenta albaraVenta, AlbaraVentaEditCmd command) {

            albaraVenta.ModificaRegistre(
                command.CodiClient,
                command.Referencia,
                command.Data,
                command.CodiFormaPago,
                command.Frequencia,
                command.Bultos,
                command.CodiMagatzem,
                command.CodiRepresentant,
                command.CodiCreditor,
                command.CodiTarifa,
                command.CodiMoneda,
                command.CanviDivisa,
                command.Ports,
                command.ImportPorts,
                command.CodiAdreca,
                command.NomEnvio,
                command.Nom2Envio,
                command.DirEnvio,
                command.Dir2Envio,
                command.PaisEnvio,
                command.CodiPostalEnvio,
                command.PoblacioEnvio,
                command.ProvinciaEnvio,
                command.CodiModalitatIva,
                command.Notes,
                command.DocumentRectificatiu
                );

        }

        /// <summary>
        /// Success is always reported with ResultCode 1, independent of the save result.
        /// </summary>
        public override AlbaraVentaEditCmdResponse CreateSuccedResponse(string message) {
            return new AlbaraVentaEditCmdResponse() { ResultCode = 1, ResultMessage = message };
        }

        /// <summary>
        /// Failure carries the last database result code, so callers can tell which failure
        /// occurred.
        /// </summary>
        public override AlbaraVentaEditCmdResponse CreateFailedResponse(string message) {
            return new AlbaraVentaEditCmdResponse() { ResultCode = DbIResult, ResultMessage = message };
        }

        /// <summary>
        /// Maps the numeric database result to a message key, then translates it for the current
        /// culture.
        /// </summary>
        public override string GetTranslation(int dbResult) {

            return _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];
        }


        /// <summary>
        /// The exception is logged with the message.
        /// </summary>
        public override void LogError(Exception ex, string message) {
            _logger.LogError(ex, message);
        }

    }
}
