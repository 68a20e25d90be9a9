/*
 * Converts call routing endpoints to and from JSON using a "type" discriminator. Reading buffers
 * the whole object, checks its "type" and deserializes the same text again as the matching
 * concrete endpoint class. Writing serializes by the value's runtime class.
 */
using System;
using System.Text.Json;

using System.Text.Json.Serialization;

namespace Infobip.Api.Client.Model
{
	public class CallRoutingEndpointConverter : JsonConverter<CallRoutingEndpoint>
	{
        public override CallRoutingEndpoint Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // ParseValue consumes the whole value and moves the reader past it, so its raw text
            // can be deserialized a second time. The using block disposes the document.
            using (var jsonDocument = JsonDocument.ParseValue(ref reader))
            {
                if (!jsonDocument.RootElement.TryGetProperty("type", out var typeProperty))
                {
                    throw new JsonException("Missing 'type' property.");
                }

                var typeValue = typeProperty.GetString();
                // Matching is exact and case-sensitive, so "phone" or a JSON null type reaches the
                // default case and throws.
                switch (typeValue)
                {
                    case "PHONE":
                        return JsonSerializer.Deserialize<CallRoutingPhoneEndpoint>(jsonDocument.RootElement.GetRawText(), options);
                    case "SIP":
                        return JsonSerializer.Deserialize<CallRoutingSipEndpoint>(jsonDocument.RootElement.GetRawText(), options);
                    case "VIBER":
                        return JsonSerializer.Deserialize<CallRoutingViberEndpoint>(jsonDocument.RootElement.GetRawText(), options);
                    case "WEBRTC":
                        return JsonSerializer.Deserialize<CallRoutingWebRtcEndpoint>(jsonDocument.RootElement.GetRawText(), options);
                    default:
                        throw new JsonException($"Unknown type: {typeValue}");
                }
            }
        }
        
        public override void Write(Utf8JsonWriter writer, CallRoutingEndpoint value, JsonSerializerOptions options)
        {
            // Passing the runtime type rather than the declared base type makes the subclass's own
            // properties appear in the output.
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
        }
    }
}
