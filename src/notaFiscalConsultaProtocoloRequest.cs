/*
 * Defines the JSON request that queries a record by id. It carries the same userid and token pair
 * as the other requests.
 */
#region

using Newtonsoft.Json;

#endregion

public class notaFiscalConsultaProtocoloRequest
{
    [JsonProperty("userid")]
    public int UserId { get; set; }

    [JsonProperty("token")]
    public string Token { get; set; }

    [JsonProperty("id")]
    public int Id { get; set; }
}
