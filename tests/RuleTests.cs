using PotterySaas.Application.Common;
using PotterySaas.Application.Services.Coding;
using PotterySaas.Application.Services.Pricing;

namespace PotterySaas.Tests;

public class RuleTests
{
    static PriceCalculationInput Input(double? product, double? tenantDefault, double step) =>
        new((decimal?)product, (decimal?)tenantDefault, 1.5m, 2m, 1m, 1m, 1m, (decimal)step);

    [Theory]
    [InlineData(10.0, 99.0, 1.0, 30.0)]   // the product's price wins over the tenant default
    [InlineData(0.0, 99.0, 1.0, 0.0)]     // even when it is zero
    [InlineData(null, 4.1, 1.0, 13.0)]    // else the default: 12.3 rounds up to 13
    [InlineData(null, 4.1, 0.5, 12.5)]    // up to the step
    [InlineData(null, 4.0, 0.5, 12.0)]    // an exact multiple stays
    public void SuggestedPriceFollowsTheFallbackAndRoundsUp(double? product, double? tenantDefault, double step, double expected) =>
        Assert.Equal((decimal)expected, new PriceCalculationService().Calculate(Input(product, tenantDefault, step)).SuggestedPrice);

    [Theory]
    [InlineData(null, null, 1.0)]
    [InlineData(10.0, null, 0.0)]
    public void PricingRejectsNoBasePriceAndANonPositiveStep(double? product, double? tenantDefault, double step) =>
        Assert.Throws<BusinessRuleException>(() => new PriceCalculationService().Calculate(Input(product, tenantDefault, step)));

    [Theory]
    [InlineData("PTR", "2", "SMALL", 1, "PTR2SMALL-0001")]
    [InlineData(" ", "", "S", 12345, "S-12345")]
    public void CodeSkipsBlankPrefixesAndPadsToFourDigits(string creator, string type, string size, int number, string expected) =>
        Assert.Equal(expected, new CodeGenerationService().GenerateCode(new CodeGenerationInput(creator, type, size, number)));
}
