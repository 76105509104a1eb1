/*
 * Checks the pricing and product-code rules directly, without the web host.
 */
using PotterySaas.Application.Common;
using PotterySaas.Application.Services.Coding;
using PotterySaas.Application.Services.Pricing;

namespace PotterySaas.Tests;

public class RuleTests
{
    /// <summary>
    /// The fixed multipliers 1.5, 2, 1, 1, 1 make a factor of 3.
    /// </summary>
    static decimal Price(decimal? product, decimal? tenantDefault, decimal step) =>
        new PriceCalculationService().Calculate(new(product, tenantDefault, 1.5m, 2m, 1m, 1m, 1m, step)).SuggestedPrice;

    [Fact]
    public void PriceTakesEvenAZeroProductPriceRoundsUpToTheStepAndRejectsNoPriceOrStep()
    {
        // A product price of 0 is used over the default 99, giving 0. A null price falls back to
        // 4.1: 4.1 × 3 = 12.3, rounded up to the step of 0.5 gives 12.5.
        Assert.Equal([0m, 12.5m], [Price(0, 99, 1), Price(null, 4.1m, 0.5m)]);
        Assert.Throws<BusinessRuleException>(() => Price(null, null, 1));
        Assert.Throws<BusinessRuleException>(() => Price(10, null, 0));
    }

    [Fact]
    public void CodeSkipsBlankPrefixesAndPadsToFourDigits() =>
        Assert.Equal(["S-0007", "S-12345"], new[] { new CodeGenerationInput(" ", "", "S", 7), new(" ", "", "S", 12345) }
            .Select(new CodeGenerationService().GenerateCode));
}
