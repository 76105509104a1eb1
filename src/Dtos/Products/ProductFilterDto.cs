/*
 * Three optional text criteria for filtering products; any may be null.
 */
namespace PotterySaas.Application.Dtos.Products
{
    public record ProductFilterDto(
        string? Status,
        string? Place,
        string? Search
    );
}
