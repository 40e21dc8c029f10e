namespace MyApp.Common.Data.Projections;

/// <summary>
/// A document's totals, each in the document's currency beside the company's, with the decimals of each.
/// </summary>
public record DocumentImportsReq(
    string CodiMonedaDocument,
    string CodiMonedaEmpresa,
    int DecimalImportDocument,
    int DecimalImportEmpresa,
    decimal ImportBrutDocument,
    decimal ImportBrutEmpresa,
    decimal PortsDocument,
    decimal PortsEmpresa,
    decimal DescompteEspecialDocument,
    decimal DescompteEspecialEmpresa,
    decimal DescompteProntoPagoDocument,
    decimal DescompteProntoPagoEmpresa,
    decimal SumaBasesDocument,
    decimal SumaBasesEmpresa,
    decimal SumaIvaDocument,
    decimal SumaIvaEmpresa,
    decimal SumaRecarrecDocument,
    decimal SumaRecarrecEmpresa,
    decimal IrpfDocument,
    decimal IrpfEmpresa,
    decimal TotalDocument,
    decimal TotalEmpresa);
