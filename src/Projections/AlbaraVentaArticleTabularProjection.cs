/*
 * Maps a sales delivery-note article line to its tabular DTO as an expression, copying the line's
 * fields and adding price and line-amount strings formatted with the decimal counts set on the
 * parent note's currency. Dispose does nothing.
 */
using MyApp.Domain.Entities;

namespace MyApp.AlbaransVentaFormStd.Plugin.Projections;

using System.Linq.Expressions;
using MyApp.AlbaransVentaSharedStd;

using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.Svc.Abstractions;

/// <summary>
/// Implementation of <see cref="IAlbaraVentaArticleTabularProjection"/>.
/// </summary>
public class AlbaraVentaArticleTabularProjection
(
) : IAlbaraVentaArticleTabularProjection
{
	/// <inheritdoc />
	public void Dispose()
	{
	}

	/// <inheritdoc />
	public async Task<Expression<Func<AlbaraVentaArticle, AlbaraVentaArticleTabularDto>>>
		GetToDtoDataAsync(
			IDbCtxWrapper ctx
		)
	{
		// Nothing here is asynchronous and ctx is unused, so the returned task is already
		// complete.
		await Task.CompletedTask;

		// The "N0{0}" pattern yields the N format with that many decimals: DecimalPreu 2 gives
		// "N02", so 1234.5 becomes "1,234.50" under an en-US culture.
		return albaraVentaArticle
			=> new AlbaraVentaArticleTabularDto()
			{
				CodiAlbara = albaraVentaArticle.CodiAlbara,
				KeyDoc = albaraVentaArticle.KeyDoc,
				Linia = albaraVentaArticle.Linia,
				CodiArticle = albaraVentaArticle.CodiArticle,
				Descripcio = albaraVentaArticle.Descripcio,
				TipoUnitat = albaraVentaArticle.TipoUnitat,
				Quantitat2 = albaraVentaArticle.Quantitat2,

				PreuDivisa = albaraVentaArticle.PreuDivisa,
				PreuDivisaAmbMask =
				albaraVentaArticle.PreuDivisa.ToString(
					string.Format(
						"N0{0}",
						albaraVentaArticle.AlbaraVenta.Moneda.DecimalPreu
					)
				),

				ImportLiniaDivisa = albaraVentaArticle.ImportLiniaDivisa,
				ImportLiniaDivisaAmbMask =
				albaraVentaArticle.ImportLiniaDivisa.ToString(
					string.Format(
						"N0{0}",
						albaraVentaArticle.AlbaraVenta.Moneda.DecimalImport
					)
				),
			};
	}
}
