/*
 * Manages the tenant's lookup values, such as sizes and statuses, that products point at. Create
 * and update share Save, which copies the editable fields and saves. Find scopes updates and
 * deletes to the caller's tenant and turns a miss into a 404. DefinitionType is set only on
 * create, so an update cannot move a definition to another type.
 */
using PotterySaas.Application.Dtos.Definitions;

namespace PotterySaas.Application.Services.Definitions;

public class DefinitionService(AppDbContext db, ICurrentTenantService current) : IDefinitionService
{
    public async Task<List<DefinitionDto>> GetAllAsync(string type, CancellationToken cancellationToken)
    {
        var tenantId = current.RequireTenantId();
        // Inactive definitions are included; results are ordered by SortOrder, with ties broken by
        // Name.
        return await db.Definitions.Where(d => d.TenantId == tenantId && d.DefinitionType == type)
            .OrderBy(d => d.SortOrder).ThenBy(d => d.Name).Select(d => ToDto(d)).ToListAsync();
    }

    public Task<DefinitionDto> CreateAsync(CreateDefinitionDto dto, CancellationToken cancellationToken)
    {
        var definition = db.Definitions.Add(new Definition { TenantId = current.RequireTenantId(), DefinitionType = dto.DefinitionType }).Entity;
        // The create DTO is repacked as an UpdateDefinitionDto so that both paths go through Save.
        return Save(definition, new(dto.Name, dto.PriceMultiplier, dto.CodePrefix, dto.SortOrder, dto.IsActive));
    }

    public async Task<DefinitionDto> UpdateAsync(Guid id, UpdateDefinitionDto dto, CancellationToken cancellationToken) =>
        await Save(await Find(id), dto);

    public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
    {
        db.Definitions.Remove(await Find(id));
        await db.SaveChangesAsync();
    }

    private async Task<Definition> Find(Guid id)
    {
        var tenantId = current.RequireTenantId();
        return await db.Definitions.FirstOrDefaultAsync(d => d.Id == id && d.TenantId == tenantId)
            ?? throw new NotFoundException("Definition not found.");
    }

    private async Task<DefinitionDto> Save(Definition d, UpdateDefinitionDto dto)
    {
        (d.Name, d.PriceMultiplier, d.CodePrefix, d.SortOrder, d.IsActive) = (dto.Name, dto.PriceMultiplier, dto.CodePrefix, dto.SortOrder, dto.IsActive);
        await db.SaveChangesAsync();
        return ToDto(d);
    }

    private static DefinitionDto ToDto(Definition d) =>
        new(d.Id, d.DefinitionType, d.Name, d.PriceMultiplier, d.CodePrefix, d.SortOrder, d.IsActive);
}
