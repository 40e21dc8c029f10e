/*
 * Loads one sales delivery-note line for editing and maps it to an AlbaraVentaArticleModel that
 * carries its article, serial/lot stock and VAT type. Handle passes MainHandleAsync to the base
 * class's ExecuteHandlerAsync with read-committed isolation. The line is looked up by document key
 * and line number. A missing line is returned as a successful response whose model is null, not as
 * an error.
 */
using AutoMapper;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using MediatR;
using Microsoft.EntityFrameworkCore;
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
    public record GetAlbaraVentaArticleEditQuery(object[] Pkeys) : IRequest<Result<AlbaraVentaArticleModel>>;

    public class GetAlbaraVentaArticleEditQueryHandler : SingleRequestHandlerBase<GetAlbaraVentaArticleEditQuery, AlbaraVentaArticleModel>, IRequestHandler<GetAlbaraVentaArticleEditQuery, Result<AlbaraVentaArticleModel>>
    {
        private ILogger<GetAlbaraVentaArticleEditQueryHandler> _logger;
        private IStringLocalizer<AppTranslation> _myTrad;
        private IMapper _mapper;

        public GetAlbaraVentaArticleEditQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, IStringLocalizer<AppTranslation> trad, ILogger<GetAlbaraVentaArticleEditQueryHandler> logger, IMapper mapper) : base(dbCtxWrapperFactory)
        {
            _logger = logger;
            _myTrad = trad;
            _mapper = mapper;

            // Handle passes this delegate to ExecuteHandlerAsync.
            MainHandleDelegate = MainHandleAsync;
        }


        public async Task<Result<AlbaraVentaArticleModel>> Handle(GetAlbaraVentaArticleEditQuery query, CancellationToken cancellationToken)
        {
            return await ExecuteHandlerAsync(query, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
        }


        public async Task<Result<AlbaraVentaArticleModel>> MainHandleAsync(GetAlbaraVentaArticleEditQuery query, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
        {
            // Pkeys must hold boxed ints in the order document key, then line number; a long or
            // string element makes the unboxing cast throw. For example, Pkeys {120, 3} gives
            // keydoc 120 and linia 3.
            var keydoc = (int)query.Pkeys[0];
            var linia = (int)query.Pkeys[1];
            // The three Include calls load the navigation properties in this same query so the
            // AssignaRelacio calls below receive them; without them this query would not load
            // those entities.
            var albaraVentaArticle = await ctx.Set<AlbaraVentaArticle>().Where(new GetArticlePerAlbaraVentaSpc(keydoc, linia).ToExpression()).Include(c => c.Article)
                .Include(c => c.ExistenciaSerieLot)
                .Include(c => c.TipusIva)
                .FirstOrDefaultAsync(cancellationToken);
            // Callers must check the model for null, because the result is still a success.
            if (albaraVentaArticle is null) return await SuccedResponseAsync(null!);
            var model = _mapper.Map<AlbaraVentaArticleModel>(albaraVentaArticle);
            //Assignam relacions
            model.AssignaRelacioArticle(albaraVentaArticle.Article);
            model.AssignaRelacioExistenciaSerieLot(albaraVentaArticle.ExistenciaSerieLot);
            model.AssignaRelacioTipusIva(albaraVentaArticle.TipusIva);

            return await SuccedResponseAsync(model);
        }


        /// <summary>
        /// Turns a numeric database result code into a message key and returns that key's localized
        /// text.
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
