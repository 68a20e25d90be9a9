/*
 * Checks that CallRoutingEndpointConverter maps the "type" discriminator onto the four endpoint
 * subclasses in both directions. One shared options instance carries only that converter.
 */
using System.Text.Json;
using Infobip.Api.Client.Model;
using Xunit;

namespace BelleVan.Tests;

public class InfobipConverterTests
{
    private static readonly JsonSerializerOptions Options = new() { Converters = { new CallRoutingEndpointConverter() } };

    [Theory]
    [InlineData("PHONE", typeof(CallRoutingPhoneEndpoint))]
    [InlineData("SIP", typeof(CallRoutingSipEndpoint))]
    [InlineData("VIBER", typeof(CallRoutingViberEndpoint))]
    [InlineData("WEBRTC", typeof(CallRoutingWebRtcEndpoint))]
    public void ReadPicksTheClassOfTheType(string type, Type expected)
    {
        // The unrelated "other" property comes before "type", so the converter has to find the
        // discriminator even when it is not the first property.
        var endpoint = JsonSerializer.Deserialize<CallRoutingEndpoint>($"{{\"other\":1,\"type\":\"{type}\"}}", Options);

        Assert.IsType(expected, endpoint);
        Assert.Equal(type, endpoint.Type);
    }

    /// <summary>
    /// Matching is case-sensitive: lowercase "sip" is refused like an unknown value, and a missing
    /// property gets a message of its own.
    /// </summary>
    [Theory]
    [InlineData("{\"type\":\"FAX\"}", "Unknown type: FAX")]
    [InlineData("{\"type\":\"sip\"}", "Unknown type: sip")]
    [InlineData("{\"kind\":\"SIP\"}", "Missing 'type' property.")]
    public void ReadRefusesAnUnknownOrMissingType(string json, string message)
    {
        var ex = Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<CallRoutingEndpoint>(json, Options));

        Assert.Equal(message, ex.Message);
    }

    [Fact]
    public void WriteKeepsTheSubclassAndReadsBack()
    {
        CallRoutingEndpoint endpoint = new CallRoutingViberEndpoint { Type = "VIBER" };

        var json = JsonSerializer.Serialize(endpoint, Options);

        Assert.Equal("{\"type\":\"VIBER\"}", json);
        Assert.IsType<CallRoutingViberEndpoint>(JsonSerializer.Deserialize<CallRoutingEndpoint>(json, Options));
    }
}
