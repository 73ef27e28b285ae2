// Stand-in for the NFS-e integrator host program (its assembly Funcoes): only the members that the
// plugin calls, so that it can be built and run without the host.
using System;
using System.IO;
using System.Text.Json.Nodes;

namespace Funcoes
{
	/// <summary>
	/// The host's log; the stand-in writes each line to standard error.
	/// </summary>
	public static class Log
	{
		public static void WriteLine(string texto)
		{
			Console.Error.WriteLine(texto);
		}
	}

	public static class Rotinas
	{
		/// <summary>
		/// The host's answer for an operation that the plugin does not offer.
		/// </summary>
		public static string OperacaoNaoImplementada(string operacao)
		{
			return "<ListaMensagemRetorno xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><MensagemRetorno><Codigo>E</Codigo><Mensagem>Operação " +
				operacao + " não implementada para este município</Mensagem></MensagemRetorno></ListaMensagemRetorno>";
		}
	}

	/// <summary>
	/// The host's per-company settings, read from configurador.json in the working directory:
	/// { "CNPJ/CPF": { "chave": "...", "complementos": { "userId": "..." } } }.
	/// An unknown CNPJ/CPF or name gives "".
	/// </summary>
	public static class FunGenericas
	{
		private const string ARQUIVO = "configurador.json";

		public static string BuscaChaveConfigurador(string cnpj)
		{
			return Empresa(cnpj)?["chave"]?.ToString() ?? "";
		}

		public static string BuscaComplementosConfigurador(string cnpj, string nome)
		{
			return Empresa(cnpj)?["complementos"]?[nome]?.ToString() ?? "";
		}

		private static JsonNode Empresa(string cnpj)
		{
			return JsonNode.Parse(File.ReadAllText(ARQUIVO))?[cnpj];
		}
	}
}
