/*
 * Contract that returns one dashboard summary and takes no argument but a cancellation token.
 */
using PotterySaas.Application.Dtos.Dashboard;
namespace PotterySaas.Application.Services.Dashboard;
public interface IDashboardService { Task<DashboardSummaryDto> GetSummaryAsync(CancellationToken cancellationToken = default); }
