/*
 * Declares the backend calls behind the header form: creating, saving and invoicing documents, and
 * loading AlbaraVentaModel instances for new, edit and clone. It also offers lookups for session,
 * client, client address, moneda, moneda canvi, magatzem and document imports. The write
 * operations return Result-wrapped command responses, and the lookups return plain DTOs.
 */
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Common.Wrapper;
using MyApp.Facade.UI.Abstractions.Infrastructure;
using System.Threading.Tasks;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Facturar;
using MyApp.Application.Features.ClientFeatures.Projections;
using MyApp.Application.Features.MagatzemFeatures.Projections;
using MyApp.Application.Features.MonedaCanviFeatures.Projections;
using MyApp.Application.Features.MonedaFeatures.Projections;
using MyApp.Application.Features.SessioFeatures.Projections;
using MyApp.Common.Data.Projections;

namespace MyApp.AlbaransVentaFormStd.Plugin.Facade;

public interface IAlbaraVentaFormFacade : IFacade
{
    Task<Result<AlbaraVentaAddCmdResponse>> AltaNouAlbaraAsync(AlbaraVentaModel model);
    Task<Result<AlbaraVentaEditCmdResponse>> SaveExistentModelAsync(AlbaraVentaModel model);
    Task<SessioDto> GetSessioAsync();
    /// <summary>
    /// A new model needs codiExercici, codiSerie and codiMagatzem, whereas edit and clone take only
    /// the keyDoc of an existing document.
    /// </summary>
    Task<AlbaraVentaModel> InitNouModelAsync(int codiExercici, string codiSerie, int codiMagatzem);
    Task<AlbaraVentaModel> InitEditModelAsync(int keyDoc);
    Task<AlbaraVentaModel> InitCloneModelAsync(int keyDoc);

    Task<ClientDocumentVentaDto> GetSelClientDataForDocumentVentaAsync(int codiClient);
    Task<MonedaMinimalRes> ObtenirMonedaAsync(string codiMoneda);
    Task<MonedaCanviMinimalRes> ObtenirCanviMonedaAsync(string codiMoneda);
    Task<MagatzemMinimalRes> GetFirstMagatzemAsync();
    Task<ClientAdrecaDocumentVentaDto> GetSelClientAdrecaDataForDocumentVentaAsync(int codiClient, int codiAdreca);
    Task<DocumentImportsReq> GetImportsAsync(int keyDoc);
    /// <summary>
    /// The only call here that takes a prepared command object instead of a model or a key.
    /// </summary>
    Task<Result<FacturarAlbaraVentaCmdResponse>> FacturarAlbaraAsync(FacturarAlbaraVentaCmd cmd);
}
