/*
 * Defines the request that queries by "nrrps". The RPS number is a string, so any leading zeros
 * stay as sent.
 */
#region

using Newtonsoft.Json;

#endregion

public class notaFiscalConsultaRpsRequest
{
    [JsonProperty("userid")]
    public int UserId { get; set; }

    [JsonProperty("token")]
    public string Token { get; set; }

    [JsonProperty("nrrps")]
    public string NrRps { get; set; }
}
