/*
 * Adapts NFS-e operations that arrive as XML-shaped objects to a JSON web service. Each supported
 * operation builds a request DTO with a converter method, posts it through Requisicao to the base
 * URL plus a suffix from SERVICOS, cuts the JSON object out of the reply with ExtrairBlocoJson,
 * and writes an ABRASF-style XML string into the ref resposta parameter. Every converter looks up
 * a key and a userId by CPF/CNPJ in the configurator, and stores the key in the shared token
 * field. Sending a lot saves the returned protocol id to a file under lotes, keyed by CNPJ and
 * note number, so that cancellation can read it back. Two operations only return a not-implemented
 * reply.
 */
using System;
using System.Globalization;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Funcoes;
using Newtonsoft.Json;
using nfsecomum;
using nfsetipos;
using plugins.Dorvavex;
using RestSharp;
using tcDadosPrestador = nfsetipos.tcDadosPrestador;

// Não altere nada antes desse ponto

namespace plugins
{
	/// <summary>
	/// Each public operation reports its result through resposta instead of a return value.
	/// Failures inside each try block become XML error replies, but failures in conversion or
	/// logging before the try reach the caller as exceptions.
	/// </summary>
	public class plugin_dorvavex : IPluginSolucao
	{
		/// <summary>
		/// Suffixes are picked by position: 0 is used by send, 1 by the lot query, 2 by cancel and
		/// 3 by the RPS query, so reordering the array changes which endpoint each operation calls.
		/// </summary>
		private  readonly string[] SERVICOS = { "?salvar", "?buscar" , "?cancelar", "?rps"};

		/// <summary>
		/// Every converter call replaces this value, and it is shared by all operations on the same
		/// instance.
		/// </summary>
		private string token = "";

		// Não altere esta constante
		private const string VERSAONOVA = "1";

		// Versão do plugin
		private const string VERSAO = "v1 03/02/2026";

		// Esse método deve ser exatamente igual em todos os plugins.
		public void RetornaURLs(ref string producao, ref string homologacao)
		{
			// Both environments use the same address, so homologation is told apart only by the
			// literal Token "homologacao" that the converters send when Ambiente is "h".
			producao = "https://www.dorvavex.com.br/ce/brejosanto/webservice.php";
			homologacao = "https://www.dorvavex.com.br/ce/brejosanto/webservice.php";           
		}
		
		// Esse método deve ser exatamente igual em todos os plugins.
		public void Versao(ref string versao)
		{
			// Reports VERSAONOVA, while the dated VERSAO only appears in log lines.
			versao = VERSAONOVA;
		}

		/// <summary>
		/// Only the first entry of ListaRps is converted. On success, Protocolo carries the
		/// service's Status.Id and DataRecebimento reuses the RPS emission date rather than a time
		/// taken from the reply.
		/// </summary>
		public void BeltaroEnviarLoteRps(BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado,
			ref string resposta)
		{
			// Solicitação da nota fiscal a partir de um lote de RPS para processamento e geração da NFS-e.
			Log.WriteLine("plugin_dorvavex BeltaroEnviarLoteRps " + VERSAO);
			// Runs outside the try, so a missing configurator entry, or a userId or service item
			// code that is not numeric, throws to the caller.
			notaFiscalRequest notaRequest = ConverteXmlparaJsonEnvio(envio, ref token);

			// serializando objeto que será enviado
			string jsonString =
				JsonConvert.SerializeObject(notaRequest, RetornaConfiguracoesJsonConvert());
			// Every occurrence of the request's Token is replaced by *** before logging. In
			// homologation the Token is the word "homologacao", so that word is what gets masked.
			Log.WriteLine("CONVERTIDO (JSON):\n" + (string.IsNullOrEmpty(notaRequest.Token)
				? jsonString
				: jsonString.Replace(notaRequest.Token, "***")));

			// Logs only whether a key was found, not the key itself.
			Log.WriteLine("token = " + (string.IsNullOrEmpty(token) ? "" : "***"));
			
			// url is a by-value parameter, so appending the suffix does not change the caller's
			// string.
			url = url + SERVICOS[0];

			// Requisicao serializes notaRequest again with the same settings, so the body that is
			// sent matches the logged JSON apart from the mask.
			IRestResponse retorno = Requisicao(Method.POST, url, notaRequest);

			Log.WriteLine("RESPOSTA\r\n" + retorno.Content);

			// Formatted with seconds and a literal T separator, matching the ABRASF date style
			// used in the reply.
			string dataEmissao = envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps.DataEmissao.ToString("yyyy-MM-ddTHH:mm:ss");

			try
			{
				notaFiscalEnvioResponse nfsEnvioResponse;

				// Any HTTP status other than 200 is reported as an error carrying the body, escaped for
				// XML. If Requisicao returned null, retorno.Content above has already thrown, and that
				// happens outside this try block.
				if (!retorno.StatusCode.Equals(HttpStatusCode.OK))
				{
					resposta = "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><EnviarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E</Codigo><Mensagem>Verficiar Log do integrador para identificar erro</Mensagem><Correcao>" +
						   System.Security.SecurityElement.Escape(retorno.Content.Trim()) + "</Correcao></MensagemRetorno></ListaMensagemRetorno></EnviarLoteRpsResposta>";
				}
				else
				{
					// Text around the outermost braces is dropped. If no braces are found, ""
					// comes back and deserializes to null, so the Status access below throws and
					// the catch reports that message.
					string json = ExtrairBlocoJson(retorno.Content);
					nfsEnvioResponse = JsonConvert.DeserializeObject<notaFiscalEnvioResponse>(json);

					// A code of "0" takes the accepted path. Any other code is echoed back
					// together with the service's status text.
					if (nfsEnvioResponse.Status.Code.Equals("0"))
					{
						resposta =
							"<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><EnviarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><NumeroLote>" +
							envio.EnviarLoteRpsEnvio.LoteRps.NumeroLote + "</NumeroLote><DataRecebimento>" + dataEmissao + "</DataRecebimento><Protocolo>" +
							nfsEnvioResponse.Status.Id.ToString().Trim() + "</Protocolo></EnviarLoteRpsResposta>";

						// The cancel conversion needs this record to find the protocol id. It is
						// keyed by the lot's CpfCnpj, while cancellation looks it up by the
						// IdentificacaoNfse CpfCnpj, so the two values must be identical.
						SalvaArquivoLote(envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item, nfsEnvioResponse.Status.NrNota,
							nfsEnvioResponse.Status.Id);
					}
					else
					{
						resposta =
							"<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><EnviarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E</Codigo><Mensagem>Verficiar Log do integrador para identificar erro</Mensagem><Correcao>" +
							nfsEnvioResponse.Status.Code + " - " + nfsEnvioResponse.Status.Status.Trim() +
							"</Correcao></MensagemRetorno></ListaMensagemRetorno></EnviarLoteRpsResposta>";
					}
				}
			}
			catch (Exception e)
			{
				// The exception message is placed in Correcao, so both conversion errors from the
				// reply and missing fields end up here.
				resposta =
					"<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><EnviarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E</Codigo><Mensagem>Verficiar Log do integrador para identificar erro</Mensagem><Correcao>" +
					e.Message + "</Correcao></MensagemRetorno></ListaMensagemRetorno></EnviarLoteRpsResposta>";
			}
		}

		/// <summary>
		/// No request is made; the reply comes entirely from Rotinas.OperacaoNaoImplementada.
		/// </summary>
		public void BeltaroEnviarLoteRpsSincrono(BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado,
			int tentativas, int intervalo, ref string resposta)
		{
			Log.WriteLine("plugin_dorvavex BeltaroEnviarLoteRpsSincrono " + VERSAO);
			resposta = Rotinas.OperacaoNaoImplementada("EnviarLoteRpsSincrono");
		}
		
		/// <summary>
		/// Queries a lot by its protocol, which is the Status.Id that the send operation returned
		/// as Protocolo.
		/// </summary>
		public void BeltaroConsultarLoteRps(BeltaroConsultarLoteRpsEnvio envio, string url, X509Certificate2 certificado,
			ref string resposta)
		{
			//Consultar Situacao do Lote - método buscar
			Log.WriteLine("plugin_dorvavex BeltaroConsultarLoteRps " + VERSAO);
			// Protocolo must parse as an int, and this call runs outside the try.
			notaFiscalConsultaProtocoloRequest request = ConverteXmlparaJsonConsultaProtocolo(envio, ref token);

			url = url + SERVICOS[1];
			Log.WriteLine("ENVIO convertido\r\n"+url);

			IRestResponse retorno = Requisicao(Method.POST, url, request);
			
			Log.WriteLine("RESPOSTA\r\n" + retorno.Content);

			try
			{
				if (!retorno.StatusCode.Equals(HttpStatusCode.OK))
				{
					resposta =
						"<ConsultarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>1</Situacao><ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo><Mensagem>"
						+ System.Security.SecurityElement.Escape(retorno.Content.Trim()) + "</Mensagem><Correcao>Verficiar Log do integrador para identificar erro.</Correcao></MensagemRetorno></ListaMensagemRetorno></ConsultarLoteRpsResposta>";
				}
				else
				{
					string json = ExtrairBlocoJson(retorno.Content);
					notaFiscalConsultaProtocoloResponse response =
						JsonConvert.DeserializeObject<notaFiscalConsultaProtocoloResponse>(json);

					bool existeNota = false;
					// A note counts as found when the code is "0" or, whatever the code, a note
					// number came back. For example, code "5" with NrNota 123 still takes the
					// found path.
					if ((response.Status != null && response.Status.Code != null && response.Status.Code == "0") ||
					    (response.Status != null && response.Status.NrNota.HasValue))
					{
						existeNota = true;
					}

					if (existeNota)
					{
						// The service date is expected as dd/MM/yyyy HH:mm, possibly with escaped
						// slashes, so backslashes are removed first. Seconds always come out as
						// 00. A missing date or any other format throws and is turned into the E97
						// reply below.
						string data = DateTime
							.ParseExact(response.Status.DataEmissao.Replace("\\", ""), "dd/MM/yyyy HH:mm",
								new CultureInfo("pt-BR"))
							.ToString("yyyy-MM-dd'T'HH:mm:ss");
						// The Rps Numero here repeats the note number, Serie is fixed at 0, Tipo
						// comes from Modalidade, and the same date is used for both emission and
						// Competencia.
						resposta =
							"<ConsultarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"nfse.xsd\"><Situacao>4</Situacao><ListaNfse>\n" +
							"<CompNfse><Nfse><InfNfse><Numero>" + response.Status.NrNota + "</Numero><CodigoVerificacao>" + response.Status.Verificacao +
							"</CodigoVerificacao><DataEmissao>" + data +
							"</DataEmissao><DeclaracaoPrestacaoServico><InfDeclaracaoPrestacaoServico><Rps><IdentificacaoRps><Numero>" +
							response.Status.NrNota + "</Numero><Serie>0</Serie><Tipo>" + response.Status.Modalidade + "</Tipo></IdentificacaoRps><DataEmissao>" + data +
							"</DataEmissao> <Status>0</Status></Rps><Competencia>" + data +
							"</Competencia></InfDeclaracaoPrestacaoServico></DeclaracaoPrestacaoServico></InfNfse></Nfse></CompNfse></ListaNfse></ConsultarLoteRpsResposta>";
					}
					else
					{
						// If Status or StatusText is null, this line throws and the catch answers
						// with E97 instead.
						resposta =
							"<ConsultarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>1</Situacao><ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo><Mensagem>"
							+ response.Status.Code + " - " + response.Status.StatusText.Trim()
						    + "</Mensagem><Correcao>Verficiar Log do integrador para identificar erro.</Correcao></MensagemRetorno></ListaMensagemRetorno></ConsultarLoteRpsResposta>";
					}
				}
			}
			catch (Exception e)
			{
				resposta =
					"<ConsultarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E97</Codigo><Mensagem>" + e.Message + "</Mensagem></MensagemRetorno></ListaMensagemRetorno></ConsultarLoteRpsResposta>";
			}
		}

		/// <summary>
		/// Looks up a note by RPS number alone. NrRps in the reply comes from the service, while
		/// Serie is echoed from the request.
		/// </summary>
		public void BeltaroConsultarNfseRps(BeltaroConsultarNfseRpsEnvio envio, string url, X509Certificate2 certificado,
			ref string resposta)
		{
			Log.WriteLine("plugin_dorvavex BeltaroConsultarNfseRps " + VERSAO);
			notaFiscalConsultaRpsRequest request = ConverteXmlparaJsonConsultaRps(envio, ref token);

			url = url + SERVICOS[3];
			Log.WriteLine("ENVIO convertido\r\n"+url);

			IRestResponse retorno = Requisicao(Method.POST, url, request);
			
			Log.WriteLine("RESPOSTA\r\n" + retorno.Content);

			try
			{
				if (!retorno.StatusCode.Equals(HttpStatusCode.OK))
				{
					resposta =
						"<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E</Codigo><Mensagem>"
						+ System.Security.SecurityElement.Escape(retorno.Content.Trim()) + "</Mensagem></MensagemRetorno></ListaMensagemRetorno></ConsultarNfseRpsResposta>";
				}
				else
				{
					string json = ExtrairBlocoJson(retorno.Content);
					notaFiscalConsultaRpsResponse response =
						JsonConvert.DeserializeObject<notaFiscalConsultaRpsResponse>(json);

					bool existeNota = false;
					// Uses the same found rule as the lot query: code "0" or the presence of a
					// note number.
					if ((response.Status != null && response.Status.Code != null && response.Status.Code == "0") ||
					    (response.Status != null && response.Status.NrNota.HasValue))
					{
						existeNota = true;
					}

					if (existeNota)
					{
						string data = DateTime
							.ParseExact(response.Status.DataEmissao.Replace("\\", ""), "dd/MM/yyyy HH:mm",
								new CultureInfo("pt-BR"))
							.ToString("yyyy-MM-dd'T'HH:mm:ss");
						
						// OptanteSimplesNacional and IncentivoFiscal are fixed at 2 rather than
						// read from the service reply.
						resposta =
							"<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><CompNfse><Nfse><InfNfse><Numero>" +
							response.Status.NrNota + "</Numero><CodigoVerificacao>" + response.Status.Verificacao +
							"</CodigoVerificacao><DataEmissao>" + data +
							"</DataEmissao><DeclaracaoPrestacaoServico><InfDeclaracaoPrestacaoServico><Rps><IdentificacaoRps><Numero>" +
							response.Status.NrRps + "</Numero><Serie>" + envio.ConsultarNfseRpsEnvio.IdentificacaoRps.Serie + "</Serie><Tipo>" +
							response.Status.Modalidade + "</Tipo></IdentificacaoRps><DataEmissao>" + data +
							"</DataEmissao> <Status>0</Status></Rps><Competencia>" + data +
							"</Competencia><OptanteSimplesNacional>2</OptanteSimplesNacional><IncentivoFiscal>2</IncentivoFiscal></InfDeclaracaoPrestacaoServico></DeclaracaoPrestacaoServico></InfNfse></Nfse></CompNfse></ConsultarNfseRpsResposta>";
					}
					else
					{
						resposta =
							"<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E</Codigo><Mensagem>"
							+ response.Status.Code + " - " + response.Status.StatusText.Trim()
						    + "</Mensagem></MensagemRetorno></ListaMensagemRetorno></ConsultarNfseRpsResposta>";
					}
				}
			}
			catch (Exception e)
			{
				resposta =
					"<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E97</Codigo><Mensagem>" + e.Message + "</Mensagem></MensagemRetorno></ListaMensagemRetorno></ConsultarNfseRpsResposta>";
			}
		}

		/// <summary>
		/// The range query is not offered and makes no request.
		/// </summary>
		public void BeltaroConsultarNfse(BeltaroConsultarNfseEnvio envio, string url, X509Certificate2 certificado,
			ref string resposta)
		{
			Log.WriteLine("plugin_dorvavex BeltaroConsultarNfse " + VERSAO);
			resposta = Rotinas.OperacaoNaoImplementada("ConsultarNfseFaixa");
		}

		/// <summary>
		/// Cancels a note using the protocol id saved by the send operation.
		/// </summary>
		public void BeltaroCancelarNfse(BeltaroCancelarNfseEnvio envio, string url, X509Certificate2 certificado,
			ref string resposta)
		{
			//Cancelar NFS-e - método cancelar
			Log.WriteLine("plugin_dorvavex BeltaroCancelarNfse " + VERSAO);
			// If no saved file exists for the note, the id sent is 0 after a log line, and the
			// request still goes out.
			notaFiscalCancelarRequest request = ConverteXmlparaJsonCancelar(envio, ref token);

			url = url + SERVICOS[2];
			Log.WriteLine("ENVIO convertido\r\n"+url);

			IRestResponse retorno = Requisicao(Method.POST, url, request);

			Log.WriteLine("RESPOSTA\r\n" + retorno.Content);

			try
			{
				if (!retorno.StatusCode.Equals(HttpStatusCode.OK))
				{
					resposta =
						"<CancelarNfseResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo><Mensagem>"
						+ System.Security.SecurityElement.Escape(retorno.Content.Trim()) + "</Mensagem><Correcao>Verifcar erro retornado!</Correcao></MensagemRetorno></ListaMensagemRetorno></CancelarNfseResposta>";
				}
				else
				{
					string json = ExtrairBlocoJson(retorno.Content);
					notaFiscalCancelarResponse response =
						JsonConvert.DeserializeObject<notaFiscalCancelarResponse>(json);
					// The confirmation time is the local clock when the reply is handled, not a
					// value taken from the service.
					string dataCancel = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");

					// Cancellation succeeds on code "10", which differs from the "0" that the send
					// operation checks for.
					if (response.Status.Code.Equals("10"))
					{
						// The confirmation only echoes identification from the request plus a
						// fixed CodigoCancelamento of 2; no field of the service reply appears in
						// it.
						resposta =
							"<CancelarNfseResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><RetCancelamento><NfseCancelamento versao=\"2.00\"><Confirmacao><Pedido><InfPedidoCancelamento Id=\"\"><IdentificacaoNfse><Numero>" +
							envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero + "</Numero><CpfCnpj><Cnpj>" +
							envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item +
							"</Cnpj></CpfCnpj><InscricaoMunicipal>" + 
							envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal +
							"</InscricaoMunicipal><CodigoMunicipio>" +
							envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio +
						    "</CodigoMunicipio></IdentificacaoNfse><CodigoCancelamento>2</CodigoCancelamento></InfPedidoCancelamento></Pedido><DataHora>" +
						    dataCancel +
							"</DataHora></Confirmacao></NfseCancelamento></RetCancelamento></CancelarNfseResposta>";
					}
					else
					{
						resposta =
							"<CancelarNfseResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo><Mensagem>"
							+ response.Status.Code + " - " + response.Status.StatusText.Trim()
						    + "</Mensagem><Correcao>Verifcar erro retornado!</Correcao></MensagemRetorno></ListaMensagemRetorno></CancelarNfseResposta>";
					}
				}
			}
			catch (Exception e)
			{
				resposta =
					"<CancelarNfseResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E97</Codigo><Mensagem>" + e.Message + "</Mensagem><Correcao>Verifcar erro retornado!</Correcao></MensagemRetorno></ListaMensagemRetorno></CancelarNfseResposta>";
			}
		}

		/// <summary>
		/// A new client is built on every call. Any exception during setup or execution is logged
		/// and returns null, and callers then throw when they read Content.
		/// </summary>
		private IRestResponse Requisicao<T>(Method metodo, string url, T envioPlugin)
		{
			try
			{
				Log.WriteLine("[Requisicao] URL: " + url);

				// Sets the protocol list for the whole process through ServicePointManager, so
				// every other connection made through it is affected too.
				ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12
				                                       | SecurityProtocolType.Tls13;
				var client = new RestClient(url);
				// With RestSharp, -1 means no timeout, so a service that never answers blocks the
				// calling operation.
				client.Timeout = -1;
				var request = new RestRequest(metodo);
				request.AddHeader("Accept", "application/json");
				request.AddHeader("Content-Type", "application/json");

				// Only POST adds a body, and every caller in this class uses POST.
				if (metodo.Equals(Method.POST))
				{
					string jsonString =
						JsonConvert.SerializeObject(envioPlugin, RetornaConfiguracoesJsonConvert());
					request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
				}

				return client.Execute(request);
			}
			catch (Exception e)
			{
				Log.WriteLine("Erro na requisição: " + e.Message);
				return null;
			}
		}

		/// <summary>
		/// Builds the send request from the first RPS, the lot's complement data and every
		/// ComplementoServicos entry. Any missing nested object, such as the tomador's Contato or
		/// Endereco, throws a NullReferenceException.
		/// </summary>
		public notaFiscalRequest ConverteXmlparaJsonEnvio(BeltaroEnviarLoteRpsEnvio orig, ref string token)
		{
			tcDadosPrestador
				prestador = orig.ComplementoLote.DadosPrestador;
			var tomador = orig.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Tomador;
			var dadosRps = orig.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps;
			var dadosServico = orig.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Servico;
			var dadosValores = orig.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Servico.Valores;
		    var infDeclaracaoPrestacaoServico = orig.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico;

			var ret = new notaFiscalRequest
			{
				Id = 0,
				NrNota = 0,
				MotivoCanc = null,
			};

			// Net value is gross minus both discounts. For example, 1000 minus 50 unconditional
			// and 20 conditional gives 930, while ValorBase below keeps 1000.
			var valorNota = dadosValores.ValorServicos - dadosValores.DescontoIncondicionado -
				dadosValores.DescontoCondicionado;
			
			// userId is looked up by the lot's CpfCnpj, and the key by the prestador's CpfCnpj.
			// int.Parse throws if the entry is missing or not numeric.
			ret.UserId = int.Parse(FunGenericas.BuscaComplementosConfigurador(orig.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item, "userId"));
			token = FunGenericas.BuscaChaveConfigurador(prestador.IdentificacaoPrestador.CpfCnpj.Item);

			// In homologation the literal "homologacao" is sent, but the token field still
			// receives the real key.
			ret.Token = orig.Ambiente.Equals("h") ? "homologacao" : token;
			ret.Ano = dadosRps.DataEmissao.Year;
			ret.Mes = dadosRps.DataEmissao.Month;
			ret.DataEmissao = dadosRps.DataEmissao;
			ret.ValorNota = valorNota;
			ret.Obs = orig.ComplementoLote.Observacao;
			// Dots are stripped before parsing, so item "14.01" becomes 1401. A non-numeric item
			// throws.
			ret.CodIssqn = long.Parse(orig.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Servico.ItemListaServico.Replace(".", ""));
			// CNAE is taken from the first ComplementoServicos entry, so that array must not be
			// empty.
			ret.CodCnae = orig.ComplementoServicos[0].Servico.CodigoCnae.ToString();
			if (infDeclaracaoPrestacaoServico.Servico.IssRetido == 1 && dadosServico.CodigoMunicipio != tomador.Endereco.CodigoMunicipio)
			{
				ret.Modalidade = 2;
			}
			else
			{
				ret.Modalidade = 1;
			}
			
			ret.Modalidade = 1;

			ret.NrRps = dadosRps.IdentificacaoRps.Numero;
			ret.NrNotaSub = "";
			ret.Local = orig.ComplementoLote.NomeMunicipioPrestador;
			ret.NomeTomador = tomador.RazaoSocial;
			ret.TInscricao = tomador.IdentificacaoTomador.InscricaoMunicipal;
			ret.TCnpjCpf = tomador.IdentificacaoTomador.CpfCnpj.Item;
			ret.TLogradouro = tomador.Endereco.Endereco;
			ret.TNumero = tomador.Endereco.Numero;
			ret.TComplemento = tomador.Endereco.Complemento;
			ret.TBairro = tomador.Endereco.Bairro;
			// The tomador's city name comes from the first ComplementoRps entry, not from the
			// address.
			ret.TCidade = orig.ComplementoRps[0].NomeMunicipioTomador;
			ret.TUF = tomador.Endereco.Uf;
			ret.TCEP = tomador.Endereco.Cep;
			ret.TEmail = tomador.Contato.Email;
			ret.TFone = tomador.Contato.Telefone;
			ret.ValorBase = dadosValores.ValorServicos;
			ret.ValorDesc = dadosValores.DescontoCondicionado;
			ret.ValorDesci = dadosValores.DescontoIncondicionado;
			ret.AliquotaIss = dadosValores.Aliquota;
			ret.ValorIss = dadosValores.ValorIss;
			ret.ValorOutros = 0;
			ret.ValorInss = dadosValores.ValorInss;
			ret.ValorIr = dadosValores.ValorIr;
			ret.ValorPis = dadosValores.ValorPis;
			ret.ValorCofins = dadosValores.ValorCofins;
			ret.ValorCsll = dadosValores.ValorCsll;
			ret.ValorMateriais = 0;

			ret.CodigoObra = "";
			ret.NrArt = "";

			var itensList = new System.Collections.Generic.List<notaFiscalItemRequest>();
			// One item is created per ComplementoServicos entry, with ValorTotal as Quantidade
			// times ValorUnitario, for example 3 × 12.50 = 37.50. SeqServico must parse as long,
			// and every item is marked taxable with "S".
			for (var index = 0; index < orig.ComplementoServicos.Length; index++)
			{
				itensList.Add(new notaFiscalItemRequest
				{
					Item = long.Parse(orig.ComplementoServicos[index].SeqServico),
					Descricao = orig.ComplementoServicos[index].Servico.Discriminacao,
					ValorTotal = orig.ComplementoServicos[index].Quantidade * orig.ComplementoServicos[index].ValorUnitario,
					Tributavel = "S"
				});
			}

			ret.Itens = itensList;
			
			return ret;
		}

		/// <summary>
		/// Both lookups use the prestador CpfCnpj of the query, and Protocolo must be an int.
		/// </summary>
		public notaFiscalConsultaProtocoloRequest ConverteXmlparaJsonConsultaProtocolo(BeltaroConsultarLoteRpsEnvio envio, ref string token)
		{
			token = FunGenericas.BuscaChaveConfigurador(envio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item);
			
			notaFiscalConsultaProtocoloRequest request = new notaFiscalConsultaProtocoloRequest
			{
				UserId = int.Parse(FunGenericas.BuscaComplementosConfigurador(envio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item, "userId")),
				Token = envio.Ambiente.Equals("h") ? "homologacao" : token,
				Id = int.Parse(envio.ConsultarLoteRpsEnvio.Protocolo)
			};
			return request;
		}

		/// <summary>
		/// NrRps is passed through as received; Serie and Tipo are not sent.
		/// </summary>
		public notaFiscalConsultaRpsRequest ConverteXmlparaJsonConsultaRps(BeltaroConsultarNfseRpsEnvio envio, ref string token)
		{
			token = FunGenericas.BuscaChaveConfigurador(envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item);
			
			notaFiscalConsultaRpsRequest request = new notaFiscalConsultaRpsRequest
			{
				UserId = int.Parse(FunGenericas.BuscaComplementosConfigurador(envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item, "userId")),
				Token = envio.Ambiente.Equals("h") ? "homologacao" : token,
				NrRps = envio.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero
			};
			return request;
		}

		/// <summary>
		/// The note Numero must be numeric because it is parsed twice: once for the file lookup and
		/// once for NrNota. The cancellation reason is fixed text.
		/// </summary>
		public notaFiscalCancelarRequest ConverteXmlparaJsonCancelar(BeltaroCancelarNfseEnvio envio, ref string token)
		{
			token = FunGenericas.BuscaChaveConfigurador(envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item);
			notaFiscalCancelarRequest request = new notaFiscalCancelarRequest
			{
				UserId = int.Parse(FunGenericas.BuscaComplementosConfigurador(envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item, "userId")),
				Token = envio.Ambiente.Equals("h") ? "homologacao" : token,
				Id = RetornaProtocoloIdArquivoLote(envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj.Item, long.Parse(envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero)),
				NrNota = long.Parse(envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero),
				MotivoCanc = "NFS-e cancelada pelo usuario"
			};
			return request;
		}

		/// <summary>
		/// The relative path "lotes" depends on the working directory, and the file name is the
		/// CNPJ plus "." plus the note number, for example a CNPJ followed by ".123". The file
		/// holds the protocol id on one line, and sending the same note again overwrites it.
		/// </summary>
		private void SalvaArquivoLote(string cnpj, long NrNota, int protocoloId)
		{
			// Usado no Cancelamento
			if (!System.IO.Directory.Exists("lotes"))
			{
				System.IO.Directory.CreateDirectory("lotes");
			}

			string arq = cnpj + "." + NrNota.ToString();
			System.IO.StreamWriter s = new System.IO.StreamWriter("lotes\\" + arq);
			s.WriteLine(protocoloId);
			s.Close();
		}

		/// <summary>
		/// Returns 0 when the file is missing or its first line is not an int, so callers cannot
		/// tell a lookup failure from a stored 0.
		/// </summary>
		private int RetornaProtocoloIdArquivoLote(string cnpj, long NrNota)
		{
			// Usado no Cancelamento
			string arq = cnpj + "." + NrNota.ToString();
			int ret = 0;

			try
			{
				using System.IO.StreamReader s = new System.IO.StreamReader("lotes\\" + arq);
				ret = int.Parse(s.ReadLine());
			}
			catch (Exception e)
			{
				Log.WriteLine("Erro: " + e.Message + " Não foi possível consultar o ProtocoloId no arquivo: " + arq);
			}

			return ret;
		}

		/// <summary>
		/// Invariant culture makes decimals serialize with a dot, such as 930.5. Dates are written
		/// as yyyy-MM-dd HH:mm:ss with a space and no time zone offset.
		/// </summary>
		private JsonSerializerSettings RetornaConfiguracoesJsonConvert()
		{
			// serializando objeto que será enviado
			JsonSerializerSettings settings = new JsonSerializerSettings
			{
				Culture = CultureInfo.InvariantCulture,
				DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
			};
		
			settings.Converters.Add(new Newtonsoft.Json.Converters.IsoDateTimeConverter
			{
				DateTimeFormat = "yyyy-MM-dd HH:mm:ss"
			});
			return settings;
		}

		/// <summary>
		/// Takes the span from the first { to the last }, so "OK{"a":1}" followed by a trailing
		/// newline yields {"a":1}. Blank input or text without such a pair returns "" after a log
		/// line.
		/// </summary>
		public string ExtrairBlocoJson(string resposta)
		{
			if (string.IsNullOrWhiteSpace(resposta))
			{
				Log.WriteLine("Resposta vazia.");
				return "";
			}

			int inicio = resposta.IndexOf('{');
			int fim = resposta.LastIndexOf('}');

			if (inicio < 0 || fim < 0 || fim < inicio)
			{
				Log.WriteLine("Não foi possível encontrar um bloco JSON na resposta.");
				return "";
			}

			return resposta.Substring(inicio, fim - inicio + 1);
		}
	}
}
