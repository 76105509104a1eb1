namespace PotterySaas.Application.Services.Coding;

public interface ICodeGenerationService
{
    /// <summary>
    /// Builds a product code from the given input.
    /// </summary>
    string GenerateCode(CodeGenerationInput input);
}
