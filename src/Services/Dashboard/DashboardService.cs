/*
 * Summarises the current tenant's products: a count per status name, the total count, and a count
 * per creator name for products whose status is named "Available". All three queries build on one
 * tenant-filtered base query and run one after another.
 */
using PotterySaas.Application.Dtos.Dashboard;

namespace PotterySaas.Application.Services.Dashboard;

public class DashboardService(AppDbContext db, ICurrentTenantService current) : IDashboardService
{
    public async Task<DashboardSummaryDto> GetSummaryAsync(CancellationToken cancellationToken)
    {
        var tenantId = current.RequireTenantId();
        var products = db.Products.Where(p => p.TenantId == tenantId);
        var byStatus = await products.GroupBy(p => p.StatusDefinition.Name)
            .Select(g => new StatusCountDto(g.Key, g.Count())).ToListAsync();
        var availableByCreator = await products.Where(p => p.StatusDefinition.Name == "Available")
            .GroupBy(p => p.CreatorDefinition.Name)
            .Select(g => new CreatorAvailableCountDto(g.Key, g.Count())).ToListAsync();
        return new(byStatus, await products.CountAsync(), availableByCreator);
    }
}
