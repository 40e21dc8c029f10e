/*
 * Holds the editable header of a sales document for a form: keys, client and shipping fields,
 * discounts and totals in base and foreign currency, notes and state. Each scalar property keeps a
 * private backing field and writes through the SetField helper inherited from BaseModel. The
 * AssignaRelacio methods fill the lookup collections from loaded domain entities. For a present
 * entity each builds a one-element list, and for null it builds an empty list. The client method
 * also fills the shipping addresses. Totals are stored as given; nothing here computes one value
 * from another.
 */
using MyApp.Application.Features.ClientFeatures.Projections;
using MyApp.Application.Features.CreditorFeatures.Projections;
using MyApp.Application.Features.FormaPagoFeatures.Projections;
using MyApp.Application.Features.MagatzemFeatures.Projections;
using MyApp.Application.Features.ModalitatIvaFeatures.Projections;
using MyApp.Application.Features.MonedaFeatures.Projections;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.RepresentantFeatures.Projections;
using MyApp.Application.Features.TarifaFeatures.Projections;
using MyApp.Application.Infrastructure.Models;
using MyApp.Common.Enums;
using MyApp.Domain.Entities;

namespace MyApp.AlbaransVentaFormStd.Plugin.Projections;

/// <summary>
/// The AutoMapper profile maps AlbaraVenta into this class and this class into the add and edit
/// commands by property name. Renaming a property here leaves its counterpart unmapped.
/// </summary>
public class AlbaraVentaModel : BaseModel
{
    public int CodiEmpresa
    {
        get => codiEmpresa;
        set => SetField(ref codiEmpresa, value);
    }
    private int codiEmpresa;

    public int CodiCanal
    {
        get => codiCanal;
        set => SetField(ref codiCanal, value);
    }
    private int codiCanal;

    /// <summary>
    /// String backing fields start as string.Empty, so a freshly built model holds empty text
    /// rather than null until a caller or mapping assigns otherwise.
    /// </summary>
    public string CodiSerie
    {
        get => codiSerie;
        set => SetField(ref codiSerie, value);
    }
    private string codiSerie = string.Empty;

    public int CodiExercici
    {
        get => codiExercici;
        set => SetField(ref codiExercici, value);
    }
    private int codiExercici;

    public TipusDocumentEnum TipoDoc
    {
        get => tipoDoc;
        set => SetField(ref tipoDoc, value);
    }
    /// <summary>
    /// A new model starts with TipusDocumentEnum.FacturaVenda as its document type and keeps it
    /// until mapping or a caller overwrites it.
    /// </summary>
    private TipusDocumentEnum tipoDoc = TipusDocumentEnum.FacturaVenda;

    public int CodiAlbara
    {
        get => codiAlbara;
        set => SetField(ref codiAlbara, value);
    }
    /// <summary>
    /// Zero here equals the int default; the explicit initializer changes nothing at runtime.
    /// </summary>
    private int codiAlbara = 0;

    public int KeyDoc
    {
        get => keyDoc;
        set => SetField(ref keyDoc, value);
    }
    private int keyDoc;

    public int CodiClient
    {
        get => codiClient;
        set => SetField(ref codiClient, value);
    }
    private int codiClient;

    public string Referencia
    {
        get => referencia;
        set => SetField(ref referencia, value);
    }
    private string referencia = string.Empty;

    /// <summary>
    /// Until assigned, Data is default(DateTime), that is DateTime.MinValue, so code reading it
    /// before mapping gets that value rather than today.
    /// </summary>
    public DateTime Data
    {
        get => data;
        set => SetField(ref data, value);
    }
    private DateTime data;

    public string CodiFormaPago
    {
        get => codiFormaPago;
        set => SetField(ref codiFormaPago, value);
    }
    private string codiFormaPago = string.Empty;

    public string Frequencia
    {
        get => frequencia;
        set => SetField(ref frequencia, value);
    }
    private string frequencia = string.Empty;

    public int Bultos
    {
        get => bultos;
        set => SetField(ref bultos, value);
    }
    private int bultos;

    public int CodiMagatzem
    {
        get => codiMagatzem;
        set => SetField(ref codiMagatzem, value);
    }
    private int codiMagatzem;

    public int CodiRepresentant
    {
        get => codiRepresentant;
        set => SetField(ref codiRepresentant, value);
    }
    private int codiRepresentant;

    public int CodiCreditor
    {
        get => codiCreditor;
        set => SetField(ref codiCreditor, value);

    }
    private int codiCreditor;

    public int CodiTarifa
    {
        get => codiTarifa;
        set => SetField(ref codiTarifa, value);
    }
    private int codiTarifa;

    public string CodiMoneda
    {
        get => codiMoneda;
        set => SetField(ref codiMoneda, value);
    }
    private string codiMoneda = string.Empty;

    /// <summary>
    /// The exchange rate starts at 0. No property in this class multiplies by it, so the AmbDivisa
    /// amounts below are never derived from it here.
    /// </summary>
    public decimal CanviDivisa
    {
        get => canviDivisa;
        set => SetField(ref canviDivisa, value);
    }
    private decimal canviDivisa;

    public PortsEnum Ports
    {
        get => ports;
        set => SetField(ref ports, value);
    }
    private PortsEnum ports;

    public int CodiAdreca
    {
        get => codiAdreca;
        set => SetField(ref codiAdreca, value);
    }
    private int codiAdreca;

    public string NomEnvio
    {
        get => nomEnvio;
        set => SetField(ref nomEnvio, value);
    }
    private string nomEnvio = string.Empty;

    public string Nom2Envio
    {
        get => nom2Envio;
        set => SetField(ref nom2Envio, value);
    }
    private string nom2Envio = string.Empty;

    public string DirEnvio
    {
        get => dirEnvio;
        set => SetField(ref dirEnvio, value);
    }
    private string dirEnvio = string.Empty;

    public string Dir2Envio
    {
        get => dir2Envio;
        set => SetField(ref dir2Envio, value);
    }
    private string dir2Envio = string.Empty;

    public string PaisEnvio
    {
        get => paisEnvio;
        set => SetField(ref paisEnvio, value);
    }
    private string paisEnvio = string.Empty;

    public string CodiPostalEnvio
    {
        get => codiPostalEnvio;
        set => SetField(ref codiPostalEnvio, value);
    }
    private string codiPostalEnvio = string.Empty;

    public string PoblacioEnvio
    {
        get => poblacioEnvio;
        set => SetField(ref poblacioEnvio, value);
    }
    private string poblacioEnvio = string.Empty;

    public string ProvinciaEnvio
    {
        get => provinciaEnvio;
        set => SetField(ref provinciaEnvio, value);
    }
    private string provinciaEnvio = string.Empty;

    public int CodiModalitatIva
    {
        get => codiModalitatIva;
        set => SetField(ref codiModalitatIva, value);
    }
    private int codiModalitatIva;

    /// <summary>
    /// The base-currency amounts from here to ImportTotal are independent stored values. For
    /// example, setting ImportBrut does not update SumaBases or ImportTotal, so whoever fills them
    /// must keep them consistent.
    /// </summary>
    public decimal ImportBrut
    {
        get => importBrut;
        set => SetField(ref importBrut, value);
    }
    private decimal importBrut;

    public decimal DescompteEspecial
    {
        get => descompteEspecial;
        set => SetField(ref descompteEspecial, value);
    }
    private decimal descompteEspecial;

    /// <summary>
    /// The percentage-style discount and its total amount are kept as separate fields with no link
    /// between them in this class.
    /// </summary>
    public decimal TotalDescompteEspecial
    {
        get => totalDescompteEspecial;
        set => SetField(ref totalDescompteEspecial, value);
    }
    private decimal totalDescompteEspecial;

    public decimal DescompteProntoPago
    {
        get => descompteProntoPago;
        set => SetField(ref descompteProntoPago, value);
    }
    private decimal descompteProntoPago;

    public decimal TotalDescompteProntoPago
    {
        get => totalDescompteProntoPago;
        set => SetField(ref totalDescompteProntoPago, value);
    }
    private decimal totalDescompteProntoPago;

    public decimal SumaBases
    {
        get => sumaBases;
        set => SetField(ref sumaBases, value);
    }
    private decimal sumaBases;

    public decimal SumaIva
    {
        get => sumaIva;
        set => SetField(ref sumaIva, value);
    }
    private decimal sumaIva;

    public decimal SumaRecarrec
    {
        get => sumaRecarrec;
        set => SetField(ref sumaRecarrec, value);
    }
    private decimal sumaRecarrec;

    public decimal ImportPorts
    {
        get => importPorts;
        set => SetField(ref importPorts, value);
    }
    private decimal importPorts;

    public decimal ImportIrpf
    {
        get => importIrpf;
        set => SetField(ref importIrpf, value);
    }
    private decimal importIrpf;

    public decimal ImportTotal
    {
        get => importTotal;
        set => SetField(ref importTotal, value);
    }
    private decimal importTotal;

    public string Notes
    {
        get => notes;
        set => SetField(ref notes, value);
    }
    private string notes = string.Empty;

    public EstatsDocumentEnum Estat
    {
        get => estat;
        set => SetField(ref estat, value);
    }
    private EstatsDocumentEnum estat;

    /// <summary>
    /// The AmbDivisa fields mirror the base-currency totals one for one. Like those, they are plain
    /// stored values with no calculation tying them to CanviDivisa.
    /// </summary>
    public decimal ImportBrutAmbDivisa
    {
        get => importBrutAmbDivisa;
        set => SetField(ref importBrutAmbDivisa, value);
    }
    private decimal importBrutAmbDivisa;

    public decimal DescompteEspecialAmbDivisa
    {
        get => descompteEspecialAmbDivisa;
        set => SetField(ref descompteEspecialAmbDivisa, value);
    }
    private decimal descompteEspecialAmbDivisa;

    public decimal DescompteProntoPagoAmbDivisa
    {
        get => descompteProntoPagoAmbDivisa;
        set => SetField(ref descompteProntoPagoAmbDivisa, value);
    }
    private decimal descompteProntoPagoAmbDivisa;

    public decimal SumaBasesAmbDivisa
    {
        get => sumaBasesAmbDivisa;
        set => SetField(ref sumaBasesAmbDivisa, value);
    }
    private decimal sumaBasesAmbDivisa;

    public decimal SumaIvaAmbDivisa
    {
        get => sumaIvaAmbDivisa;
        set => SetField(ref sumaIvaAmbDivisa, value);
    }
    private decimal sumaIvaAmbDivisa;

    public decimal SumaRecarrecAmbDivisa
    {
        get => sumaRecarrecAmbDivisa;
        set => SetField(ref sumaRecarrecAmbDivisa, value);
    }
    private decimal sumaRecarrecAmbDivisa;

    public decimal PortsAmbDivisa
    {
        get => portsAmbDivisa;
        set => SetField(ref portsAmbDivisa, value);
    }
    private decimal portsAmbDivisa;

    public decimal IrpfAmbDivisa
    {
        get => irpfAmbDivisa;
        set => SetField(ref irpfAmbDivisa, value);
    }
    private decimal irpfAmbDivisa;

    public decimal TotalAmbDivisa
    {
        get => totalAmbDivisa;
        set => SetField(ref totalAmbDivisa, value);
    }
    private decimal totalAmbDivisa;

    /// <summary>
    /// Holds a reference to another document as text, starting empty like the other strings.
    /// </summary>
    public string DocumentRectificatiu
    {
        get => documentRectificatiu;
        set => SetField(ref documentRectificatiu, value);
    }
    private string documentRectificatiu = string.Empty;

    /// <summary>
    /// The lookup collections are plain auto-properties. They do not pass through SetField and
    /// start as null until the matching AssignaRelacio method runs.
    /// </summary>
    public IEnumerable<ClientMinimalRes> Clients { get; set; }

    public IEnumerable<ClientAdrecaMinimalRes> AdrecesEnvio { get; set; }

    public IEnumerable<PaisMinimalRes> Paisos { get; set; }

    public IEnumerable<MonedaMinimalRes> Monedes { get; set; }

    public IEnumerable<MagatzemMinimalRes> Magatzems { get; set; }

    public IEnumerable<TarifaMinimalRes> Tarifes { get; set; }

    public IEnumerable<FormaPagoMinimalRes> FormesPago { get; set; }

    public IEnumerable<RepresentantMinimalRes> Representants { get; set; }

    public IEnumerable<CreditorMinimalRes> Creditors { get; set; }

    public IEnumerable<ModalitatIvaMinimalRes> ModalitatIves { get; set; }

    /// <summary>
    /// Replaces Clients with a single entry copied from the entity: company, client code and fiscal
    /// name only. It then rebuilds AdrecesEnvio from that client's addresses. The caller must pass
    /// a client whose Adreces collection is non-null, because the ordering call in the helper runs
    /// on it.
    /// </summary>
    public void AssignaRelacioClient(Client client)
    {
        if (client != null)
        {
            // Client
            Clients = new List<ClientMinimalRes> { new() {
                CodiEmpresa = client.CodiEmpresa,
                CodiClient = client.CodiClient,
                NomFiscal = client.NomFiscal
                }
            };

            // Adreces
            AssignaRelacioClientAdreces(client.Adreces);
        }
        else
        {
            // For a null client both lists become empty collections rather than null, so any
            // previous client and its addresses are cleared together.
            Clients = [];
            AdrecesEnvio = [];
        }
    }

    /// <summary>
    /// Copies each address into a minimal result sorted ascending by CodiAdreca. For example, codes
    /// 3, 1, 2 come out as 1, 2, 3. OrderBy is stable, so addresses sharing a code keep their input
    /// order. The new list replaces AdrecesEnvio wholesale; an empty input gives an empty list.
    /// </summary>
    private void AssignaRelacioClientAdreces(IReadOnlyList<ClientAdreca> adreces)
    {
        List<ClientAdrecaMinimalRes> res = [];

        foreach (ClientAdreca clientAdreca in adreces.OrderBy(o => o.CodiAdreca))
        {
            res.Add(new()
            {
                CodiEmpresa = clientAdreca.CodiEmpresa,
                CodiClient = clientAdreca.CodiClient,
                CodiAdreca = clientAdreca.CodiAdreca,
                Descripcio = clientAdreca.Descripcio
            });
        }

        AdrecesEnvio = res;
    }

    /// <summary>
    /// Same single-or-empty pattern: a present warehouse yields one entry with company, code and
    /// name, and null clears the list.
    /// </summary>
    public void AssignaRelacioMagatzem(Magatzem magatzem)
    {
        if (magatzem != null)
        {
            // Magatzems
            Magatzems = new List<MagatzemMinimalRes> { new() {
                CodiEmpresa = magatzem.CodiEmpresa,
                CodiMagatzem = magatzem.CodiMagatzem,
                NomMagatzem = magatzem.NomMagatzem
                }
            };
        }
        else
        {
            Magatzems = [];
        }
    }

    /// <summary>
    /// A present creditor becomes one entry with company, code and fiscal name; null leaves an
    /// empty list.
    /// </summary>
    public void AssignaRelacioCreditor(Creditor creditor)
    {
        if (creditor != null)
        {
            Creditors = new List<CreditorMinimalRes> { new() {
                CodiEmpresa = creditor.CodiEmpresa,
                CodiCreditor = creditor.CodiCreditor,
                NomFiscal = creditor.NomFiscal
                }
            };
        }
        else
        {
            Creditors = [];
        }
    }

    /// <summary>
    /// Unlike the other lookups, the currency entry also copies DecimalImport and DecimalPreu from
    /// the entity alongside code and name.
    /// </summary>
    public void AssignaRelacioMoneda(Moneda moneda)
    {
        if (moneda != null)
        {
            Monedes = new List<MonedaMinimalRes> { new()
            {
                CodiMoneda = moneda.CodiMoneda,
                NomMoneda = moneda.NomMoneda,
                DecimalImport = moneda.DecimalImport,
                DecimalPreu = moneda.DecimalPreu
                }
            };
        }
        else
        {
            Monedes = [];
        }
    }

    /// <summary>
    /// The country entry carries only code and name, with no company field, since PaisMinimalRes is
    /// filled without one.
    /// </summary>
    public void AssignaRelacioPais(Pais pais)
    {
        if (pais != null)
        {
            Paisos = new List<PaisMinimalRes> { new() { 
                    CodiPais = pais.CodiPais,
                    NomPais = pais.NomPais
                }
            };
        }
        else
        {
            Paisos = [];
        }
    }

    /// <summary>
    /// A present rate table becomes one entry with company, code and name; null empties Tarifes.
    /// </summary>
    public void AssignaRelacioTarifa(Tarifa tarifa)
    {
        if (tarifa != null)
        {
            Tarifes = new List<TarifaMinimalRes> { new()
             {
                 CodiEmpresa = tarifa.CodiEmpresa,
                 CodiTarifa = tarifa.CodiTarifa,
                 NomTarifa = tarifa.NomTarifa
                }
            };
        }
        else
        {
            Tarifes = [];
        }
    }

    /// <summary>
    /// The payment method entry copies code and name only; null empties FormesPago.
    /// </summary>
    public void AssignaRelacioFormaPago(FormaPago formaPago)
    {
        if (formaPago != null)
        {
            FormesPago = new List<FormaPagoMinimalRes> { new()
             {
                 CodiFormaPago = formaPago.CodiFormaPago,
                 NomFormaPago = formaPago.NomFormaPago
                }
            };
        }
        else
        {
            FormesPago = [];
        }
    }

    /// <summary>
    /// A present representative yields one entry with company, code and fiscal name; null empties
    /// Representants.
    /// </summary>
    public void AssignaRelacioRepresentant(Representant representant)
    {
        if (representant != null)
        {
            Representants = new List<RepresentantMinimalRes> { new()
             {
                 CodiEmpresa = representant.CodiEmpresa,
                 CodiRepresentant = representant.CodiRepresentant,
                 NomFiscal = representant.NomFiscal
                }
            };
        }
        else
        {
            Representants = [];
        }
    }

    /// <summary>
    /// The VAT regime entry copies code and description; null leaves ModalitatIves empty.
    /// </summary>
    public void AssignaRelacioModIva(ModalitatIva modalitatIva)
    {
        if (modalitatIva != null)
        {
            ModalitatIves = new List<ModalitatIvaMinimalRes> { new()
             {
                 CodiModalitatIva = modalitatIva.CodiModalitatIva,
                 Descripcio = modalitatIva.Descripcio
                }
            };
        }
        else
        {
            ModalitatIves = [];
        }
    }
}
