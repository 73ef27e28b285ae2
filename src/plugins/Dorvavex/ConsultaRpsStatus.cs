/*
 * Plain data classes that Newtonsoft.Json fills from, or writes to, JSON. Each property takes its
 * JSON key from its JsonProperty attribute, not from the C# name. ConsultaRpsStatus is a flat
 * record that holds its line items as a list of ConsultaRpsItem. notaFiscalEnvioResponse wraps a
 * single RetornoStatus under the key "status". The classes contain no logic, so any check on the
 * values has to happen in the code that reads them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace plugins.Dorvavex
{
	/// <summary>
	/// Most numeric fields are nullable, so a missing key or a JSON null leaves them as null
	/// instead of throwing.
	/// </summary>
	public class ConsultaRpsStatus
	{
		[JsonProperty("userid")]
		public int? UserId { get; set; }

		/// <summary>
		/// Id is a non-nullable int. A missing key leaves it at 0, and a JSON null makes Newtonsoft
		/// throw when it deserializes.
		/// </summary>
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("code")]
		public string Code { get; set; }

		[JsonProperty("status")]
		public string StatusText { get; set; }

		[JsonProperty("prestador")]
		public int? Prestador { get; set; }

		/// <summary>
		/// NrNota is an int? here but a long in RetornoStatus. A value above int.MaxValue fits the
		/// other class and fails to deserialize into this one.
		/// </summary>
		[JsonProperty("nr_nota")]
		public int? NrNota { get; set; }

		[JsonProperty("verificacao")]
		public string Verificacao { get; set; }

		[JsonProperty("ano")]
		public int? Ano { get; set; }

		[JsonProperty("mes")]
		public int? Mes { get; set; }

		/// <summary>
		/// The date is kept as the raw string, so its format is neither parsed nor checked during
		/// deserialization.
		/// </summary>
		[JsonProperty("data_emissao")]
		public string DataEmissao { get; set; }

		/// <summary>
		/// Money fields use decimal? so amounts keep exact decimal digits instead of binary
		/// floating-point rounding.
		/// </summary>
		[JsonProperty("valor_nota")]
		public decimal? ValorNota { get; set; }

		[JsonProperty("obs")]
		public string Obs { get; set; }

		[JsonProperty("nome_prestador")]
		public string NomePrestador { get; set; }

		/// <summary>
		/// Properties with a P prefix map the keys starting with "p" that follow nome_prestador.
		/// The T-prefixed group further down maps the keys starting with "t" that follow
		/// nome_tomador.
		/// </summary>
		[JsonProperty("pcnpjcpf")]
		public string PCnpjCpf { get; set; }

		[JsonProperty("plogradouro")]
		public string PLogradouro { get; set; }

		[JsonProperty("pnumero")]
		public string PNumero { get; set; }

		[JsonProperty("pcomplemento")]
		public string PComplemento { get; set; }

		[JsonProperty("pbairro")]
		public string PBairro { get; set; }

		[JsonProperty("pcidade")]
		public string PCidade { get; set; }

		[JsonProperty("puf")]
		public string PUF { get; set; }

		[JsonProperty("pnome_fantasia")]
		public string PNomeFantasia { get; set; }

		[JsonProperty("pfone")]
		public string PFone { get; set; }

		[JsonProperty("pinscricao")]
		public string PInscricao { get; set; }

		[JsonProperty("opt_simples")]
		public string OptSimples { get; set; }

		[JsonProperty("tipo_isencao")]
		public int? TipoIsencao { get; set; }

		[JsonProperty("pemail")]
		public string PEmail { get; set; }

		[JsonProperty("cod_issqn")]
		public int? CodIssqn { get; set; }

		[JsonProperty("cod_cnae")]
		public string CodCnae { get; set; }

		[JsonProperty("modalidade")]
		public int? Modalidade { get; set; }

		[JsonProperty("nrrps")]
		public string NrRps { get; set; }

		[JsonProperty("nrnotasub")]
		public string NrNotaSub { get; set; }

		[JsonProperty("local")]
		public string Local { get; set; }

		[JsonProperty("nome_tomador")]
		public string NomeTomador { get; set; }

		[JsonProperty("tcnpjcpf")]
		public string TCnpjCpf { get; set; }

		[JsonProperty("tlogradouro")]
		public string TLogradouro { get; set; }

		[JsonProperty("tnumero")]
		public string TNumero { get; set; }

		[JsonProperty("tcomplemento")]
		public string TComplemento { get; set; }

		[JsonProperty("tbairro")]
		public string TBairro { get; set; }

		[JsonProperty("tcidade")]
		public string TCidade { get; set; }

		[JsonProperty("tuf")]
		public string TUF { get; set; }

		[JsonProperty("tcep")]
		public string TCEP { get; set; }

		[JsonProperty("temail")]
		public string TEmail { get; set; }

		[JsonProperty("tfone")]
		public string TFone { get; set; }

		[JsonProperty("valor_base")]
		public decimal? ValorBase { get; set; }

		[JsonProperty("valor_desc")]
		public decimal? ValorDesc { get; set; }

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
		/// DataCancela and MotivoCanc are strings and are not tied to Situacao in any way, so
		/// callers must read each field separately.
		/// </summary>
		[JsonProperty("data_cancela")]
		public string DataCancela { get; set; }

		[JsonProperty("motivo_canc")]
		public string MotivoCanc { get; set; }

		[JsonProperty("situacao")]
		public string Situacao { get; set; }

		/// <summary>
		/// Itens stays null when the key is absent, and is empty only when the JSON holds an empty
		/// array.
		/// </summary>
		[JsonProperty("itens")]
		public List<ConsultaRpsItem> Itens { get; set; }
	}

	/// <summary>
	/// This is a single entry of the "itens" array. Item is non-nullable, so an entry without it
	/// reads as 0.
	/// </summary>
	public class ConsultaRpsItem
	{
		[JsonProperty("item")]
		public int Item { get; set; }

		[JsonProperty("descricao")]
		public string Descricao { get; set; }

		[JsonProperty("valor_total")]
		public decimal? ValorTotal { get; set; }

		[JsonProperty("tributavel")]
		public string Tributavel { get; set; }
	}

	/// <summary>
	/// Here "status" holds a nested object. In RetornoStatus and ConsultaRpsStatus the same key
	/// holds a plain string.
	/// </summary>
	public class notaFiscalEnvioResponse
	{
		[JsonProperty("status")]
		public RetornoStatus Status { get; set; }
	}

	/// <summary>
	/// Every numeric field here is non-nullable. A missing key reads as 0, and a JSON null throws
	/// during deserialization.
	/// </summary>
	public class RetornoStatus
	{
		[JsonProperty("userid")]
		public int UserId { get; set; }

		[JsonProperty("nr_nota")]
		public long NrNota { get; set; }

		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("verificacao")]
		public string Verificacao { get; set; }

		[JsonProperty("code")]
		public string Code { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }
	}
}
