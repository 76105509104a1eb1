using PotterySaas.Application.Services.Pricing;

namespace PotterySaas.Application.Services.Pricing;

public interface IPriceCalculationService
{
    /// <summary>
    /// Synchronous; pricing needs no I/O.
    /// </summary>
    PriceCalculationResult Calculate(PriceCalculationInput input);
}
