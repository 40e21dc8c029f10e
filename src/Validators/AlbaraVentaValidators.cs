using FluentValidation;
using MyApp.AlbaransVentaFormStd.Plugin.Projections;

namespace MyApp.AlbaransVentaFormStd.Plugin.Validators;

/// <summary>
/// The header's required fields: those whose captions the form marks as required.
/// </summary>
public class AlbaraVentaModelValidator : AbstractValidator<AlbaraVentaModel>
{
    public AlbaraVentaModelValidator()
    {
        RuleFor(m => m.Data).NotEmpty();
        RuleFor(m => m.CodiMagatzem).GreaterThan(0);
        RuleFor(m => m.CodiClient).GreaterThan(0);
        RuleFor(m => m.CodiFormaPago).NotEmpty();
        RuleFor(m => m.CodiRepresentant).GreaterThan(0);
        RuleFor(m => m.CodiCreditor).GreaterThan(0);
    }
}

/// <summary>
/// A line's required fields; the serial or lot number only for articles that track one.
/// </summary>
public class AlbaraVentaArticleModelValidator : AbstractValidator<AlbaraVentaArticleModel>
{
    public AlbaraVentaArticleModelValidator()
    {
        RuleFor(m => m.CodiArticle).NotEmpty();
        RuleFor(m => m.Descripcio).NotEmpty();
        RuleFor(m => m.Quantitat2).NotEqual(0);
        RuleFor(m => m.CodiTipusIva).GreaterThan(0);
        RuleFor(m => m.NumSerieLot).NotEmpty().When(m => m.TipusSerial != MyApp.Common.Enums.TipusSerialEnum.None);
    }
}
