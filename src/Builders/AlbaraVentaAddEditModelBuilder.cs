/*
 * Collects the fields of an AlbaraVentaModel through separate Assigna calls and hands the result
 * out through GetModel. Every call writes straight onto one private model instance. When two calls
 * touch the same field, the one that ran last wins: AssignaCondicions and AssignaCanviDivisa, for
 * example, both set CanviDivisa. GetModel returns the current instance and replaces it with a new
 * one, so the same builder can go on to the next model.
 */
using MyApp.AlbaransVentaFormStd.Plugin.Projections;
using MyApp.Common.Enums;

namespace MyApp.AlbaransVentaFormStd.Plugin.Builders;

public class AlbaraVentaAddEditModelBuilder : IAlbaraVentaAddEditModelBuilder
{
    /// <summary>
    /// The one instance every Assigna method writes into. Reset replaces it, so two models returned
    /// by GetModel are never the same object.
    /// </summary>
    private AlbaraVentaModel model = new AlbaraVentaModel();

    public AlbaraVentaAddEditModelBuilder()
    {
        // Reset runs here as well, so the instance from the field initializer is dropped and
        // construction ends with a newly constructed model.
        Reset();
    }

    public void Reset()
    {
        model = new AlbaraVentaModel();
    }

    public void AssignaDadesTreball(
        int codiEmpresa, int codiCanal, string codiSerie, int codiExercici,
        DateTime dataTreball)
    {
        model.CodiEmpresa = codiEmpresa;
        model.CodiCanal = codiCanal;
        model.CodiSerie = codiSerie;
        model.CodiExercici = codiExercici;
        model.Data = dataTreball;
    }

    public void AssignaDataTreball(DateTime dataTreball)
    {
        model.Data = dataTreball;
    }

    public void AssignaPartsImplicades(int codiClient, int codiCreditor, int codiRepresentant)
    {
        model.CodiClient = codiClient;
        model.CodiCreditor = codiCreditor;
        model.CodiRepresentant = codiRepresentant;
    }

    /// <summary>
    /// Sets CanviDivisa together with the other conditions. A later AssignaCanviDivisa call
    /// overwrites that value, and this call overwrites any earlier one.
    /// </summary>
    public void AssignaCondicions(string codiFormaPago, int codiTarifa, PortsEnum port, string codiMoneda, decimal canvi, string frequencia)
    {
        model.CodiFormaPago = codiFormaPago;
        model.CodiTarifa = codiTarifa;
        model.Ports = port;
        model.CodiMoneda = codiMoneda;
        model.CanviDivisa = canvi;
        model.Frequencia = frequencia;
    }

    public void AssignaCanviDivisa(decimal canviDivisa)
    {
        model.CanviDivisa = canviDivisa;
    }

    public void AssignaTipusDocument(TipusDocumentEnum tipusDocument)
    {
        model.TipoDoc = tipusDocument;
    }

    public void AssignaImportsIDescomptes(decimal descompteEspecial, decimal descompteEspecialAmbDivisa, decimal descompteProntoPago, decimal descompteProntoPagoAmbDivisa, decimal importIrpf, decimal importPorts)
    {
        model.DescompteEspecial = descompteEspecial;
        model.DescompteEspecialAmbDivisa = descompteEspecialAmbDivisa;
        model.DescompteProntoPago = descompteProntoPago;
        model.DescompteProntoPagoAmbDivisa = descompteProntoPagoAmbDivisa;
        model.ImportIrpf = importIrpf;
        model.ImportPorts = importPorts;
    }

    public void AssignaDadesEnvio(int codiAdreca, string nomEnvio, string nom2Envio, string dirEnvio, string dir2Envio, string codiPostalEnvio, string poblacioEnvio, string provinciaEnvio, string paisEnvio)
    {
        model.CodiAdreca = codiAdreca;
        model.NomEnvio = nomEnvio;
        model.Nom2Envio = nom2Envio;
        model.DirEnvio = dirEnvio;
        model.Dir2Envio = dir2Envio;
        model.CodiPostalEnvio = codiPostalEnvio;
        model.PoblacioEnvio = poblacioEnvio;
        model.ProvinciaEnvio = provinciaEnvio;
        model.PaisEnvio = paisEnvio;
    }

    public void AssignaModalitatIva(int codiModalitatIva)
    {
        model.CodiModalitatIva = codiModalitatIva;
    }

    public void AssignaMagatzem(int codiMagatzem)
    {
        model.CodiMagatzem = codiMagatzem;
    }

    public void AssignaReferencia(string referencia)
    {
        model.Referencia = referencia;
    }

    public AlbaraVentaModel GetModel()
    {
        // The order of these steps matters. SetIsNew and SetIsClean are called on the current
        // instance, and then Reset swaps in a new model. The caller therefore holds the only
        // remaining reference to the built model, and later Assigna calls cannot change it. A
        // second GetModel with no Assigna calls in between returns a new model with nothing
        // assigned.
        var retVal = model;
        retVal.SetIsNew();
        retVal.SetIsClean();
        Reset();
        return retVal;
    }
}
