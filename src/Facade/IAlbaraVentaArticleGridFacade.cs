/*
 * Gives the article-line grid a queryable source for one keyDoc and deletes a single row
 * identified by keyDoc and linia, reporting the outcome as Result<int>.
 */
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using MyApp.AlbaransVentaFormStd.Plugin.Commands.Delete;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Common.Wrapper;
using MyApp.Facade.UI.Abstractions.Infrastructure;

namespace MyApp.AlbaransVentaFormStd.Plugin.Facade;

public interface IAlbaraVentaArticleGridFacade : IGridFacade<AlbaraVentaArticleTabularDto>
{
    Task<IQueryable<AlbaraVentaArticleTabularDto>> LoadDataSourceAsync(int keyDoc);
    Task<Result<int>> DeleteItemAsync(int keyDoc,int linia);
}
