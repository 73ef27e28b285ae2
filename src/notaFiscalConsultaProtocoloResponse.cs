/*
 * Defines the reply to the protocol query. Its "status" object is read into ConsultaStatus from
 * plugins.Dorvavex.
 */
#region

using Newtonsoft.Json;
using plugins.Dorvavex;

#endregion

public class notaFiscalConsultaProtocoloResponse
{
    [JsonProperty("status")]
    public ConsultaStatus Status { get; set; }
}
