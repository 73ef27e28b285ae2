using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using DorvaVexServer;
using Funcoes;
using nfsecomum;
using plugins;
using Xunit;

/// <summary>
/// The plugin's jobs, through IPluginSolucao on a real plugins.plugin_dorvavex, against the DorvaVex
/// web service stand-in (stubs/DorvaVexServer) started here on a free loopback port.
/// </summary>
public class PluginDorvaVexTests
{
	/// <summary>
	/// The company key in configurador.json; the cancel test expects this same value back as the
	/// Cnpj of the cancelled invoice.
	/// </summary>
	private const string CNPJ = "11222333000181";

	/// <summary>
	/// Started once, so the invoices in its Notas accumulate over every test of the run; tests read
	/// them directly to compare with the plugin's answers.
	/// </summary>
	private static readonly ServicoDorvaVex servico;
	private static readonly string url;
	// The stand-in's HttpListener answers a host name it does not serve with an HTML 404 page.
	private static readonly string urlPaginaDeErro;
	/// <summary>
	/// The tests expect the plugin to pass this heading on as the error text (Correcao or Mensagem)
	/// when the body is not JSON.
	/// </summary>
	private const string PAGINA_DE_ERRO = "<h1>Not Found (Not Found)</h1>";

	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets a fresh plugin; the conversion
	/// tests call its public helpers directly.
	/// </summary>
	private readonly plugin_dorvavex plugin = new plugin_dorvavex();
	private IPluginSolucao solucao => plugin;

	static PluginDorvaVexTests()
	{
		// The host's configurator for the sample CNPJ (stubs/Integrador reads it from the working directory).
		File.WriteAllText("configurador.json",
			"{\"" + CNPJ + "\": {\"chave\": \"chave-teste\", \"complementos\": {\"userId\": \"7\"}}}");

		// The web service stand-in, on a free loopback port.
		var livre = new TcpListener(IPAddress.Loopback, 0);
		livre.Start();
		int porta = ((IPEndPoint)livre.LocalEndpoint).Port;
		livre.Stop();
		servico = new ServicoDorvaVex("http://127.0.0.1:" + porta + "/");
		servico.Iniciar();
		// Atender loops forever, so it runs on a task that is never awaited and ends with the test
		// process.
		Task.Run(servico.Atender);
		url = "http://127.0.0.1:" + porta + "/webservice.php";
		urlPaginaDeErro = "http://localhost:" + porta + "/webservice.php";
	}

	/// <summary>
	/// Paths are relative to the working directory; each call deserializes anew, so a test may
	/// change the object freely.
	/// </summary>
	private static T Ler<T>(string arquivo)
	{
		using (var leitor = File.OpenRead(Path.Combine("example", arquivo)))
			return (T)new XmlSerializer(typeof(T)).Deserialize(leitor);
	}

	/// <summary>
	/// The first element of that name in an ABRASF answer.
	/// </summary>
	private static XElement Elemento(string resposta, string nome)
	{
		// Matches local names only, so the ABRASF namespace need not be given; First throws,
		// failing the test, when no element has the name.
		return XElement.Parse(resposta).Descendants().First(e => e.Name.LocalName == nome);
	}

	private static string Valor(string resposta, string nome)
	{
		return Elemento(resposta, nome).Value;
	}

	private static JsonObject NotaDoServico(string nrRps)
	{
		// Single throws when none or several invoices share the nrrps, which is why each test
		// sends its own RPS number.
		return servico.Notas.Single(n => (string)n["nrrps"] == nrRps);
	}

	private string Enviar(string nrRps)
	{
		var envio = Ler<BeltaroEnviarLoteRpsEnvio>("enviar.xml");
		envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero = nrRps;
		string resposta = "";
		solucao.BeltaroEnviarLoteRps(envio, url, null, ref resposta);
		return resposta;
	}

	[Fact]
	public void EnviarLoteRps_DevolveProtocoloERecusaRpsRepetido()
	{
		string resposta = Enviar("201");

		Assert.Equal("15", Valor(resposta, "NumeroLote"));
		Assert.Equal("2026-12-10T09:30:00", Valor(resposta, "DataRecebimento"));
		Assert.Equal(NotaDoServico("201")["id"].ToString(), Valor(resposta, "Protocolo"));

		Assert.Equal("2 - RPS 201 ja emitido para este usuario", Valor(Enviar("201"), "Correcao"));

		solucao.BeltaroEnviarLoteRps(Ler<BeltaroEnviarLoteRpsEnvio>("enviar.xml"), urlPaginaDeErro, null, ref resposta);
		Assert.Equal(PAGINA_DE_ERRO, Valor(resposta, "Correcao"));
	}

	[Fact]
	public void ConsultarLoteRps_DevolveANotaDoProtocolo()
	{
		var envio = Ler<BeltaroConsultarLoteRpsEnvio>("consultarlote.xml");
		envio.ConsultarLoteRpsEnvio.Protocolo = Valor(Enviar("202"), "Protocolo");
		string resposta = "";
		solucao.BeltaroConsultarLoteRps(envio, url, null, ref resposta);

		Assert.Equal("4", Valor(resposta, "Situacao"));
		Assert.Equal(NotaDoServico("202")["nr_nota"].ToString(), Valor(resposta, "Numero"));
		Assert.Equal(NotaDoServico("202")["verificacao"].ToString(), Valor(resposta, "CodigoVerificacao"));
		Assert.Equal("2026-12-10T09:30:00", Valor(resposta, "DataEmissao"));

		envio.ConsultarLoteRpsEnvio.Protocolo = "9999";
		solucao.BeltaroConsultarLoteRps(envio, url, null, ref resposta);
		Assert.Equal("E99", Valor(resposta, "Codigo"));
		Assert.Equal("3 - Nenhuma nota encontrada com id 9999", Valor(resposta, "Mensagem"));

		solucao.BeltaroConsultarLoteRps(envio, urlPaginaDeErro, null, ref resposta);
		Assert.Equal(PAGINA_DE_ERRO, Valor(resposta, "Mensagem"));
	}

	[Fact]
	public void ConsultarNfseRps_DevolveANotaDoRps()
	{
		Enviar("203");
		var envio = Ler<BeltaroConsultarNfseRpsEnvio>("consultarrps.xml");
		envio.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero = "203";
		string resposta = "";
		solucao.BeltaroConsultarNfseRps(envio, url, null, ref resposta);

		Assert.Equal(NotaDoServico("203")["nr_nota"].ToString(), Valor(resposta, "Numero"));
		// The answer holds more than one Numero, the invoice's and the RPS's, so the RPS fields
		// are read from IdentificacaoRps alone.
		string rps = Elemento(resposta, "IdentificacaoRps").ToString();
		Assert.Equal("203", Valor(rps, "Numero"));
		Assert.Equal("A", Valor(rps, "Serie"));

		envio.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero = "999";
		solucao.BeltaroConsultarNfseRps(envio, url, null, ref resposta);
		Assert.Equal("3 - Nenhuma nota encontrada com nrrps 999", Valor(resposta, "Mensagem"));

		solucao.BeltaroConsultarNfseRps(envio, urlPaginaDeErro, null, ref resposta);
		Assert.Equal(PAGINA_DE_ERRO, Valor(resposta, "Mensagem"));
	}

	[Fact]
	public void CancelarNfse_CancelaANotaEnviada()
	{
		Enviar("204");
		var envio = Ler<BeltaroCancelarNfseEnvio>("cancelar.xml");
		envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero = NotaDoServico("204")["nr_nota"].ToString();
		string resposta = "";
		solucao.BeltaroCancelarNfse(envio, url, null, ref resposta);

		string pedido = Elemento(resposta, "IdentificacaoNfse").ToString();
		Assert.Equal(NotaDoServico("204")["nr_nota"].ToString(), Valor(pedido, "Numero"));
		Assert.Equal(CNPJ, Valor(pedido, "Cnpj"));
		Assert.Equal("12345", Valor(pedido, "InscricaoMunicipal"));
		Assert.Equal("2302404", Valor(pedido, "CodigoMunicipio"));
		Assert.Equal("cancelada", NotaDoServico("204")["situacao"].ToString());

		solucao.BeltaroCancelarNfse(envio, url, null, ref resposta);
		Assert.Equal("E99", Valor(resposta, "Codigo"));

		solucao.BeltaroCancelarNfse(envio, urlPaginaDeErro, null, ref resposta);
		Assert.Equal(PAGINA_DE_ERRO, Valor(resposta, "Mensagem"));
	}

	[Fact]
	public void ConverteXmlparaJsonEnvio_MontaNotaDoLoteComToken()
	{
		var envio = Ler<BeltaroEnviarLoteRpsEnvio>("enviar.xml");
		string token = "";

		notaFiscalRequest nota = plugin.ConverteXmlparaJsonEnvio(envio, ref token);

		// 7 is the userId complement stored for CNPJ in configurador.json.
		Assert.Equal(7, nota.UserId);
		// With the sample's homologation Ambiente the request carries the fixed token homologacao,
		// while the ref token still receives the configurator key; with any other Ambiente, as
		// further down, the key itself is the request's token.
		Assert.Equal("homologacao", nota.Token);
		Assert.Equal("chave-teste", token);
		Assert.Equal(930.00m, nota.ValorNota);
		Assert.Equal(1401, nota.CodIssqn);
		Assert.Equal(new long[] { 1, 2 }, nota.Itens.Select(i => i.Item));
		Assert.Equal(new[] { 600m, 400m }, nota.Itens.Select(i => i.ValorTotal));

		envio.Ambiente = "p";
		Assert.Equal("chave-teste", plugin.ConverteXmlparaJsonEnvio(envio, ref token).Token);
	}

	[Fact]
	public void ExtrairBlocoJson_CortaOJsonDaResposta()
	{
		// The braces-enclosed block is cut out of the surrounding text; blank text, text without
		// braces, or a closing brace before the opening one gives an empty string.
		Assert.Equal("{\"status\":{\"code\":\"0\"}}", plugin.ExtrairBlocoJson("aviso {\"status\":{\"code\":\"0\"}} fim"));
		Assert.Equal("", plugin.ExtrairBlocoJson("  "));
		Assert.Equal("", plugin.ExtrairBlocoJson("erro interno"));
		Assert.Equal("", plugin.ExtrairBlocoJson("} invertido {"));
	}

	[Fact]
	public void OperacoesNaoImplementadas_DevolvemARespostaDoIntegrador()
	{
		string resposta = "";
		solucao.BeltaroEnviarLoteRpsSincrono(Ler<BeltaroEnviarLoteRpsEnvio>("enviar.xml"), url, null, 3, 1, ref resposta);
		Assert.Equal(Rotinas.OperacaoNaoImplementada("EnviarLoteRpsSincrono"), resposta);
		// Holds only because no test sends the unchanged sample, RPS 101, to the working address.
		Assert.DoesNotContain(servico.Notas, n => (string)n["nrrps"] == "101");

		solucao.BeltaroConsultarNfse(new BeltaroConsultarNfseEnvio(), url, null, ref resposta);
		// The host's message names this operation ConsultarNfseFaixa.
		Assert.Equal(Rotinas.OperacaoNaoImplementada("ConsultarNfseFaixa"), resposta);
	}

	[Fact]
	public void RetornaURLsEVersao_InformamOServicoEAInterface()
	{
		string producao = "", homologacao = "", versao = "";
		solucao.RetornaURLs(ref producao, ref homologacao);
		solucao.Versao(ref versao);

		Assert.Equal("https://www.dorvavex.com.br/ce/brejosanto/webservice.php", producao);
		Assert.Equal(producao, homologacao);
		Assert.Equal("1", versao);
	}
}
