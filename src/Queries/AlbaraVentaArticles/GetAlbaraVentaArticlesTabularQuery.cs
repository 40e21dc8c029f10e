/*
 * Builds a deferred query that lists the lines of one sales delivery note as tabular DTOs ordered
 * by line number. A projection from the injected factory supplies the select expression, which it
 * produces asynchronously from the current context. Handle runs MainHandleAsync through the base
 * class with read-committed isolation. Nothing is read from the database here, because the
 * IQueryable runs only when the caller enumerates it.
 */
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using Dotnetsvcs.Svc.Abstractions;
using MediatR;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using MyApp.AlbaransVentaFormStd.Plugin.Infrastructure;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.AlbaransVentaSharedStd.Specifications;
using MyApp.Application.App.Translations;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;
using System.Data;

namespace MyApp.AlbaransVentaFormStd.Plugin.Queries.AlbaraVentaArticles
{
    public record GetAlbaraVentaArticlesTabularQuery(int KeyDoc) : IRequest<Result<IQueryable<AlbaraVentaArticleTabularDto>>>;

    public class GetAlbaraVentaArticlesTabularQueryHandler : QueryableRequestHandlerBase<GetAlbaraVentaArticlesTabularQuery, AlbaraVentaArticleTabularDto>, IRequestHandler<GetAlbaraVentaArticlesTabularQuery, Result<IQueryable<AlbaraVentaArticleTabularDto>>>
    {
        private ILogger<GetAlbaraVentaArticlesTabularQueryHandler> _logger;
        private IStringLocalizer<AppTranslation> _myTrad;
        private IProjectionFactory<IAlbaraVentaArticleTabularProjection> _albaraVentaArticleProjectionFactory;

        public GetAlbaraVentaArticlesTabularQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, IStringLocalizer<AppTranslation> trad, IProjectionFactory<IAlbaraVentaArticleTabularProjection> albaraVentaArticleProjectionFactory, ILogger<GetAlbaraVentaArticlesTabularQueryHandler> logger) : base(dbCtxWrapperFactory)
        {
            _logger = logger;
            _myTrad = trad;
            _albaraVentaArticleProjectionFactory = albaraVentaArticleProjectionFactory;

            // Handle passes this delegate to ExecuteHandlerAsync.
            MainHandleDelegate = MainHandleAsync;
        }


        public async Task<Result<IQueryable<AlbaraVentaArticleTabularDto>>> Handle(GetAlbaraVentaArticlesTabularQuery command, CancellationToken cancellationToken)
        {
            return await ExecuteHandlerAsync(command, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
        }


        public async Task<Result<IQueryable<AlbaraVentaArticleTabularDto>>> MainHandleAsync(GetAlbaraVentaArticlesTabularQuery command, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
        {
            // A new projection is created for each request, so no projection state is shared
            // between calls.
            var projection = _albaraVentaArticleProjectionFactory.Create();
            // The projection receives the context, so the select expression it builds can depend
            // on the database.
            var projectionExpr = await projection.GetToDtoDataAsync(ctx);
            // The result is read without change tracking. Cast converts the projected elements to
            // the DTO type so that OrderBy can reach Linia, and an empty note gives an empty
            // sequence, not null.
            var result = ctx.SetAsNoTracking<AlbaraVentaArticle>().Where(new GetArticlesPerAlbaraVentaSpc(command.KeyDoc).ToExpression()).Select(projectionExpr).Cast<AlbaraVentaArticleTabularDto>().OrderBy(c => c.Linia);

            return await SuccedResponseAsync(result);
        }


        /// <summary>
        /// Maps a database result code to a message key and localizes it with the application
        /// translations.
        /// </summary>
        public override string GetTranslation(int dbResult)
        {
            var mapKey = DbResultsMap.GetDbMessageMap(dbResult);
            return _myTrad.GetString(mapKey);
        }


        public override void LogError(Exception ex, string message)
        {
            _logger.LogError(ex, message);
        }
    }


}
