/*
 * Gathers the default values for adding an article to a sales delivery note. It reads the article,
 * the delivery note and the note's client by primary key. It then looks for a special client price
 * that is valid now and uses the note's currency. The DTO joins article data, the note's date,
 * warehouse and discounts, and the special price terms when one is found.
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
using MyApp.Application.App.Translations;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;
using System.Data;

namespace MyApp.AlbaransVentaFormStd.Plugin.Queries
{
    public record GetArticleForAlbaraVentaQuery(int CodiEmpresa, int KeyDoc, string CodiArticle) : IRequest<Result<ArticleDocumentVentaDto>>;

    public class GetArticleForAlbaraVentaQueryHandler : SingleRequestHandlerBase<GetArticleForAlbaraVentaQuery, ArticleDocumentVentaDto>, IRequestHandler<GetArticleForAlbaraVentaQuery, Result<ArticleDocumentVentaDto>>
    {
        private ILogger<GetArticleForAlbaraVentaQueryHandler> _logger;
        private IStringLocalizer<AppTranslation> _myTrad;
        private IMapper _mapper;

        public GetArticleForAlbaraVentaQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, IStringLocalizer<AppTranslation> trad, ILogger<GetArticleForAlbaraVentaQueryHandler> logger, IMapper mapper) : base(dbCtxWrapperFactory)
        {
            _logger = logger;
            _myTrad = trad;
            _mapper = mapper;

            MainHandleDelegate = MainHandleAsync;
        }


        public async Task<Result<ArticleDocumentVentaDto>> Handle(GetArticleForAlbaraVentaQuery query, CancellationToken cancellationToken)
        {
            return await ExecuteHandlerAsync(query, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
        }


        public async Task<Result<ArticleDocumentVentaDto>> MainHandleAsync(GetArticleForAlbaraVentaQuery query, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
        {
            // The key values go in the order company, then article code, and must match the
            // entity's key order. The article, note and client must all exist, because each is
            // read below without a null check.
            var article = await ctx.FindAsync<Article>(query.CodiEmpresa, query.CodiArticle);


            var albaraVenta = await ctx.FindAsync<AlbaraVenta>(query.KeyDoc);
            // The client key joins the query's company with the client code stored on the delivery
            // note.
            var client = await ctx.FindAsync<Client>(query.CodiEmpresa, albaraVenta.CodiClient);
            // This takes the first special price for the same company, article and currency whose
            // DataIni to DataFin range includes the current local time, with both ends inclusive.
            // A price whose DataFin is already past is skipped.
            var preuEspecial = client.PreusEspecials.FirstOrDefault(c => c.CodiEmpresa == query.CodiEmpresa && c.CodiArticle == query.CodiArticle && c.CodiMoneda == albaraVenta.CodiMoneda && c.DataIni <= DateTime.Now && c.DataFin >= DateTime.Now);
            // With no special price, the price, unit discount, both percentage discounts and the
            // commission are all zero. The cost, VAT type and serial type always come from the
            // article.
            var dto = new ArticleDocumentVentaDto
            {
                CodiEmpresa = query.CodiEmpresa,
                CodiArticle = query.CodiArticle,
                Data = albaraVenta.Data,
                CodiMagatzem = albaraVenta.CodiMagatzem,
                CodiFamilia = article.CodiFamilia,
                TipoUnitat = article.CodiUnitatArticle,
                Descripcio = article.NomArticle,
                PreuDivisa = preuEspecial is not null ? preuEspecial.Preu : Decimal.Zero,
                DescompteUnitat = preuEspecial is not null ? preuEspecial.DteUnit : Decimal.Zero,
                PercentDescompte1 = preuEspecial is not null ? preuEspecial.PorDte1 : Decimal.Zero,
                PercentDescompte2 = preuEspecial is not null ? preuEspecial.PorDte2 : Decimal.Zero,
                PercentComissio = preuEspecial is not null ? preuEspecial.PorComis : Decimal.Zero,
                PreuCostMig = article.PreuCostMig,
                DescompteEspecial = albaraVenta.DescompteEspecial,
                DescompteProntoPago = albaraVenta.DescompteProntoPago,
                CodiTipusIva = article.CodiTipusIva,
                TipusSerial = article.CodiTipusSerial,
            };
            return await SuccedResponseAsync(dto);
        }


        /// <summary>
        /// Maps a database result code to a message key and returns its localized text.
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
