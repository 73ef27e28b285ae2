using System.IO;
using System.Linq;
using System.Xml.Serialization;
using nfsecomum;
using plugins;
using Xunit;

public class PluginDorvaVexTests
{
	private const string CNPJ = "11222333000181";

	private readonly plugin_dorvavex plugin = new plugin_dorvavex();

	static PluginDorvaVexTests()
	{
		// The host's configurator for the sample CNPJ (stubs/Integrador reads it from the working directory).
		File.WriteAllText("configurador.json",
			"{\"" + CNPJ + "\": {\"chave\": \"chave-teste\", \"complementos\": {\"userId\": \"7\"}}}");
	}

	private static T Ler<T>(string arquivo)
	{
		using (var leitor = File.OpenRead(Path.Combine("example", arquivo)))
			return (T)new XmlSerializer(typeof(T)).Deserialize(leitor);
	}

	[Fact]
	public void ConverteXmlparaJsonEnvio_MontaNotaDoLoteComToken()
	{
		var envio = Ler<BeltaroEnviarLoteRpsEnvio>("enviar.xml");
		string token = "";

		notaFiscalRequest nota = plugin.ConverteXmlparaJsonEnvio(envio, ref token);

		Assert.Equal(7, nota.UserId);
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
		Assert.Equal("{\"status\":{\"code\":\"0\"}}", plugin.ExtrairBlocoJson("aviso {\"status\":{\"code\":\"0\"}} fim"));
		Assert.Equal("", plugin.ExtrairBlocoJson("  "));
		Assert.Equal("", plugin.ExtrairBlocoJson("erro interno"));
		Assert.Equal("", plugin.ExtrairBlocoJson("} invertido {"));
	}
}
