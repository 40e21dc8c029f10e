/*
 * Enumerations for form actions, freight terms, document state and type, serial tracking and print
 * target; only PortsEnum carries display names.
 */
using System.ComponentModel.DataAnnotations;

namespace MyApp.Common.Enums;

public enum FormAction { Read, New, Edit, Clone }

public enum PortsEnum
{
    [Display(Name = "Pagats")] Pagats,
    [Display(Name = "Deguts")] Deguts,
    [Display(Name = "Pagats i carregats")] PagatsICarregats
}

public enum EstatsDocumentEnum { Oberts, Facturat }

public enum TipusSerialEnum { None, Serie, Lot }

public enum TipusDocumentEnum { AlbaraNormal, AlbaraVenda, FacturaVenda }

public enum TipusImpresioEnum { Pantalla, Impressora }
