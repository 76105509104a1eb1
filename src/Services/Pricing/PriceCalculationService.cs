using PotterySaas.Application.Common;

namespace PotterySaas.Application.Services.Pricing;

/// <summary>
/// Calculates suggested selling prices using deterministic formulas.
/// Fallback chain: Product.BasePrice → TenantSettings.DefaultBasePrice → error.
/// </summary>
public class PriceCalculationService : IPriceCalculationService
{
    /// <summary>
    /// A product base price always wins, even zero; the tenant default applies only when the
    /// product price is null. Multipliers are not range-checked, so a zero or negative factor
    /// passes straight through.
    /// </summary>
    public PriceCalculationResult Calculate(PriceCalculationInput input)
    {
        // 1. Validation: determine effective base price with fallback chain
        var effectiveBasePrice = input.ProductBasePrice ?? input.TenantDefaultBasePrice;

        // Both prices null means no starting point, so this rejects instead of pricing at zero.
        if (effectiveBasePrice == null)
            throw new BusinessRuleException(
                "No base price available. " +
                "Set Product.BasePrice or TenantSettings.DefaultBasePrice before calculating price.");

        // A zero step would divide by zero below, and a negative one would flip the rounding
        // direction.
        if (input.RoundingStep <= 0)
            throw new BusinessRuleException("PriceRoundingStep must be greater than zero.");

        // 2. Formula: BasePrice × SizeMult × TypeMult × MethodMult × MaterialMult × CreatorMult
        var calculatedPrice = effectiveBasePrice.Value
            * input.SizeMultiplier
            * input.TypeMultiplier
            * input.MethodMultiplier
            * input.MaterialMultiplier
            * input.CreatorMultiplier;

        // 3. Rounding: ceil to nearest step
        var suggestedPrice = Math.Ceiling(calculatedPrice / input.RoundingStep) * input.RoundingStep;

        // Ceiling rounds up to the step, e.g. 12.30 with step 0.50 gives 12.50; an exact multiple
        // stays unchanged.
        return new PriceCalculationResult(
            effectiveBasePrice.Value,
            calculatedPrice,
            suggestedPrice);
    }
}
