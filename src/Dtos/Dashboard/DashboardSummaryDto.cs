/*
 * Immutable records for dashboard figures: product counts grouped by status name, a total product
 * count, and available counts grouped by creator name.
 */
namespace PotterySaas.Application.Dtos.Dashboard;

public record StatusCountDto(string StatusName, int Count);

public record CreatorAvailableCountDto(string CreatorName, int Count);

public record DashboardSummaryDto(
    List<StatusCountDto> ProductCountByStatus,
    int TotalProductCount,
    List<CreatorAvailableCountDto> AvailableByCreator);
