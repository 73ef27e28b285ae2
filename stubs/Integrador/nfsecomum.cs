// Stand-in for the NFS-e integrator host program (its assembly nfsecomum): the plugin interface and
// the host's requests, with only the members that the plugin reads.
using System.Security.Cryptography.X509Certificates;
using nfsetipos;

namespace nfsecomum
{
	/// <summary>
	/// What the host calls on each plugin.
	/// </summary>
	public interface IPluginSolucao
	{
		void RetornaURLs(ref string producao, ref string homologacao);
		void Versao(ref string versao);
		void BeltaroEnviarLoteRps(BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta);
		void BeltaroEnviarLoteRpsSincrono(BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado,
			int tentativas, int intervalo, ref string resposta);
		void BeltaroConsultarLoteRps(BeltaroConsultarLoteRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta);
		void BeltaroConsultarNfseRps(BeltaroConsultarNfseRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta);
		void BeltaroConsultarNfse(BeltaroConsultarNfseEnvio envio, string url, X509Certificate2 certificado, ref string resposta);
		void BeltaroCancelarNfse(BeltaroCancelarNfseEnvio envio, string url, X509Certificate2 certificado, ref string resposta);
	}

	/// <summary>
	/// Ambiente: "h" for homologation, anything else for production.
	/// </summary>
	public class BeltaroEnviarLoteRpsEnvio
	{
		public string Ambiente { get; set; }
		public EnviarLoteRpsEnvio EnviarLoteRpsEnvio { get; set; }
		public ComplementoLote ComplementoLote { get; set; }
		public ComplementoServico[] ComplementoServicos { get; set; }
		public ComplementoRps[] ComplementoRps { get; set; }
	}

	public class ComplementoLote
	{
		public tcDadosPrestador DadosPrestador { get; set; }
		public string Observacao { get; set; }
		public string NomeMunicipioPrestador { get; set; }
	}

	public class ComplementoServico
	{
		public string SeqServico { get; set; }
		public decimal Quantidade { get; set; }
		public decimal ValorUnitario { get; set; }
		public tcDadosServico Servico { get; set; }
	}

	public class ComplementoRps
	{
		public string NomeMunicipioTomador { get; set; }
	}

	public class BeltaroConsultarLoteRpsEnvio
	{
		public string Ambiente { get; set; }
		public ConsultarLoteRpsEnvio ConsultarLoteRpsEnvio { get; set; }
	}

	public class BeltaroConsultarNfseRpsEnvio
	{
		public string Ambiente { get; set; }
		public ConsultarNfseRpsEnvio ConsultarNfseRpsEnvio { get; set; }
	}

	public class BeltaroConsultarNfseEnvio
	{
	}

	public class BeltaroCancelarNfseEnvio
	{
		public string Ambiente { get; set; }
		public CancelarNfseEnvio CancelarNfseEnvio { get; set; }
	}
}
