using System.Net;
using Platinum_DirectApi_Sample.Helper;
using Stubs.DirectApi;
using Xunit;

namespace DDM.Tests;

// RequestHelper against the stand-in direct-API server; the test setting points the URLs at its 127.0.0.1 address.
public class DirectApiTests
{
    private const string Secret = "shared-secret";
    private const string EventAction = "api/v2/direct/Event";

    private static Dictionary<string, string> CommInfo(DirectApiServer server, string secret) => new()
    {
        ["DirectApiSecretKey"] = secret,
        ["DirectApiCorrelationHeader"] = "correlation-1",
        ["DirectApiHostUrl"] = server.Url,
    };

    [Fact]
    public void GetToken_signed_with_the_shared_secret_gets_a_token()
    {
        using var server = new DirectApiServer(Secret);

        var token = RequestHelper.GetToken("entropy", "SN0001", "244", CommInfo(server, Secret));

        Assert.False(string.IsNullOrEmpty(token["Token"]));
    }

    [Fact]
    public void SendMessage_delivers_the_message_with_entropy_and_serial_number()
    {
        using var server = new DirectApiServer(Secret);
        var details = new Dictionary<string, string> { ["ET"] = "AppStart" };

        RequestHelper.SendMessage("SN0001", server.Url, details, EventAction, CommInfo(server, Secret));

        var (action, body) = Assert.Single(server.Messages);
        Assert.Equal(EventAction, action);
        Assert.Equal("AppStart", body["ET"]);
        Assert.Equal("SN0001", body["SerialNumber"]);
        Assert.False(string.IsNullOrEmpty(body["Entropy"]));
    }

    [Fact]
    public void A_wrong_secret_is_refused_and_the_client_throws()
    {
        using var server = new DirectApiServer(Secret);
        var info = CommInfo(server, "other-secret");

        Assert.Throws<WebException>(() => RequestHelper.GetToken("entropy", "SN0001", "244", info));
        Assert.Throws<WebException>(() => RequestHelper.SendMessage("SN0001", server.Url, new Dictionary<string, string>(), EventAction, info));
        Assert.Empty(server.Messages);
    }

    [Fact]
    public void Hmac_signs_the_fields_in_sorted_order_and_leaves_the_signature_out()
    {
        var plain = new Dictionary<string, string> { ["Entropy"] = "e", ["SerialNumber"] = "s" };
        var shuffled = new Dictionary<string, string> { ["SerialNumber"] = "s", ["Signature"] = "old", ["Entropy"] = "e" };

        Assert.Equal(HmacGenerator.GenerateHmac(Secret, plain), HmacGenerator.GenerateHmac(Secret, shuffled));
    }
}
