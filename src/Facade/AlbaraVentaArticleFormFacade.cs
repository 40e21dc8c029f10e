/*
 * Answers the line form's requests for this plugin. A new line is built locally, while loading,
 * article lookup and saving go through MediatR. Before a save, AutoMapper maps the line model to
 * the matching add or edit command. The session's company is set on new lines and used in the
 * article lookup.
 */
using AutoMapper;
using MediatR;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Add;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Edit;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.AlbaransVentaFormStd.Plugin.Queries;
using MyApp.AlbaransVentaFormStd.Plugin.Queries.AlbaraVentaArticles;
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.Application.Features.SessioFeatures.Projections;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Facade;

/// <summary>
/// The line form's requests, through this plugin's commands and queries.
/// </summary>
public class AlbaraVentaArticleFormFacade(IMediator mediator, IMapper mapper, SessioDto sessio) : IAlbaraVentaArticleFormFacade
{
    public Task<AlbaraVentaArticleModel> InitNouModelAsync(AlbaraVentaPkeysDto albaraVentaPkeysDto)
    {
        // No Linia is set here. SetIsNew and then SetIsClean make the form start as new and clean.
        var model = new AlbaraVentaArticleModel { CodiEmpresa = sessio.CodiEmpresa, KeyDoc = albaraVentaPkeysDto.KeyDoc };
        model.SetIsNew();
        model.SetIsClean();
        return Task.FromResult(model);
    }

    /// <summary>
    /// The query's Data is returned as it is.
    /// </summary>
    public async Task<AlbaraVentaArticleModel> InitEditModelAsync(object[] pkeys) =>
        (await mediator.Send(new GetAlbaraVentaArticleEditQuery(pkeys))).Data;

    public async Task<ArticleDocumentVentaDto> GetSelArticleDataForDocumentVentaAsync(int keyDoc, string codiArticle) =>
        (await mediator.Send(new GetArticleForAlbaraVentaQuery(sessio.CodiEmpresa, keyDoc, codiArticle))).Data;

    /// <summary>
    /// The result is returned typed. The form controller reduces it to 1 or 0.
    /// </summary>
    public async Task<Result<AlbaraVentaArticleAddCmdResponse>> AltaArticleAsync(AlbaraVentaArticleModel model) =>
        await mediator.Send(mapper.Map<AlbaraVentaArticleAddCmd>(model));

    public async Task<Result<AlbaraVentaArticleEditCmdResponse>> SaveExistentModelAsync(AlbaraVentaArticleModel model) =>
        await mediator.Send(mapper.Map<AlbaraVentaArticleEditCmd>(model));
}
