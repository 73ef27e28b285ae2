/*
 * Plain data holders that Newtonsoft.Json fills from JSON and can write back out. ConsultaStatus
 * holds one record as flat fields, with its line entries in a list of ConsultaNotaItem.
 * notaFiscalConsultaRpsResponse wraps a single ConsultaRpsStatus object under the key "status".
 * Every property only reads or writes its private field, so nothing here validates, converts,
 * defaults or links values. Whatever the JSON carries is stored as it arrives. The JSON key for
 * each property comes only from its JsonProperty attribute, and the C# property and field names
 * often differ from those keys.
 */
using System.Collections.Generic;


namespace plugins.Dorvavex
{
    /// <summary>
    /// One deserialized record. Properties are independent, so callers must check for nulls
    /// themselves before using any nullable value or the item list.
    /// </summary>
    public class ConsultaStatus
    {
        private int? cdUsuario;
        /// <summary>
        /// Nullable, so a missing or null "userid" becomes null rather than 0. The backing field's
        /// name differs from both the property and the key, so search by the attribute string when
        /// tracing this value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("userid")]
        public int? UserId
        {
            get { return cdUsuario; }
            set { cdUsuario = value; }
        }

        private int id;
        /// <summary>
        /// Unlike most numeric properties here, Id is a plain int. A missing "id" leaves it at 0,
        /// which cannot be told apart from a real 0. An explicit JSON null makes Newtonsoft throw
        /// while converting.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        private string code;
        /// <summary>
        /// Stored as text exactly as received. No format or length is enforced here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("code")]
        public string Code
        {
            get { return code; }
            set { code = value; }
        }
        private string status;
        /// <summary>
        /// The C# name StatusText maps to the JSON key "status". Renaming the property leaves the
        /// JSON unchanged, but editing the attribute string stops the value from being read.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("status")]
        public string StatusText
        {
            get { return status; }
            set { status = value; }
        }
        private int? cdPrestador;
        [Newtonsoft.Json.JsonProperty("prestador")]
        public int? Prestador
        {
            get { return cdPrestador; }
            set { cdPrestador = value; }
        }
        private int? nrnota;
        /// <summary>
        /// Numeric as int?, while NrRps and NrNotaSub below are strings. A "nr_nota" above
        /// 2147483647, or a non-numeric string, fails deserialization instead of becoming null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("nr_nota")]
        public int? NrNota
        {
            get { return nrnota; }
            set { nrnota = value; }
        }
        private string verificacao;
        [Newtonsoft.Json.JsonProperty("verificacao")]
        public string Verificacao
        {
            get { return verificacao; }
            set { verificacao = value; }
        }
        private int? ano;
        /// <summary>
        /// Ano and Mes are separate nullable ints with no range check. A month of 0 or 13 is
        /// accepted and passed on unchanged.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ano")]
        public int? Ano
        {
            get { return ano; }
            set { ano = value; }
        }
        private int? mes;
        [Newtonsoft.Json.JsonProperty("mes")]
        public int? Mes
        {
            get { return mes; }
            set { mes = value; }
        }
        private string dtemissao;
        /// <summary>
        /// Kept as a string, not a DateTime. The text is stored in whatever format the sender uses,
        /// and any sorting or comparing on it is plain string comparison.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("data_emissao")]
        public string DataEmissao
        {
            get { return dtemissao; }
            set { dtemissao = value; }
        }
        private decimal? vr_nota;
        /// <summary>
        /// decimal? keeps base-10 amounts exact. For example, 0.1 plus 0.2 equals 0.3, where double
        /// would not. Null means the key was absent or null, not zero.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("valor_nota")]
        public decimal? ValorNota
        {
            get { return vr_nota; }
            set { vr_nota = value; }
        }
        private string obs;
        [Newtonsoft.Json.JsonProperty("obs")]
        public string Obs
        {
            get { return obs; }
            set { obs = value; }
        }
        private string nm_prestador;
        [Newtonsoft.Json.JsonProperty("nome_prestador")]
        public string NomePrestador
        {
            get { return nm_prestador; }
            set { nm_prestador = value; }
        }
        private string p_cpfcnpj;
        /// <summary>
        /// Stored as text, so leading zeros in a JSON string value are kept. A numeric type would
        /// drop them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("pcnpjcpf")]
        public string PCnpjCpf
        {
            get { return p_cpfcnpj; }
            set { p_cpfcnpj = value; }
        }
        private string p_lograd;
        [Newtonsoft.Json.JsonProperty("plogradouro")]
        public string PLogradouro
        {
            get { return p_lograd; }
            set { p_lograd = value; }
        }
        private string p_numero;
        [Newtonsoft.Json.JsonProperty("pnumero")]
        public string PNumero
        {
            get { return p_numero; }
            set { p_numero = value; }
        }
        private string p_compl;
        [Newtonsoft.Json.JsonProperty("pcomplemento")]
        public string PComplemento
        {
            get { return p_compl; }
            set { p_compl = value; }
        }
        private string p_bairro;
        [Newtonsoft.Json.JsonProperty("pbairro")]
        public string PBairro
        {
            get { return p_bairro; }
            set { p_bairro = value; }
        }
        private string p_cidade;
        [Newtonsoft.Json.JsonProperty("pcidade")]
        public string PCidade
        {
            get { return p_cidade; }
            set { p_cidade = value; }
        }
        private string p_uf;
        [Newtonsoft.Json.JsonProperty("puf")]
        public string PUF
        {
            get { return p_uf; }
            set { p_uf = value; }
        }
        private string nm_fantasia;
        [Newtonsoft.Json.JsonProperty("pnome_fantasia")]
        public string PNomeFantasia
        {
            get { return nm_fantasia; }
            set { nm_fantasia = value; }
        }
        private string p_fone;
        [Newtonsoft.Json.JsonProperty("pfone")]
        public string PFone
        {
            get { return p_fone; }
            set { p_fone = value; }
        }
        private string p_inscr;
        [Newtonsoft.Json.JsonProperty("pinscricao")]
        public string PInscricao
        {
            get { return p_inscr; }
            set { p_inscr = value; }
        }
        private string opt_simples;
        /// <summary>
        /// Held as a string rather than a bool, so any text the JSON sends is kept verbatim.
        /// Callers must interpret the value themselves.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("opt_simples")]
        public string OptSimples
        {
            get { return opt_simples; }
            set { opt_simples = value; }
        }
        private int? isencao;
        [Newtonsoft.Json.JsonProperty("tipo_isencao")]
        public int? TipoIsencao
        {
            get { return isencao; }
            set { isencao = value; }
        }
        private string p_email;
        [Newtonsoft.Json.JsonProperty("pemail")]
        public string PEmail
        {
            get { return p_email; }
            set { p_email = value; }
        }
        private int? codissqn;
        /// <summary>
        /// CodIssqn is int? while CodCnae is a string. A non-numeric "cod_issqn" therefore fails
        /// deserialization, but any "cod_cnae" text is accepted.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cod_issqn")]
        public int? CodIssqn
        {
            get { return codissqn; }
            set { codissqn = value; }
        }
        private string codcnae;
        [Newtonsoft.Json.JsonProperty("cod_cnae")]
        public string CodCnae
        {
            get { return codcnae; }
            set { codcnae = value; }
        }
        private int? modalidade;
        [Newtonsoft.Json.JsonProperty("modalidade")]
        public int? Modalidade
        {
            get { return modalidade; }
            set { modalidade = value; }
        }
        private string nrrps;
        /// <summary>
        /// Text, unlike the numeric NrNota, so alphanumeric values pass through unchanged.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("nrrps")]
        public string NrRps
        {
            get { return nrrps; }
            set { nrrps = value; }
        }
        private string nrnotasub;
        [Newtonsoft.Json.JsonProperty("nrnotasub")]
        public string NrNotaSub
        {
            get { return nrnotasub; }
            set { nrnotasub = value; }
        }
        private string local;
        [Newtonsoft.Json.JsonProperty("local")]
        public string Local
        {
            get { return local; }
            set { local = value; }
        }
        private string nm_tomador;
        [Newtonsoft.Json.JsonProperty("nome_tomador")]
        public string NomeTomador
        {
            get { return nm_tomador; }
            set { nm_tomador = value; }
        }
        private string t_cnpjcpf;
        [Newtonsoft.Json.JsonProperty("tcnpjcpf")]
        public string TCnpjCpf
        {
            get { return t_cnpjcpf; }
            set { t_cnpjcpf = value; }
        }
        private string t_lograd;
        [Newtonsoft.Json.JsonProperty("tlogradouro")]
        public string TLogradouro
        {
            get { return t_lograd; }
            set { t_lograd = value; }
        }
        private string t_numero;
        [Newtonsoft.Json.JsonProperty("tnumero")]
        public string TNumero
        {
            get { return t_numero; }
            set { t_numero = value; }
        }
        private string t_compl;
        [Newtonsoft.Json.JsonProperty("tcomplemento")]
        public string TComplemento
        {
            get { return t_compl; }
            set { t_compl = value; }
        }
        private string t_bairro;
        [Newtonsoft.Json.JsonProperty("tbairro")]
        public string TBairro
        {
            get { return t_bairro; }
            set { t_bairro = value; }
        }
        private string t_cidade;
        [Newtonsoft.Json.JsonProperty("tcidade")]
        public string TCidade
        {
            get { return t_cidade; }
            set { t_cidade = value; }
        }
        private string t_uf;
        [Newtonsoft.Json.JsonProperty("tuf")]
        public string TUF
        {
            get { return t_uf; }
            set { t_uf = value; }
        }
        private string t_cep;
        /// <summary>
        /// Stored as a string, which keeps any leading zeros or punctuation exactly as sent.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("tcep")]
        public string TCEP
        {
            get { return t_cep; }
            set { t_cep = value; }
        }
        private string t_email;
        [Newtonsoft.Json.JsonProperty("temail")]
        public string TEmail
        {
            get { return t_email; }
            set { t_email = value; }
        }
        private string t_fone;
        [Newtonsoft.Json.JsonProperty("tfone")]
        public string TFone
        {
            get { return t_fone; }
            set { t_fone = value; }
        }
        private decimal? vr_base;
        /// <summary>
        /// None of the monetary fields from here on are derived from one another. For example,
        /// ValorIss is not computed from ValorBase and AliquotaIss. Each holds only the value sent,
        /// so totals that disagree are not detected here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("valor_base")]
        public decimal? ValorBase
        {
            get { return vr_base; }
            set { vr_base = value; }
        }
        private decimal? vr_desc;
        [Newtonsoft.Json.JsonProperty("valor_desc")]
        public decimal? ValorDesc
        {
            get { return vr_desc; }
            set { vr_desc = value; }
        }
        private decimal? vr_desci;
        [Newtonsoft.Json.JsonProperty("valor_desci")]
        public decimal? ValorDesci
        {
            get { return vr_desci; }
            set { vr_desci = value; }
        }
        private decimal? aliqiss;
        /// <summary>
        /// The unit of the rate is not interpreted here. It is stored as sent, so any percentage
        /// arithmetic belongs to callers.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("aliquota_iss")]
        public decimal? AliquotaIss
        {
            get { return aliqiss; }
            set { aliqiss = value; }
        }
        private decimal? vr_iss;
        [Newtonsoft.Json.JsonProperty("valor_iss")]
        public decimal? ValorIss
        {
            get { return vr_iss; }
            set { vr_iss = value; }
        }
        private decimal? vr_outros;
        [Newtonsoft.Json.JsonProperty("valor_outros")]
        public decimal? ValorOutros
        {
            get { return vr_outros; }
            set { vr_outros = value; }
        }
        private decimal? vr_inss;
        [Newtonsoft.Json.JsonProperty("valor_inss")]
        public decimal? ValorInss
        {
            get { return vr_inss; }
            set { vr_inss = value; }
        }
        private decimal? vr_ir;
        [Newtonsoft.Json.JsonProperty("valor_ir")]
        public decimal? ValorIr
        {
            get { return vr_ir; }
            set { vr_ir = value; }
        }
        private decimal? vr_pis;
        [Newtonsoft.Json.JsonProperty("valor_pis")]
        public decimal? ValorPis
        {
            get { return vr_pis; }
            set { vr_pis = value; }
        }
        private decimal? vr_cofins;
        [Newtonsoft.Json.JsonProperty("valor_cofins")]
        public decimal? ValorCofins
        {
            get { return vr_cofins; }
            set { vr_cofins = value; }
        }
        private decimal? vr_csll;
        [Newtonsoft.Json.JsonProperty("valor_csll")]
        public decimal? ValorCsll
        {
            get { return vr_csll; }
            set { vr_csll = value; }
        }
        private decimal? vr_materiais;
        [Newtonsoft.Json.JsonProperty("valor_materiais")]
        public decimal? ValorMateriais
        {
            get { return vr_materiais; }
            set { vr_materiais = value; }
        }
        private string cd_obra;
        [Newtonsoft.Json.JsonProperty("codigo_obra")]
        public string CodigoObra
        {
            get { return cd_obra; }
            set { cd_obra = value; }
        }
        private string nr_art;
        [Newtonsoft.Json.JsonProperty("nr_art")]
        public string NrArt
        {
            get { return nr_art; }
            set { nr_art = value; }
        }
        private string cancel;
        /// <summary>
        /// Date text stored verbatim, like DataEmissao. It stays null when the key is missing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("data_cancela")]
        public string DataCancela
        {
            get { return cancel; }
            set { cancel = value; }
        }
        private string m_cancel;
        [Newtonsoft.Json.JsonProperty("motivo_canc")]
        public string MotivoCanc
        {
            get { return m_cancel; }
            set { m_cancel = value; }
        }
        private string cd_situacao;
        /// <summary>
        /// Free text with no mapping to a fixed set of values in this class.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("situacao")]
        public string Situacao
        {
            get { return cd_situacao; }
            set { cd_situacao = value; }
        }
        #region Itens
        /// <summary>
        /// A missing or null "itens" leaves this null, and an empty JSON array gives an empty list.
        /// Iterating without a null check can throw. Entries keep the order of the JSON array.
        /// </summary>
        private List<ConsultaNotaItem> itens;
        [Newtonsoft.Json.JsonProperty("itens")]
        public List<ConsultaNotaItem> Itens
        {
            get { return itens; }
            set { itens = value; }
        }
	    #endregion
    }
    /// <summary>
    /// One line entry inside ConsultaStatus.Itens, mapped the same way as the outer record.
    /// </summary>
    public class ConsultaNotaItem
    {
        private int item;
        /// <summary>
        /// A plain int like Id, so a missing "item" becomes 0 and a JSON null throws during
        /// deserialization.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("item")]
        public int Item
        {
            get { return item; }
            set { item = value; }
        }
        private string dscItem;
        [Newtonsoft.Json.JsonProperty("descricao")]
        public string Descricao
        {
            get { return dscItem; }
            set { dscItem = value; }
        }
        private decimal? vlritem;
        /// <summary>
        /// Not summed or checked against ValorNota of the enclosing record. Each item value is
        /// stored independently.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("valor_total")]
        public decimal? ValorTotal
        {
            get { return vlritem; }
            set { vlritem = value; }
        }
        private string incItem;
        /// <summary>
        /// Kept as a string rather than a bool, so callers must interpret the text that arrives.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("tributavel")]
        public string Tributavel
        {
            get { return incItem; }
            set { incItem = value; }
        }
    }

    /// <summary>
    /// Wrapper whose only content is the nested object under "status". The lower-case type name is
    /// used as it stands wherever this type is referenced.
    /// </summary>
    public class notaFiscalConsultaRpsResponse
    {
        #region Status
        private ConsultaRpsStatus status;
        /// <summary>
        /// The JSON key "status" here holds a whole object, whereas ConsultaStatus reads the same
        /// key as a string. The two classes are therefore not interchangeable for the same payload.
        /// The property is null when the key is absent.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("status")]
        public ConsultaRpsStatus Status
        {
            get { return status; }
            set { status = value; }
        }
        #endregion
    }

}
