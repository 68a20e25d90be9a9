// Stand-in for the CallRoutingEndpoint types of Infobip.Api.Client, which NuGet does not serve here.
// Only what the converter in Infobip.Api.Client.Model and its example use: the base type, its four
// subclasses and the "type" discriminator they carry.
using System.Text.Json.Serialization;

namespace Infobip.Api.Client.Model
{
    public abstract class CallRoutingEndpoint
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }
    }

    public class CallRoutingPhoneEndpoint : CallRoutingEndpoint
    {
    }

    public class CallRoutingSipEndpoint : CallRoutingEndpoint
    {
    }

    public class CallRoutingViberEndpoint : CallRoutingEndpoint
    {
    }

    public class CallRoutingWebRtcEndpoint : CallRoutingEndpoint
    {
    }
}
