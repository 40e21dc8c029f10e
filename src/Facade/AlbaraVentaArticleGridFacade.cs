/*
 * Sends the lines grid's query and delete command through MediatR. The query's Data is unwrapped
 * into a queryable for the grid.
 */
using MediatR;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Delete;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.AlbaransVentaFormStd.Plugin.Queries.AlbaraVentaArticles;
using MyApp.Common.Wrapper;

namespace MyApp.AlbaransVentaFormStd.Plugin.Facade;

/// <summary>
/// The lines grid's requests, through this plugin's query and delete command.
/// </summary>
public class AlbaraVentaArticleGridFacade(IMediator mediator) : IAlbaraVentaArticleGridFacade
{
    public async Task<IQueryable<AlbaraVentaArticleTabularDto>> LoadDataSourceAsync(int keyDoc) =>
        (await mediator.Send(new GetAlbaraVentaArticlesTabularQuery(keyDoc))).Data;

    /// <summary>
    /// The delete result is returned unchanged, so its messages reach the grid's toast.
    /// </summary>
    public async Task<Result<int>> DeleteItemAsync(int keyDoc, int linia) =>
        await mediator.Send(new AlbaraVentaArticleDeleteCmd(keyDoc, linia));
}
