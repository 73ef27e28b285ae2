/*
 * Defines one line item of a note, nested in the "itens" array of notaFiscalRequest. Each item has
 * a number, description and total value.
 */
#region

using Newtonsoft.Json;

#endregion

public class notaFiscalItemRequest
{
    [JsonProperty("item")]
    public long Item { get; set; }

    [JsonProperty("descricao")]
    public string Descricao { get; set; }

    [JsonProperty("valor_total")]
    public decimal ValorTotal { get; set; }

    /// <summary>
    /// Tributavel is a free string, so the code places no limit on the values it can hold.
    /// </summary>
    [JsonProperty("tributavel")]
    public string Tributavel { get; set; }
}
