/*
 * Defines the full JSON body for a note. It groups the credentials, the note header, the
 * "t"-prefixed tomador fields, the optional tax amounts and the list of items. With Newtonsoft's
 * default settings, null references and empty nullable values are written as JSON null, not left
 * out, and unset value-type fields are written as 0.
 */
#region

using System;
using System.Collections.Generic;

using Newtonsoft.Json;

#endregion

public class notaFiscalRequest
{
    [JsonProperty("userid")]
    public int UserId { get; set; }

    [JsonProperty("token")]
    public string Token { get; set; }

    [JsonProperty("id")]
    public int Id { get; set; }

    [JsonProperty("nr_nota")]
    public long NrNota { get; set; }

    /// <summary>
    /// Ano and Mes are plain ints, so an unset month or year goes out as 0 rather than being
    /// omitted.
    /// </summary>
    [JsonProperty("ano")]
    public int Ano { get; set; }

    [JsonProperty("mes")]
    public int Mes { get; set; }

    /// <summary>
    /// Nullable, so a note with no emission date sends "data_emissao": null; a set value is written
    /// in Newtonsoft's default ISO 8601 date format.
    /// </summary>
    [JsonProperty("data_emissao")]
    public DateTime? DataEmissao { get; set; }

    /// <summary>
    /// Unlike the decimal? fields below, ValorNota is always present; if it is never set it
    /// serializes as 0.
    /// </summary>
    [JsonProperty("valor_nota")]
    public decimal ValorNota { get; set; }

    [JsonProperty("obs")]
    public string Obs { get; set; }

    [JsonProperty("cod_issqn")]
    public long CodIssqn { get; set; }

    [JsonProperty("cod_cnae")]
    public string CodCnae { get; set; }

    [JsonProperty("modalidade")]
    public int Modalidade { get; set; }

    /// <summary>
    /// The RPS number is a string here as in notaFiscalConsultaRpsRequest, while NrNota is a long;
    /// keep the types consistent if you match them across requests.
    /// </summary>
    [JsonProperty("nrrps")]
    public string NrRps { get; set; }

    [JsonProperty("nrnotasub")]
    public string NrNotaSub { get; set; }

    [JsonProperty("local")]
    public string Local { get; set; }

    [JsonProperty("nome_tomador")]
    public string NomeTomador { get; set; }

    [JsonProperty("tinscricao")]
    public string TInscricao { get; set; }

    [JsonProperty("tcnpjcpf")]
    public string TCnpjCpf { get; set; }

    [JsonProperty("tlogradouro")]
    public string TLogradouro { get; set; }

    [JsonProperty("tnumero")]
    public string TNumero { get; set; }

    [JsonProperty("tbairro")]
    public string TBairro { get; set; }

    [JsonProperty("tcidade")]
    public string TCidade { get; set; }

    [JsonProperty("tuf")]
    public string TUF { get; set; }

    [JsonProperty("tcep")]
    public string TCEP { get; set; }

    [JsonProperty("tcomplemento")]
    public string TComplemento { get; set; }

    [JsonProperty("tfone")]
    public string TFone { get; set; }

    [JsonProperty("temail")]
    public string TEmail { get; set; }

    /// <summary>
    /// Each decimal? amount from here down can be null; a null one is written as JSON null, which
    /// is different from 0.
    /// </summary>
    [JsonProperty("valor_base")]
    public decimal? ValorBase { get; set; }

    [JsonProperty("valor_desc")]
    public decimal? ValorDesc { get; set; }

    /// <summary>
    /// "valor_desci" is a separate key from "valor_desc"; both are sent, and neither is derived
    /// from the other.
    /// </summary>
    [JsonProperty("valor_desci")]
    public decimal? ValorDesci { get; set; }

    [JsonProperty("aliquota_iss")]
    public decimal? AliquotaIss { get; set; }

    [JsonProperty("valor_iss")]
    public decimal? ValorIss { get; set; }

    [JsonProperty("valor_outros")]
    public decimal? ValorOutros { get; set; }

    [JsonProperty("valor_inss")]
    public decimal? ValorInss { get; set; }

    [JsonProperty("valor_ir")]
    public decimal? ValorIr { get; set; }

    [JsonProperty("valor_pis")]
    public decimal? ValorPis { get; set; }

    [JsonProperty("valor_cofins")]
    public decimal? ValorCofins { get; set; }

    [JsonProperty("valor_csll")]
    public decimal? ValorCsll { get; set; }

    [JsonProperty("valor_materiais")]
    public decimal? ValorMateriais { get; set; }

    [JsonProperty("codigo_obra")]
    public string CodigoObra { get; set; }

    [JsonProperty("nr_art")]
    public string NrArt { get; set; }

    /// <summary>
    /// Uses the same key as the cancellation request, so one reason string can fill both.
    /// </summary>
    [JsonProperty("motivo_canc")]
    public string MotivoCanc { get; set; }

    /// <summary>
    /// If Itens is left null, "itens" is written as null rather than as an empty array.
    /// </summary>
    [JsonProperty("itens")]
    public List<notaFiscalItemRequest> Itens { get; set; }
}
