/*
 * Defines the Assigna operations that a director uses to fill a model piece by piece; each one
 * only sets values and returns nothing. GetModel and Reset are not part of this contract, so code
 * that needs the finished model must hold the concrete builder.
 */
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Common.Enums;

namespace MyApp.AlbaransVentaFormStd.Plugin.Builders;

public interface IAlbaraVentaAddEditModelBuilder
{
    void AssignaDadesTreball(int empresa, int canal, string serie, int exercici, DateTime dataTreball);
    /// <summary>
    /// In AlbaraVentaAddEditModelBuilder this changes only the date and keeps the empresa, canal,
    /// serie and exercici already assigned by AssignaDadesTreball.
    /// </summary>
    void AssignaDataTreball(DateTime dataTreball);
    void AssignaPartsImplicades(int codiClient, int codiCreditor, int codiRepresentant);
    void AssignaCondicions(string codiFormaPago, int codiTarifa, PortsEnum port, string codiMoneda, decimal canvi, string frequencia);
    void AssignaCanviDivisa(decimal canviDivisa);
    void AssignaTipusDocument(TipusDocumentEnum tipusDocument);
    void AssignaModalitatIva(int codiModalitatIva);
    void AssignaMagatzem(int codiMagatzem);
    void AssignaReferencia(string referencia);
    void AssignaImportsIDescomptes(
        decimal descompteEspecial, decimal descompteEspecialAmbDivisa, decimal descompteProntoPago,
        decimal descompteProntoPagoAmbDivisa, decimal importIrpf, decimal importPorts);
    void AssignaDadesEnvio(
        int codiAdreca, string nomEnvio, string nom2Envio,
        string dirEnvio, string dir2Envio, string codiPostalEnvio,
        string poblacioEnvio, string provinciaEnvio, string paisEnvio);
}
