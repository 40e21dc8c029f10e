/*
 * Models a sales delivery note and its lines as entities with private setters, so outside code
 * changes them only through their methods. The note's constructor fixes the company, channel,
 * series and exercise, and starts the note as a normal, open note. It passes every other field to
 * ModificaRegistre, the same method an edit calls. Lines are added with AfegirArticle, which
 * copies the note's keys into each new line, changed with ModificarArticle and removed with
 * EliminaArticle. CalculaTotals first has every line recompute its amount and then derives the
 * header totals, so it gives correct figures only after each line's VAT percentages are set by
 * AssignaDadesArticle.
 */
using MyApp.Common.Enums;

namespace MyApp.Domain.Entities;

/// <summary>
/// Sales delivery note header with its lines; the totals follow the lines (CalculaTotals).
/// </summary>
public class AlbaraVenta
{
    /// <summary>
    /// Parameterless and protected, so outside code can't create an empty note; only subclasses or
    /// code that builds instances by reflection can.
    /// </summary>
    protected AlbaraVenta() { }

    /// <summary>
    /// Nothing in this class sets KeyDoc, so a note built here has KeyDoc 0, and lines added while
    /// it is still 0 copy that 0 as their own KeyDoc.
    /// </summary>
    public AlbaraVenta(int codiEmpresa, int codiCanal, string codiSerie, int codiExercici, int codiClient, string referencia,
        DateTime data, string codiFormaPago, string frequencia, int bultos, int codiMagatzem, int codiRepresentant,
        int codiCreditor, int codiTarifa, string codiMoneda, decimal canviDivisa, PortsEnum ports, decimal importPorts,
        int codiAdreca, string nomEnvio, string nom2Envio, string dirEnvio, string dir2Envio, string paisEnvio,
        string codiPostalEnvio, string poblacioEnvio, string provinciaEnvio, int codiModalitatIva, string notes,
        string documentRectificatiu)
    {
        CodiEmpresa = codiEmpresa;
        CodiCanal = codiCanal;
        CodiSerie = codiSerie;
        CodiExercici = codiExercici;
        // Every new note starts as AlbaraNormal and Oberts; no method here changes TipoDoc, and
        // only MarcaFacturat changes Estat.
        TipoDoc = TipusDocumentEnum.AlbaraNormal;
        Estat = EstatsDocumentEnum.Oberts;
        // Reuses the edit method, so a new note gets the same null handling as an edited one.
        ModificaRegistre(codiClient, referencia, data, codiFormaPago, frequencia, bultos, codiMagatzem, codiRepresentant,
            codiCreditor, codiTarifa, codiMoneda, canviDivisa, ports, importPorts, codiAdreca, nomEnvio, nom2Envio, dirEnvio,
            dir2Envio, paisEnvio, codiPostalEnvio, poblacioEnvio, provinciaEnvio, codiModalitatIva, notes, documentRectificatiu);
    }

    /// <summary>
    /// The note's key; GetAlbaraVentaSpc matches on it, and ModificarArticle and EliminaArticle
    /// need it to find a line.
    /// </summary>
    public int KeyDoc { get; private set; }
    public int CodiEmpresa { get; private set; }
    public int CodiCanal { get; private set; }
    public string CodiSerie { get; private set; } = string.Empty;
    public int CodiExercici { get; private set; }
    public TipusDocumentEnum TipoDoc { get; private set; }
    /// <summary>
    /// 0 until AssignaCodiAlbara runs.
    /// </summary>
    public int CodiAlbara { get; private set; }
    public EstatsDocumentEnum Estat { get; private set; }
    public int CodiClient { get; private set; }
    public string Referencia { get; private set; } = string.Empty;
    public DateTime Data { get; private set; }
    public string CodiFormaPago { get; private set; } = string.Empty;
    public string Frequencia { get; private set; } = string.Empty;
    public int Bultos { get; private set; }
    public int CodiMagatzem { get; private set; }
    public int CodiRepresentant { get; private set; }
    public int CodiCreditor { get; private set; }
    public int CodiTarifa { get; private set; }
    public string CodiMoneda { get; private set; } = string.Empty;
    /// <summary>
    /// Multiplier from the note's currency to the company's: CalculaTotals multiplies each currency
    /// total by it, so 100.00 at 1.10 gives 110.00.
    /// </summary>
    public decimal CanviDivisa { get; private set; }
    public PortsEnum Ports { get; private set; }
    /// <summary>
    /// CalculaTotals copies this into PortsAmbDivisa unchanged, without applying CanviDivisa.
    /// </summary>
    public decimal ImportPorts { get; private set; }
    public int CodiAdreca { get; private set; }
    public string NomEnvio { get; private set; } = string.Empty;
    public string Nom2Envio { get; private set; } = string.Empty;
    public string DirEnvio { get; private set; } = string.Empty;
    public string Dir2Envio { get; private set; } = string.Empty;
    public string PaisEnvio { get; private set; } = string.Empty;
    public string CodiPostalEnvio { get; private set; } = string.Empty;
    public string PoblacioEnvio { get; private set; } = string.Empty;
    public string ProvinciaEnvio { get; private set; } = string.Empty;
    public int CodiModalitatIva { get; private set; }
    public string Notes { get; private set; } = string.Empty;
    public string DocumentRectificatiu { get; private set; } = string.Empty;

    /// <summary>
    /// Fractions (0.05 is 5 %), as the form shows them.
    /// </summary>
    public decimal DescompteEspecial { get; private set; }
    /// <summary>
    /// A fraction like DescompteEspecial, but CalculaTotals applies it to what is left after
    /// DescompteEspecial, not to the gross amount.
    /// </summary>
    public decimal DescompteProntoPago { get; private set; }
    /// <summary>
    /// Also a fraction: CalculaTotals multiplies SumaBasesAmbDivisa by it to get IrpfAmbDivisa.
    /// </summary>
    public decimal ImportIrpf { get; private set; }

    // Totals in the note's currency
    public decimal ImportBrutAmbDivisa { get; private set; }
    public decimal DescompteEspecialAmbDivisa { get; private set; }
    public decimal DescompteProntoPagoAmbDivisa { get; private set; }
    public decimal SumaBasesAmbDivisa { get; private set; }
    public decimal SumaIvaAmbDivisa { get; private set; }
    public decimal SumaRecarrecAmbDivisa { get; private set; }
    public decimal PortsAmbDivisa { get; private set; }
    public decimal IrpfAmbDivisa { get; private set; }
    /// <summary>
    /// Bases plus IVA plus recàrrec minus IRPF, all in the note's currency.
    /// </summary>
    public decimal TotalAmbDivisa { get; private set; }

    // Totals in the company's currency
    public decimal ImportBrut { get; private set; }
    public decimal TotalDescompteEspecial { get; private set; }
    public decimal TotalDescompteProntoPago { get; private set; }
    public decimal SumaBases { get; private set; }
    public decimal SumaIva { get; private set; }
    public decimal SumaRecarrec { get; private set; }
    /// <summary>
    /// TotalAmbDivisa times CanviDivisa; there is no company-currency field for ports or IRPF.
    /// </summary>
    public decimal ImportTotal { get; private set; }

    /// <summary>
    /// Declared non-null with null!, but nothing in this class assigns these navigations, so they
    /// hold whatever the loading code puts there.
    /// </summary>
    public virtual Client Client { get; private set; } = null!;
    public virtual Magatzem Magatzem { get; private set; } = null!;
    public virtual Creditor Creditor { get; private set; } = null!;
    public virtual Moneda Moneda { get; private set; } = null!;
    public virtual Empresa Empresa { get; private set; } = null!;
    /// <summary>
    /// Every line method and CalculaTotals works on this list, so only lines in it count toward the
    /// totals.
    /// </summary>
    public virtual List<AlbaraVentaArticle> Articles { get; private set; } = [];

    /// <summary>
    /// Null free-text values become empty strings, but CodiFormaPago and CodiMoneda are stored
    /// exactly as passed, null included.
    /// </summary>
    public void ModificaRegistre(int codiClient, string referencia, DateTime data, string codiFormaPago, string frequencia,
        int bultos, int codiMagatzem, int codiRepresentant, int codiCreditor, int codiTarifa, string codiMoneda,
        decimal canviDivisa, PortsEnum ports, decimal importPorts, int codiAdreca, string nomEnvio, string nom2Envio,
        string dirEnvio, string dir2Envio, string paisEnvio, string codiPostalEnvio, string poblacioEnvio,
        string provinciaEnvio, int codiModalitatIva, string notes, string documentRectificatiu)
    {
        CodiClient = codiClient;
        Referencia = referencia ?? string.Empty;
        Data = data;
        CodiFormaPago = codiFormaPago;
        Frequencia = frequencia ?? string.Empty;
        Bultos = bultos;
        CodiMagatzem = codiMagatzem;
        CodiRepresentant = codiRepresentant;
        CodiCreditor = codiCreditor;
        CodiTarifa = codiTarifa;
        CodiMoneda = codiMoneda;
        CanviDivisa = canviDivisa;
        Ports = ports;
        ImportPorts = importPorts;
        CodiAdreca = codiAdreca;
        NomEnvio = nomEnvio ?? string.Empty;
        Nom2Envio = nom2Envio ?? string.Empty;
        DirEnvio = dirEnvio ?? string.Empty;
        Dir2Envio = dir2Envio ?? string.Empty;
        PaisEnvio = paisEnvio ?? string.Empty;
        CodiPostalEnvio = codiPostalEnvio ?? string.Empty;
        PoblacioEnvio = poblacioEnvio ?? string.Empty;
        ProvinciaEnvio = provinciaEnvio ?? string.Empty;
        CodiModalitatIva = codiModalitatIva;
        Notes = notes ?? string.Empty;
        DocumentRectificatiu = documentRectificatiu ?? string.Empty;
    }

    /// <summary>
    /// Adds a line numbered after the highest one, carrying the note's keys.
    /// </summary>
    public AlbaraVentaArticle AfegirArticle(string? codiArticle, string? descripcio, TipusSerialEnum tipusSerial,
        string? numSerieLot, decimal quantitat1, decimal quantitat2, decimal preuDivisa, decimal descompteUnitat,
        decimal percentDescompte1, decimal percentDescompte2, decimal percentComissio, int codiTipusIva, string? observacio)
    {
        var linia = new AlbaraVentaArticle(this, Articles.Select(a => a.Linia).DefaultIfEmpty().Max() + 1);
        // Only the values passed are set; PercentIva, PercentRecarrec and ImportLiniaDivisa stay 0
        // until AssignaDadesArticle and CalculaImport run.
        linia.Modifica(codiArticle, descripcio, tipusSerial, numSerieLot, quantitat1, quantitat2, preuDivisa, descompteUnitat,
            percentDescompte1, percentDescompte2, percentComissio, codiTipusIva, observacio);
        // The line joins the list, so the next AfegirArticle numbers after it and CalculaTotals
        // includes it.
        Articles.Add(linia);
        return linia;
    }

    /// <summary>
    /// Replaces the values of line (keyDoc, linia); null when the note has no such line.
    /// </summary>
    public AlbaraVentaArticle ModificarArticle(int keyDoc, int linia, string? codiArticle, string? descripcio,
        TipusSerialEnum tipusSerial, string? numSerieLot, decimal quantitat1, decimal quantitat2, decimal preuDivisa,
        decimal descompteUnitat, decimal percentDescompte1, decimal percentDescompte2, decimal percentComissio,
        int codiTipusIva, string? observacio)
    {
        // Both values must match; since lines carry the KeyDoc copied when they were added, a
        // keyDoc differing from that copy finds nothing.
        var registre = Articles.FirstOrDefault(a => a.KeyDoc == keyDoc && a.Linia == linia);
        registre?.Modifica(codiArticle, descripcio, tipusSerial, numSerieLot, quantitat1, quantitat2, preuDivisa,
            descompteUnitat, percentDescompte1, percentDescompte2, percentComissio, codiTipusIva, observacio);
        return registre!;
    }

    /// <summary>
    /// Removes every line matching the pair, or none; the header totals keep their old values until
    /// CalculaTotals runs again.
    /// </summary>
    public void EliminaArticle(int keyDoc, int linia) => Articles.RemoveAll(a => a.KeyDoc == keyDoc && a.Linia == linia);

    /// <summary>
    /// Changes only the header; each line keeps the CodiAlbara it copied when AfegirArticle created
    /// it.
    /// </summary>
    public void AssignaCodiAlbara(int codiAlbara) => CodiAlbara = codiAlbara;

    /// <summary>
    /// No method here returns the note to Oberts.
    /// </summary>
    public void MarcaFacturat() => Estat = EstatsDocumentEnum.Facturat;

    /// <summary>
    /// Recomputes the header's totals from its lines: the discounts apply in turn to the gross amount,
    /// each line's VAT type gives its IVA and recàrrec, and the company's figures are the document's
    /// times CanviDivisa.
    /// </summary>
    public void CalculaTotals()
    {
        // Lines recompute first, so the sums below use amounts that match each line's current
        // quantity, price and discounts.
        Articles.ForEach(a => a.CalculaImport());
        ImportBrutAmbDivisa = Articles.Sum(a => a.ImportLiniaDivisa);
        // With a gross of 1000 and DescompteEspecial 0.10 this is 100.
        DescompteEspecialAmbDivisa = ImportBrutAmbDivisa * DescompteEspecial;
        // Applied to the amount after the first discount: with 0.02, (1000 - 100) * 0.02 = 18, so
        // the bases come to 882.
        DescompteProntoPagoAmbDivisa = (ImportBrutAmbDivisa - DescompteEspecialAmbDivisa) * DescompteProntoPago;
        // The combined share left after both discounts: 0.9 * 0.98 = 0.882, so each line's base is
        // its amount times factor, and the bases of all lines add up to SumaBasesAmbDivisa.
        var factor = (1 - DescompteEspecial) * (1 - DescompteProntoPago);
        SumaBasesAmbDivisa = ImportBrutAmbDivisa - DescompteEspecialAmbDivisa - DescompteProntoPagoAmbDivisa;
        // PercentIva is a percentage (21 means 21 %), hence the /100, unlike the header's
        // fractions: a 1000 line at 21 gives 1000 * 0.882 * 21 / 100 = 185.22.
        SumaIvaAmbDivisa = Articles.Sum(a => a.ImportLiniaDivisa * factor * a.PercentIva / 100);
        // Same as IVA with the line's recàrrec percentage: 5.2 on that line gives 45.864.
        SumaRecarrecAmbDivisa = Articles.Sum(a => a.ImportLiniaDivisa * factor * a.PercentRecarrec / 100);
        PortsAmbDivisa = ImportPorts;
        // With bases of 882 and ImportIrpf 0.15 this is 132.30.
        IrpfAmbDivisa = SumaBasesAmbDivisa * ImportIrpf;
        // Continuing the example: 882 + 185.22 + 45.864 - 132.30 = 980.784; nothing here rounds,
        // so results keep full decimal precision.
        TotalAmbDivisa = SumaBasesAmbDivisa + SumaIvaAmbDivisa + SumaRecarrecAmbDivisa - IrpfAmbDivisa;

        // Each company figure is its currency counterpart times CanviDivisa, computed after all
        // the currency totals above.
        ImportBrut = ImportBrutAmbDivisa * CanviDivisa;
        TotalDescompteEspecial = DescompteEspecialAmbDivisa * CanviDivisa;
        TotalDescompteProntoPago = DescompteProntoPagoAmbDivisa * CanviDivisa;
        SumaBases = SumaBasesAmbDivisa * CanviDivisa;
        SumaIva = SumaIvaAmbDivisa * CanviDivisa;
        SumaRecarrec = SumaRecarrecAmbDivisa * CanviDivisa;
        ImportTotal = TotalAmbDivisa * CanviDivisa;
    }
}

/// <summary>
/// One line of a sales delivery note, keyed by (KeyDoc, Linia).
/// </summary>
public class AlbaraVentaArticle
{
    /// <summary>
    /// Protected, so a line can't be created empty from outside; the only other constructor is
    /// internal.
    /// </summary>
    protected AlbaraVentaArticle() { }

    /// <summary>
    /// Copies the note's keys, date, warehouse and discount fractions once, when the line is
    /// created; nothing here updates these copies when the note later changes.
    /// </summary>
    internal AlbaraVentaArticle(AlbaraVenta albaraVenta, int linia)
    {
        KeyDoc = albaraVenta.KeyDoc;
        Linia = linia;
        CodiEmpresa = albaraVenta.CodiEmpresa;
        CodiCanal = albaraVenta.CodiCanal;
        CodiSerie = albaraVenta.CodiSerie;
        CodiExercici = albaraVenta.CodiExercici;
        TipoDoc = albaraVenta.TipoDoc;
        CodiAlbara = albaraVenta.CodiAlbara;
        Data = albaraVenta.Data;
        CodiMagatzem = albaraVenta.CodiMagatzem;
        // These copies take no part in CalculaTotals, which applies the note's own
        // DescompteEspecial and DescompteProntoPago.
        DescompteEspecial = albaraVenta.DescompteEspecial;
        DescompteProntoPago = albaraVenta.DescompteProntoPago;
    }

    public int KeyDoc { get; private set; }
    public int Linia { get; private set; }
    public int CodiEmpresa { get; private set; }
    public int CodiCanal { get; private set; }
    public string CodiSerie { get; private set; } = string.Empty;
    public int CodiExercici { get; private set; }
    public TipusDocumentEnum TipoDoc { get; private set; }
    public int CodiAlbara { get; private set; }
    public DateTime Data { get; private set; }
    public int CodiMagatzem { get; private set; }
    public string CodiArticle { get; private set; } = string.Empty;
    public string Descripcio { get; private set; } = string.Empty;
    public string CodiFamilia { get; private set; } = string.Empty;
    public string TipoUnitat { get; private set; } = string.Empty;
    /// <summary>
    /// Null when the line tracks no serial or lot number.
    /// </summary>
    public string? NumSerieLot { get; private set; }
    public TipusSerialEnum TipusSerial { get; private set; }
    public decimal Quantitat1 { get; private set; }
    public decimal Quantitat2 { get; private set; }
    public decimal PreuDivisa { get; private set; }
    public decimal DescompteUnitat { get; private set; }
    public decimal PercentDescompte1 { get; private set; }
    public decimal PercentDescompte2 { get; private set; }
    public decimal PercentComissio { get; private set; }
    public decimal PreuCostMig { get; private set; }
    public decimal DescompteEspecial { get; private set; }
    public decimal DescompteProntoPago { get; private set; }
    public int CodiTipusIva { get; private set; }
    /// <summary>
    /// A percentage set only by AssignaDadesArticle; while it is 0 the line adds nothing to
    /// SumaIvaAmbDivisa.
    /// </summary>
    public decimal PercentIva { get; private set; }
    public decimal PercentRecarrec { get; private set; }
    public string Observacio { get; private set; } = string.Empty;
    /// <summary>
    /// Set only by CalculaImport; 0 until it first runs.
    /// </summary>
    public decimal ImportLiniaDivisa { get; private set; }

    public virtual AlbaraVenta AlbaraVenta { get; private set; } = null!;
    public virtual Article Article { get; private set; } = null!;
    public virtual SerieLot? ExistenciaSerieLot { get; private set; }
    public virtual TipusIva TipusIva { get; private set; } = null!;

    internal void Modifica(string? codiArticle, string? descripcio, TipusSerialEnum tipusSerial, string? numSerieLot,
        decimal quantitat1, decimal quantitat2, decimal preuDivisa, decimal descompteUnitat, decimal percentDescompte1,
        decimal percentDescompte2, decimal percentComissio, int codiTipusIva, string? observacio)
    {
        CodiArticle = codiArticle ?? string.Empty;
        Descripcio = descripcio ?? string.Empty;
        TipusSerial = tipusSerial;
        // An empty string is stored as null, so NumSerieLot is always either null or non-empty.
        NumSerieLot = string.IsNullOrEmpty(numSerieLot) ? null : numSerieLot;
        Quantitat1 = quantitat1;
        Quantitat2 = quantitat2;
        PreuDivisa = preuDivisa;
        DescompteUnitat = descompteUnitat;
        PercentDescompte1 = percentDescompte1;
        PercentDescompte2 = percentDescompte2;
        PercentComissio = percentComissio;
        // Only the code changes here; PercentIva and PercentRecarrec keep their old values until
        // AssignaDadesArticle runs again.
        CodiTipusIva = codiTipusIva;
        Observacio = observacio ?? string.Empty;
    }

    /// <summary>
    /// Copies what the line keeps of its article (unit, family, average cost) and of its VAT type.
    /// </summary>
    public void AssignaDadesArticle(Article? article, TipusIva? tipusIva)
    {
        // A null article gives an empty unit and family and a cost of 0; a null VAT type gives 0
        // for both percentages.
        TipoUnitat = article?.CodiUnitatArticle ?? string.Empty;
        CodiFamilia = article?.CodiFamilia ?? string.Empty;
        PreuCostMig = article?.PreuCostMig ?? 0;
        PercentIva = tipusIva?.PercentIva ?? 0;
        PercentRecarrec = tipusIva?.PercentRecarrec ?? 0;
    }

    /// <summary>
    /// Quantitat1 takes no part. With Quantitat2 10, PreuDivisa 12, DescompteUnitat 2 and discounts
    /// of 10 and 5 percent: 10 * 10 * 0.9 * 0.95 = 85.5.
    /// </summary>
    public void CalculaImport() =>
        ImportLiniaDivisa = Quantitat2 * (PreuDivisa - DescompteUnitat) * (1 - PercentDescompte1 / 100) * (1 - PercentDescompte2 / 100);
}
