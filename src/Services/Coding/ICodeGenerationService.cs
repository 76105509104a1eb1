namespace PotterySaas.Application.Services.Coding;

/// <summary>
/// Input record for code generation formula.
/// </summary>
public record CodeGenerationInput(
    string CreatorPrefix,
    string TypePrefix,
    string SizePrefix,
    int SequenceNumber);

/// <summary>
/// Interface for the code generation service.
/// </summary>
public interface ICodeGenerationService
{
    /// <summary>
    /// Builds a product code from the given input.
    /// Generates a product code using the formula: {CreatorCode}{TypePrefix}{SizePrefix}-{Number}
    /// Example: "PTR2SMALL-0001"
    /// </summary>
    string GenerateCode(CodeGenerationInput input);
}
