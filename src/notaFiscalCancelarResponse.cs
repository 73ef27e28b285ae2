/*
 * Defines the deserialization shape for a cancellation reply: a single "status" object, read into
 * RetornoStatusCancelar.
 */
#region

using Newtonsoft.Json;

#endregion

public class notaFiscalCancelarResponse
{
    [JsonProperty("status")]
    public RetornoStatusCancelar Status { get; set; }
}

public class RetornoStatusCancelar
{
    [JsonProperty("userid")]
    public int UserId { get; set; }

    [JsonProperty("nr_nota")]
    public long NrNota { get; set; }

    [JsonProperty("id")]
    public int Id { get; set; }

    [JsonProperty("code")]
    public string Code { get; set; }

    /// <summary>
    /// The JSON key is "status" but the property is StatusText; Newtonsoft maps the two through the
    /// attribute.
    /// </summary>
    [JsonProperty("status")]
    public string StatusText { get; set; }
}
