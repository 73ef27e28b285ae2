// Example host: does the integrator host's part to start the plugin and run one operation.
//   dotnet run -- <operation> [request.xml]
// operation: enviar, enviarsincrono, consultarlote, consultarrps, consultarnfse (no file), cancelar.
// The environment variable DORVAVEX_URL points it at the web service stand-in on this machine.
// The plugin reads configurador.json from the working directory and keeps its lotes files there.
using System;
using System.IO;
using System.Xml.Serialization;
using nfsecomum;
using plugins;

IPluginSolucao plugin = new plugin_dorvavex();
string versao = "", producao = "", homologacao = "", resposta = "";
plugin.Versao(ref versao);
plugin.RetornaURLs(ref producao, ref homologacao);
Console.WriteLine("Versao: " + versao);
Console.WriteLine("URLs: producao " + producao + ", homologacao " + homologacao);

switch (args.Length > 0 ? args[0] : "")
{
	case "enviar":
	{
		var envio = Ler<BeltaroEnviarLoteRpsEnvio>();
		plugin.BeltaroEnviarLoteRps(envio, Url(envio.Ambiente), null, ref resposta);
		break;
	}
	case "enviarsincrono":
	{
		var envio = Ler<BeltaroEnviarLoteRpsEnvio>();
		plugin.BeltaroEnviarLoteRpsSincrono(envio, Url(envio.Ambiente), null, 3, 5, ref resposta);
		break;
	}
	case "consultarlote":
	{
		var envio = Ler<BeltaroConsultarLoteRpsEnvio>();
		plugin.BeltaroConsultarLoteRps(envio, Url(envio.Ambiente), null, ref resposta);
		break;
	}
	case "consultarrps":
	{
		var envio = Ler<BeltaroConsultarNfseRpsEnvio>();
		plugin.BeltaroConsultarNfseRps(envio, Url(envio.Ambiente), null, ref resposta);
		break;
	}
	case "consultarnfse":
		plugin.BeltaroConsultarNfse(new BeltaroConsultarNfseEnvio(), Url(""), null, ref resposta);
		break;
	case "cancelar":
	{
		var envio = Ler<BeltaroCancelarNfseEnvio>();
		plugin.BeltaroCancelarNfse(envio, Url(envio.Ambiente), null, ref resposta);
		break;
	}
	default:
		Console.Error.WriteLine("usage: <enviar|enviarsincrono|consultarlote|consultarrps|consultarnfse|cancelar> [request.xml]");
		return 1;
}
Console.WriteLine(resposta);
return 0;

// As the host: "h" is homologation, anything else production; DORVAVEX_URL overrides both.
string Url(string ambiente)
{
	return Environment.GetEnvironmentVariable("DORVAVEX_URL") ?? (ambiente == "h" ? homologacao : producao);
}

T Ler<T>()
{
	using (var arquivo = File.OpenRead(args[1]))
		return (T)new XmlSerializer(typeof(T)).Deserialize(arquivo);
}
