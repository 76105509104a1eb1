/*
 * Definition contract: GetAllAsync lists those of one type, given as a string, while create,
 * update and delete each work on a single definition. Update and delete address it by Guid.
 */
using PotterySaas.Application.Dtos.Definitions;
namespace PotterySaas.Application.Services.Definitions;
public interface IDefinitionService
{
    Task<List<DefinitionDto>> GetAllAsync(string type, CancellationToken cancellationToken = default);
    Task<DefinitionDto> CreateAsync(CreateDefinitionDto dto, CancellationToken cancellationToken = default);
    Task<DefinitionDto> UpdateAsync(Guid id, UpdateDefinitionDto dto, CancellationToken cancellationToken = default);
    Task DeleteAsync(Guid id, CancellationToken cancellationToken = default);
}
