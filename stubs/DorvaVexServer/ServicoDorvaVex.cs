// Stand-in for the DorvaVex municipal web service (webservice.php with ?salvar, ?buscar, ?rps and
// ?cancelar): an HttpListener on a loopback prefix that keeps its invoices in memory while it runs.
// Every reply is wrapped in "status"; a body that is not JSON gets HTTP 400 with a plain message.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace DorvaVexServer
{
	public class ServicoDorvaVex
	{
		private readonly HttpListener ouvinte = new HttpListener();
		private int proximoId = 501;
		private int proximaNota = 1;

		/// <summary>
		/// The invoices issued, each the request as received (less the token) with id, nr_nota,
		/// verificacao, situacao, data_cancela and motivo_canc.
		/// </summary>
		public readonly List<JsonObject> Notas = new List<JsonObject>();

		public ServicoDorvaVex(string prefixo)
		{
			ouvinte.Prefixes.Add(prefixo);
		}

		public static void Main(string[] args)
		{
			var servico = new ServicoDorvaVex(args.Length > 0 ? args[0] : "http://127.0.0.1:8085/");
			servico.Iniciar();
			Console.WriteLine("DorvaVex stand-in listening on " + string.Join(" ", servico.ouvinte.Prefixes));
			servico.Atender();
		}

		public void Iniciar()
		{
			ouvinte.Start();
		}

		/// <summary>
		/// Answers the requests one at a time, for as long as the process runs.
		/// </summary>
		public void Atender()
		{
			while (true)
			{
				HttpListenerContext contexto = ouvinte.GetContext();
				string texto;
				try
				{
					string corpo = new StreamReader(contexto.Request.InputStream, Encoding.UTF8).ReadToEnd();
					JsonObject pedido = JsonNode.Parse(corpo).AsObject();
					texto = new JsonObject { ["status"] = Executar(contexto.Request.Url.Query, pedido) }.ToJsonString();
					contexto.Response.ContentType = "application/json; charset=utf-8";
				}
				catch (Exception e)
				{
					contexto.Response.StatusCode = 400;
					contexto.Response.ContentType = "text/plain; charset=utf-8";
					texto = "Requisicao invalida: " + e.Message;
				}
				byte[] bytes = Encoding.UTF8.GetBytes(texto);
				contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
				contexto.Response.Close();
			}
		}

		private JsonObject Executar(string operacao, JsonObject pedido)
		{
			switch (operacao)
			{
				case "?salvar": return Salvar(pedido);
				case "?buscar": return Buscar(pedido, "id");
				case "?rps": return Buscar(pedido, "nrrps");
				case "?cancelar": return Cancelar(pedido);
				default: throw new InvalidOperationException("operacao desconhecida '" + operacao + "'");
			}
		}

		private JsonObject Salvar(JsonObject pedido)
		{
			if (string.IsNullOrEmpty((string)pedido["token"]))
				return Status("1", "Token nao informado");
			if (Procurar(pedido, "nrrps") != null)
				return Status("2", "RPS " + pedido["nrrps"] + " ja emitido para este usuario");

			JsonObject nota = pedido.DeepClone().AsObject();
			nota.Remove("token");
			nota["data_emissao"] = DateTime.ParseExact((string)pedido["data_emissao"], "yyyy-MM-dd HH:mm:ss",
				CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
			nota["id"] = proximoId++;
			nota["nr_nota"] = proximaNota++;
			nota["verificacao"] = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
			nota["situacao"] = "normal";
			nota["data_cancela"] = null;
			nota["motivo_canc"] = null;
			Notas.Add(nota);
			JsonObject resposta = Retorno(nota, "0", "Nota emitida");
			resposta["verificacao"] = (string)nota["verificacao"];
			return resposta;
		}

		private JsonObject Buscar(JsonObject pedido, string campo)
		{
			JsonObject nota = Procurar(pedido, campo);
			if (nota == null)
				return Status("3", "Nenhuma nota encontrada com " + campo + " " + pedido[campo]);
			JsonObject resposta = nota.DeepClone().AsObject();
			resposta["code"] = "0";
			resposta["status"] = "Nota encontrada";
			return resposta;
		}

		private JsonObject Cancelar(JsonObject pedido)
		{
			JsonObject nota = Procurar(pedido, "id", "nr_nota");
			if (nota == null)
				return Status("4", "Nota " + pedido["nr_nota"] + " com id " + pedido["id"] + " nao encontrada");
			if ((string)nota["situacao"] == "cancelada")
				return Status("5", "Nota " + nota["nr_nota"] + " ja cancelada");

			nota["situacao"] = "cancelada";
			nota["motivo_canc"] = pedido["motivo_canc"]?.DeepClone();
			nota["data_cancela"] = DateTime.Now.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
			return Retorno(nota, "10", "Nota cancelada");
		}

		/// <summary>
		/// The invoice of the request's userid whose fields campos equal the request's.
		/// </summary>
		private JsonObject Procurar(JsonObject pedido, params string[] campos)
		{
			return Notas.Find(n => Igual(n, pedido, "userid") && campos.All(campo => Igual(n, pedido, campo)));
		}

		private static bool Igual(JsonObject a, JsonObject b, string campo)
		{
			return a[campo]?.ToJsonString() == b[campo]?.ToJsonString();
		}

		private static JsonObject Retorno(JsonObject nota, string codigo, string mensagem)
		{
			JsonObject resposta = Status(codigo, mensagem);
			foreach (string campo in new[] { "userid", "id", "nr_nota" })
				resposta[campo] = nota[campo]?.DeepClone();
			return resposta;
		}

		private static JsonObject Status(string codigo, string mensagem)
		{
			return new JsonObject { ["code"] = codigo, ["status"] = mensagem };
		}
	}
}
