/*
 * Builds a product code by joining the trimmed, non-blank prefixes, then a hyphen and the sequence
 * number padded to four digits.
 */
namespace PotterySaas.Application.Services.Coding;

public class CodeGenerationService : ICodeGenerationService
{
    public string GenerateCode(CodeGenerationInput input)
    {
        var parts = new System.Text.StringBuilder();

        if (!string.IsNullOrWhiteSpace(input.CreatorPrefix))
            parts.Append(input.CreatorPrefix.Trim());

        if (!string.IsNullOrWhiteSpace(input.TypePrefix))
            parts.Append(input.TypePrefix.Trim());

        if (!string.IsNullOrWhiteSpace(input.SizePrefix))
            parts.Append(input.SizePrefix.Trim());

        parts.Append('-');
        // D4 pads to at least four digits, so 7 becomes 0007, while a longer number such as 12345
        // stays whole.
        parts.Append(input.SequenceNumber.ToString("D4"));

        return parts.ToString();
    }
}
