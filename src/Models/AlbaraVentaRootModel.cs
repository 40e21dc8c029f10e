/*
 * Immutable record grouping a document's key DTO with its state, company, warehouse and
 * price/amount decimal counts.
 */
using MyApp.AlbaransVentaSharedStd.Projections;
using MyApp.Common.Enums;

namespace MyApp.AlbaransVentaFormStd.Plugin.Models;

public record AlbaraVentaRootModel(
    AlbaraVentaPkeysDto AlbaraVentaPkeysDto,
    EstatsDocumentEnum Estat,
    int CodiEmpresa,
    int CodiMagatzem,
    int DecimalPreu,
    int DecimalImport);
