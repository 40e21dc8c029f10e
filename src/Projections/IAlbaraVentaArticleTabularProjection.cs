using System.Linq.Expressions;
using Dotnetsvcs.DbCtx.Abstractions;
using MyApp.Domain.Entities;

namespace MyApp.AlbaransVentaFormStd.Plugin.Projections;

/// <summary>
/// Builds the expression that projects a note's line onto its grid row.
/// </summary>
public interface IAlbaraVentaArticleTabularProjection : IDisposable
{
    Task<Expression<Func<AlbaraVentaArticle, AlbaraVentaArticleTabularDto>>> GetToDtoDataAsync(IDbCtxWrapper ctx);
}
