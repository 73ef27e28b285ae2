/*
 * Defines the JSON body for a cancellation request. Newtonsoft.Json writes each property under the
 * key in its JsonProperty attribute, not under its C# name.
 */
#region

using Newtonsoft.Json;

#endregion

public class notaFiscalCancelarRequest
{
    [JsonProperty("userid")]
    public int UserId { get; set; }

    [JsonProperty("token")]
    public string Token { get; set; }

    [JsonProperty("id")]
    public int Id { get; set; }

    /// <summary>
    /// The note number is a long, so values beyond the int range still serialize as plain JSON
    /// numbers.
    /// </summary>
    [JsonProperty("nr_nota")]
    public long NrNota { get; set; }

    [JsonProperty("motivo_canc")]
    public string MotivoCanc { get; set; }
}
