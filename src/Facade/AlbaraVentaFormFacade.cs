/*
 * Answers the header form's requests. Saves map the note model to add or edit commands and send
 * them through MediatR. Lookups of clients, currencies, rates and warehouses go out as application
 * queries, scoped by the session's company or work date. New and cloned notes come from the
 * injected director, which fills the shared builder; the facade then reads the builder's model.
 */
using AutoMapper;
using MediatR;
using MyApp.AlbaransVentaFormStd.Plugin.Builders;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Facturar;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.AlbaransVentaFormStd.Plugin.Queries.AlbaransVenta;
using MyApp.Application.Features.ClientFeatures.Projections;
using MyApp.Application.Features.ClientFeatures.Queries;
using MyApp.Application.Features.MagatzemFeatures.Projections;
using MyApp.Application.Features.MagatzemFeatures.Queries;
using MyApp.Application.Features.MonedaCanviFeatures.Projections;
using MyApp.Application.Features.MonedaCanviFeatures.Queries;
using MyApp.Application.Features.MonedaFeatures.Projections;
using MyApp.Application.Features.MonedaFeatures.Queries;
using MyApp.Application.Features.SessioFeatures.Projections;
using MyApp.Common.Data.Projections;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Facade;

/// <summary>
/// The header form's requests: this plugin's commands and queries, the application's lookups, and the
/// builder for new and cloned notes, all in the session's company and work date.
/// </summary>
public class AlbaraVentaFormFacade : IAlbaraVentaFormFacade
{
    /// <summary>
    /// The sales channel of the notes this form creates.
    /// </summary>
    private const int CodiCanalDefecte = 1;

    private readonly IMediator _mediator;
    private readonly IMapper _mapper;
    private readonly SessioDto _sessio;
    /// <summary>
    /// The director and builder are the same instances for the facade's lifetime, so each build
    /// replaces the builder's previous model.
    /// </summary>
    private readonly AlbaraVentaAddEditModelDirector _director;
    private readonly AlbaraVentaAddEditModelBuilder _builder;

    public AlbaraVentaFormFacade(IMediator mediator, IMapper mapper, SessioDto sessio,
        AlbaraVentaAddEditModelDirector director, AlbaraVentaAddEditModelBuilder builder)
    {
        _mediator = mediator;
        _mapper = mapper;
        _sessio = sessio;
        _director = director;
        _builder = builder;
        // This must happen before any build: BuildMinimal and BuildClone fill this builder, and
        // GetModel reads it afterwards.
        _director.Builder = builder;
    }

    public async Task<Result<AlbaraVentaAddCmdResponse>> AltaNouAlbaraAsync(AlbaraVentaModel model) =>
        await _mediator.Send(_mapper.Map<AlbaraVentaAddCmd>(model));

    public async Task<Result<AlbaraVentaEditCmdResponse>> SaveExistentModelAsync(AlbaraVentaModel model) =>
        await _mediator.Send(_mapper.Map<AlbaraVentaEditCmd>(model));

    public Task<SessioDto> GetSessioAsync() => Task.FromResult(_sessio);

    public Task<AlbaraVentaModel> InitNouModelAsync(int codiExercici, string codiSerie, int codiMagatzem)
    {
        // A new note takes the session's company and work date and sales channel 1. The warehouse
        // is set on the builder after the minimal build.
        _director.BuildMinimal(_sessio.CodiEmpresa, CodiCanalDefecte, codiSerie, codiExercici, _sessio.DataTreball);
        _builder.AssignaMagatzem(codiMagatzem);
        return Task.FromResult(_builder.GetModel());
    }

    public async Task<AlbaraVentaModel> InitEditModelAsync(int keyDoc) =>
        (await _mediator.Send(new GetAlbaraVentaEditQuery(keyDoc))).Data;

    public async Task<AlbaraVentaModel> InitCloneModelAsync(int keyDoc)
    {
        // The source note is loaded through the edit query.
        var origen = await InitEditModelAsync(keyDoc);
        // Header fields are copied from the source, except the date, which becomes the session's
        // work date. No KeyDoc and no lines are among the arguments.
        _director.BuildClone(origen.CodiEmpresa, origen.CodiExercici, origen.CodiSerie, origen.CodiCanal, _sessio.DataTreball, origen.CodiMagatzem,
            origen.CodiClient, origen.Frequencia, origen.CodiTarifa, origen.CodiMoneda, origen.CanviDivisa,
            origen.DescompteEspecial, origen.DescompteEspecialAmbDivisa, origen.DescompteProntoPago, origen.DescompteProntoPagoAmbDivisa,
            origen.ImportIrpf, origen.CodiFormaPago, origen.CodiRepresentant, origen.CodiCreditor, origen.Ports, origen.ImportPorts,
            origen.CodiModalitatIva, origen.CodiAdreca, origen.NomEnvio, origen.Nom2Envio, origen.DirEnvio, origen.Dir2Envio, origen.CodiPostalEnvio,
            origen.PoblacioEnvio, origen.ProvinciaEnvio, origen.PaisEnvio);
        // The cloned model is read from the same builder the director just filled.
        return _builder.GetModel();
    }

    public async Task<ClientDocumentVentaDto> GetSelClientDataForDocumentVentaAsync(int codiClient) =>
        await _mediator.Send(new GetClientDocumentVentaQuery(_sessio.CodiEmpresa, codiClient, _sessio.DataTreball));

    public async Task<MonedaMinimalRes> ObtenirMonedaAsync(string codiMoneda) =>
        await _mediator.Send(new GetMonedaMinimalQuery(codiMoneda));

    public async Task<MonedaCanviMinimalRes> ObtenirCanviMonedaAsync(string codiMoneda) =>
        await _mediator.Send(new GetMonedaCanviQuery(codiMoneda, _sessio.DataTreball));

    public async Task<MagatzemMinimalRes> GetFirstMagatzemAsync() =>
        await _mediator.Send(new GetFirstMagatzemQuery(_sessio.CodiEmpresa));

    public async Task<ClientAdrecaDocumentVentaDto> GetSelClientAdrecaDataForDocumentVentaAsync(int codiClient, int codiAdreca) =>
        await _mediator.Send(new GetClientAdrecaDocumentVentaQuery(_sessio.CodiEmpresa, codiClient, codiAdreca));

    /// <summary>
    /// The query's Data is returned as it is.
    /// </summary>
    public async Task<DocumentImportsReq> GetImportsAsync(int keyDoc) =>
        (await _mediator.Send(new GetAlbaraVentaImportsQuery(keyDoc))).Data;

    /// <summary>
    /// The command is built by the caller and sent unchanged, with no session values added.
    /// </summary>
    public async Task<Result<FacturarAlbaraVentaCmdResponse>> FacturarAlbaraAsync(FacturarAlbaraVentaCmd cmd) =>
        await _mediator.Send(cmd);
}
