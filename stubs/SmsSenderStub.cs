// Stand-in for the SMS gateway: no text is sent; the code is written to the log (the console).
namespace PotterySaas.Stubs;

public class SmsSenderStub(ILogger<SmsSenderStub> logger) : ISmsSender
{
    public Task SendOtpAsync(string phoneNumber, string code, CancellationToken cancellationToken = default)
    {
        logger.LogInformation("SMS to {Phone}: {Code}", phoneNumber, code);
        return Task.CompletedTask;
    }
}
