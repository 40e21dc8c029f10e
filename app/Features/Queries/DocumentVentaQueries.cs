/*
 * Single-value lookups that a sales document needs: a currency's decimals, its exchange rate on a
 * date, and the company's first warehouse. Each handler opens and disposes its own context. The
 * client sales-document query sends the first two through MediatR.
 */
using Dotnetsvcs.DbCtx.Abstractions;
using MediatR;
using Microsoft.EntityFrameworkCore;
using MyApp.Application.Features.MagatzemFeatures.Projections;
using MyApp.Application.Features.MonedaCanviFeatures.Projections;
using MyApp.Application.Features.MonedaFeatures.Projections;
using MyApp.Domain.Entities;

namespace MyApp.Application.Features.MonedaFeatures.Queries
{
    public record GetMonedaMinimalQuery(string CodiMoneda) : IRequest<MonedaMinimalRes>;

    internal class GetMonedaMinimalQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetMonedaMinimalQuery, MonedaMinimalRes>
    {
        public async Task<MonedaMinimalRes> Handle(GetMonedaMinimalQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // Moneda is keyed by its code alone, so FindAsync takes one value. An unknown code
            // throws KeyNotFoundException instead of returning null.
            var moneda = await ctx.FindAsync<Moneda>(query.CodiMoneda) ?? throw new KeyNotFoundException($"Moneda {query.CodiMoneda}");
            return new MonedaMinimalRes { CodiMoneda = moneda.CodiMoneda, NomMoneda = moneda.NomMoneda, DecimalImport = moneda.DecimalImport, DecimalPreu = moneda.DecimalPreu };
        }
    }
}

namespace MyApp.Application.Features.MonedaCanviFeatures.Queries
{
    /// <summary>
    /// A currency's exchange rate on a date: its last one dated up to then, 1 when it has none.
    /// </summary>
    public record GetMonedaCanviQuery(string CodiMoneda, DateTime Data) : IRequest<MonedaCanviMinimalRes>;

    internal class GetMonedaCanviQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetMonedaCanviQuery, MonedaCanviMinimalRes>
    {
        public async Task<MonedaCanviMinimalRes> Handle(GetMonedaCanviQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // Keeps only this currency's rates dated on or before Data, newest first. The cast to
            // decimal? makes FirstOrDefaultAsync give null rather than 0 when nothing matches, so
            // a missing rate is not mistaken for a zero rate.
            var canvi = await ctx.SetAsNoTracking<MonedaCanvi>().Where(m => m.CodiMoneda == query.CodiMoneda && m.Data <= query.Data)
                .OrderByDescending(m => m.Data).Select(m => (decimal?)m.Canvi).FirstOrDefaultAsync(cancellationToken);
            // Example: with rates of 1.10 on the 1st and 1.12 on the 20th, Data on the 15th gives
            // 1.10, and Data before the 1st gives 1.
            return new MonedaCanviMinimalRes { CodiMoneda = query.CodiMoneda, Canvi = canvi ?? 1 };
        }
    }
}

namespace MyApp.Application.Features.MagatzemFeatures.Queries
{
    /// <summary>
    /// The company's warehouse of lowest code.
    /// </summary>
    public record GetFirstMagatzemQuery(int CodiEmpresa) : IRequest<MagatzemMinimalRes>;

    internal class GetFirstMagatzemQueryHandler(IDbCtxWrapperFactory dbCtxWrapperFactory) : IRequestHandler<GetFirstMagatzemQuery, MagatzemMinimalRes>
    {
        public async Task<MagatzemMinimalRes> Handle(GetFirstMagatzemQuery query, CancellationToken cancellationToken)
        {
            using var ctx = dbCtxWrapperFactory.Create();
            // FirstAsync throws InvalidOperationException when the company has no warehouse,
            // whereas GetMagatzemsMinimalQuery returns an empty list in that case.
            return await ctx.SetAsNoTracking<Magatzem>().Where(m => m.CodiEmpresa == query.CodiEmpresa).OrderBy(m => m.CodiMagatzem)
                .Select(m => new MagatzemMinimalRes { CodiEmpresa = m.CodiEmpresa, CodiMagatzem = m.CodiMagatzem, NomMagatzem = m.NomMagatzem })
                .FirstAsync(cancellationToken);
        }
    }
}
