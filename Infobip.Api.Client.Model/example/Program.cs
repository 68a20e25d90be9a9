using System.Text.Json;
using Infobip.Api.Client.Model;

// Reads one JSON endpoint (the first argument, or a SIP one) and prints the class it became.
var json = args.Length > 0 ? args[0] : "{\"type\":\"SIP\"}";
var options = new JsonSerializerOptions { Converters = { new CallRoutingEndpointConverter() } };
var endpoint = JsonSerializer.Deserialize<CallRoutingEndpoint>(json, options);
Console.WriteLine(endpoint.GetType().Name);
