namespace PotterySaas.Application.Services.Pricing;

/// <summary>
/// Input record capturing all factors used in price calculation.
/// </summary>
public record PriceCalculationInput(
    decimal? ProductBasePrice,
    decimal? TenantDefaultBasePrice,
    decimal SizeMultiplier,
    decimal TypeMultiplier,
    decimal MethodMultiplier,
    decimal MaterialMultiplier,
    decimal CreatorMultiplier,
    decimal RoundingStep);

/// <summary>
/// Result record containing the calculated price breakdown.
/// </summary>
public record PriceCalculationResult(
    decimal EffectiveBasePrice,
    decimal CalculatedPrice,
    decimal SuggestedPrice);

/// <summary>
/// Interface for the price calculation service.
/// </summary>
public interface IPriceCalculationService
{
    /// <summary>
    /// Calculates the suggested selling price based on base price and multipliers.
    /// Synchronous; pricing needs no I/O.
    /// </summary>
    /// <param name="input">The calculation inputs.</param>
    /// <returns>The calculation result with price breakdown.</returns>
    /// <exception cref="Common.BusinessRuleException">Thrown when no base price is available.</exception>
    PriceCalculationResult Calculate(PriceCalculationInput input);
}
