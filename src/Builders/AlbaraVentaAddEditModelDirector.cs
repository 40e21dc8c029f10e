/*
 * Drives an IAlbaraVentaAddEditModelBuilder through fixed sequences of Assigna calls for three
 * creation presets and for cloning. The field starts as null, so a builder must be set through the
 * write-only Builder property before any Build method runs. No Build method fetches the result;
 * the caller takes the model from the concrete builder's GetModel afterwards. Later calls in a
 * sequence overwrite fields set by earlier ones, and that order decides the final CanviDivisa.
 */
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Common.Enums;

namespace MyApp.AlbaransVentaFormStd.Plugin.Builders;

public class AlbaraVentaAddEditModelDirector
{
    private IAlbaraVentaAddEditModelBuilder builder = default!;

    public IAlbaraVentaAddEditModelBuilder Builder
    {
        set { builder = value; }
    }

    /// <summary>
    /// Sets the work context plus two defaults: CanviDivisa 1 and the AlbaraNormal document type.
    /// </summary>
    public void BuildMinimal(int codiEmpresa, int codiCanal, string codiSerie, int codiExercici, DateTime dataTreball)
    {
        builder.AssignaDadesTreball(codiEmpresa, codiCanal, codiSerie, codiExercici, dataTreball);
        builder.AssignaCanviDivisa(1);
        builder.AssignaTipusDocument(TipusDocumentEnum.AlbaraNormal); // Per defecte
    }

    public void BuildRequired(
        int codiEmpresa, int codiCanal, string codiSerie, int codiExercici,
        DateTime dataTreball,
        int codiClient, int codiCreditor, int codiRepresentant,
        string codiFormaPago, int codiMagatzem)
    {
        // AssignaCondicions runs after BuildMinimal with canvi: 0, so the model ends with
        // CanviDivisa 0, not the 1 that BuildMinimal set. This preset also fixes codiTarifa 0,
        // PortsEnum.Pagats, and an empty CodiMoneda and Frequencia.
        BuildMinimal(codiEmpresa, codiCanal, codiSerie, codiExercici, dataTreball);
        builder.AssignaPartsImplicades(codiClient, codiCreditor, codiRepresentant);
        builder.AssignaCondicions(codiFormaPago, codiTarifa: 0, port: PortsEnum.Pagats, codiMoneda: string.Empty,
            canvi: 0, frequencia: string.Empty);
        builder.AssignaMagatzem(codiMagatzem);
    }

    public void BuildFull(
        int codiEmpresa, int codiCanal, string codiSerie, int codiExercici,
        DateTime dataTreball,
        int codiClient, int codiCreditor, int codiRepresentant, string codiFormaPago, int codiTarifa, PortsEnum ports,
        string codiMoneda, decimal canviDivisa, string frequencia,
        int codiMagatzem, string referencia)
    {
        // Same order of calls as BuildRequired, so CanviDivisa ends as the argument: passing 1.25
        // gives 1.25, even though BuildMinimal set 1 first. AssignaReferencia is the only extra
        // step, and it runs last.
        BuildMinimal(codiEmpresa, codiCanal, codiSerie, codiExercici, dataTreball);
        builder.AssignaPartsImplicades(codiClient, codiCreditor, codiRepresentant);
        builder.AssignaCondicions(codiFormaPago, codiTarifa, ports, codiMoneda, canviDivisa, frequencia);
        builder.AssignaMagatzem(codiMagatzem);
        builder.AssignaReferencia(referencia);
    }

    public void BuildClone(
        int codiEmpresa, int codiExercici, string codiSerie, int codiCanal, DateTime data, int codiMagatzem,
        int codiClient, string frequencia, int codiTarifa, string codiMoneda, decimal canviDivisa,
        decimal descompteEspecial, decimal descompteEspecialAmbDivisa, decimal descompteProntoPago, decimal descompteProntoPagoAmbDivisa,
        decimal importIrpf, string codiFormaPago, int codiRepresentant, int codiCreditor, PortsEnum ports, decimal importPorts,
        int codiModalitatIva, int codiAdreca, string nomEnvio, string nom2Envio, string dirEnvio, string dir2Envio, string codiPostalEnvio,
        string poblacioEnvio, string provinciaEnvio, string paisEnvio)
    {
        // This path does not go through BuildMinimal, so nothing defaults CanviDivisa to 1 and no
        // Referencia is assigned. AssignaDadesTreball takes its values in a different order from
        // this method's parameters (canal before serie there, after exercici here), so take care
        // when reordering either list.
        builder.AssignaTipusDocument(TipusDocumentEnum.AlbaraNormal);
        builder.AssignaDadesTreball(codiEmpresa, codiCanal, codiSerie, codiExercici, data);

        builder.AssignaMagatzem(codiMagatzem);
        builder.AssignaModalitatIva(codiModalitatIva);
        builder.AssignaPartsImplicades(codiClient, codiCreditor, codiRepresentant);
        builder.AssignaCondicions(codiFormaPago, codiTarifa, ports, codiMoneda, canviDivisa, frequencia);
        // Writes the same value that AssignaCondicions just set, so CanviDivisa equals the
        // canviDivisa argument either way.
        builder.AssignaCanviDivisa(canviDivisa);
        builder.AssignaImportsIDescomptes(descompteEspecial, descompteEspecialAmbDivisa, descompteProntoPago, descompteProntoPagoAmbDivisa,
            importIrpf, importPorts);
        builder.AssignaDadesEnvio(codiAdreca, nomEnvio, nom2Envio, dirEnvio, dir2Envio, codiPostalEnvio, poblacioEnvio, provinciaEnvio,
            paisEnvio);
    }
}
