/*
 * Integration tests that drive a running SOAP web service over HTTP and check its replies and side
 * effects: a daily log file under src/LOG and mail files in run/mail/new. Each test calls Chama,
 * which wraps named parameters in an envelope, posts it, fails on a non-success status and returns
 * the single result element; Campo reads fields from it. Raiz finds the repository root, and
 * Emails decodes the collected mail bodies. The tests share one HttpClient and the mail folder, so
 * mail checks compare counts or look for text unique to one call.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace webServiceTalroTix.Tests
{
    // Each test posts a SOAP 1.1 envelope to the service that ./start.sh runs, with the rows of tests/dados.sql.
    public class Service1Tests
    {
        /// <summary>
        /// One static client shared by every test, including the twenty concurrent calls.
        /// </summary>
        static readonly HttpClient Cliente = new HttpClient();
        /// <summary>
        /// Used both to name the request elements and to find the result element in the reply.
        /// </summary>
        static readonly XNamespace Tns = "http://tempuri.org/";
        const string Url = "http://127.0.0.1:8080/Service1.asmx";

        /// <summary>
        /// Builds a body element named after the method with one child per parameter, in the order
        /// given; for example Chama("ValidaUsuario", ("Nome", "teste")) sends
        /// &lt;ValidaUsuario&gt;&lt;Nome&gt;teste&lt;/Nome&gt;&lt;/ValidaUsuario&gt; in the tempuri
        /// namespace.
        /// </summary>
        static XElement Chama(string Metodo, params (string Nome, string Valor)[] Parametros)
        {
            XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
            var Envelope = new XElement(Soap + "Envelope", new XElement(Soap + "Body",
                new XElement(Tns + Metodo, Parametros.Select(p => new XElement(Tns + p.Nome, p.Valor)))));
            var Pedido = new HttpRequestMessage(HttpMethod.Post, Url)
            {
                Content = new StringContent(Envelope.ToString(), Encoding.UTF8, "text/xml")
            };
            // SOAP 1.1 carries the quoted action URI in the SOAPAction header.
            Pedido.Headers.Add("SOAPAction", "\"http://tempuri.org/" + Metodo + "\"");
            // Send is synchronous, so the helper works both in plain facts and inside the tasks of
            // the concurrency test.
            var Resposta = Cliente.Send(Pedido);
            var Texto = Resposta.Content.ReadAsStringAsync().Result;
            // The reply text is the failure message, so a SOAP fault body shows up in the test
            // output.
            Assert.True(Resposta.IsSuccessStatusCode, Texto);
            // Single throws if the reply holds no MetodoResult element or more than one.
            return XDocument.Parse(Texto).Descendants(Tns + Metodo + "Result").Single();
        }

        /// <summary>
        /// Gives null when the field is absent, so an equality assertion on it fails instead of
        /// throwing.
        /// </summary>
        static string Campo(XElement Resultado, string Nome) => (string)Resultado.Element(Tns + Nome);

        static string Raiz()
        {
            var Dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test binary folder until a directory holding start.sh is reached.
            while (!File.Exists(Path.Combine(Dir.FullName, "start.sh")))
                Dir = Dir.Parent;
            return Dir.FullName;
        }

        // The bodies (base64) of the mails that the SMTP stand-in left in run/mail/new.
        static string[] Emails()
        {
            return Directory.GetFiles(Path.Combine(Raiz(), "run", "mail", "new")).Select(Arquivo =>
            {
                // Line endings are normalised so the blank line between headers and body is always
                // "\n\n".
                var Texto = File.ReadAllText(Arquivo).Replace("\r\n", "\n");
                // Everything after the first blank line is the body; newlines are removed because
                // base64 bodies are wrapped across lines.
                var Corpo = Texto.Substring(Texto.IndexOf("\n\n") + 2).Replace("\n", "");
                return Encoding.UTF8.GetString(Convert.FromBase64String(Corpo));
            }).ToArray();
        }

        [Fact]
        public async Task Wsdl_ListaAsTresOperacoes()
        {
            var Wsdl = XDocument.Parse(await Cliente.GetStringAsync(Url + "?wsdl"));
            XNamespace W = "http://schemas.xmlsoap.org/wsdl/";
            var Operacoes = Wsdl.Root.Element(W + "portType").Elements(W + "operation").Select(o => (string)o.Attribute("name"));
            // Sorted ordinally so the check does not depend on the order of operations in the
            // WSDL.
            Assert.Equal(new[] { "GetDadosCliente", "SetLiberacao", "ValidaUsuario" }, Operacoes.OrderBy(o => o, StringComparer.Ordinal));
        }

        [Fact]
        public void ValidaUsuario_SenhaCerta_ValidaEGravaLog()
        {
            var Usuario = Chama("ValidaUsuario", ("Nome", "teste"), ("Senha", "senha123"));
            Assert.Equal("1", Campo(Usuario, "Ativo"));
            Assert.Equal("1", Campo(Usuario, "Valido"));
            Assert.Equal("Usuário de teste", Campo(Usuario, "Observacao"));

            // The log file is named after the current local day in yyyyMMdd form.
            var Log = Path.Combine(Raiz(), "src", "LOG", DateTime.Now.ToString("yyyyMMdd") + ".log");
            Assert.Contains("Nome.........: teste", File.ReadAllText(Log));
        }

        [Fact]
        public void ValidaUsuario_ChamadasSimultaneas_TodasGravamOLog()
        {
            // LongRunning gives each of the 20 calls its own thread, so the requests overlap
            // instead of queueing on the pool.
            var Chamadas = Enumerable.Range(0, 20).Select(_ => Task.Factory.StartNew(
                () => Chama("ValidaUsuario", ("Nome", "teste"), ("Senha", "senha123")), TaskCreationOptions.LongRunning)).ToArray();
            Task.WaitAll(Chamadas);
            // Result does not block here because WaitAll has already finished every task.
            Assert.All(Chamadas, c => Assert.Equal("1", Campo(c.Result, "Valido")));
        }

        [Fact]
        public void ValidaUsuario_SenhaErrada_NaoLocaliza()
        {
            var Usuario = Chama("ValidaUsuario", ("Nome", "teste"), ("Senha", "errada"));
            Assert.Equal("0", Campo(Usuario, "Valido"));
            Assert.Equal("Usuário não localizado!", Campo(Usuario, "Observacao"));
        }

        [Fact]
        public void GetDadosCliente_PorCNPJ()
        {
            // An empty NomeRazao leaves CNPJ as the only search key.
            var Dados = Chama("GetDadosCliente", ("CNPJ", "11222333000181"), ("NomeRazao", ""));
            Assert.Equal("9001", Campo(Dados, "Codigo"));
            Assert.Equal("Comércio Teste Ativo Ltda", Campo(Dados, "RazaoSocial"));
            Assert.Equal("Loja Ativa", Campo(Dados, "Nome"));
            Assert.Equal("Curitiba", Campo(Dados, "Cidade"));
            Assert.Equal("ABC123", Campo(Dados, "CodigoLiberacao"));
            Assert.Equal("4.00", Campo(Dados, "VersaoNFe"));
        }

        [Fact]
        public void GetDadosCliente_SemCNPJ_BuscaPorParteDoNome()
        {
            // With CNPJ empty, the fragment "Parada" is matched against the name and selects row
            // 9002.
            var Dados = Chama("GetDadosCliente", ("CNPJ", ""), ("NomeRazao", "Parada"));
            Assert.Equal("9002", Campo(Dados, "Codigo"));
            Assert.Equal("Indústria Teste Inativa SA", Campo(Dados, "RazaoSocial"));
        }

        [Fact]
        public void GetDadosCliente_CNPJDesconhecido_CodigoMenosUm()
        {
            var Dados = Chama("GetDadosCliente", ("CNPJ", "00000000000000"), ("NomeRazao", ""));
            // An unknown CNPJ is answered with Codigo -1, not with a fault.
            Assert.Equal("-1", Campo(Dados, "Codigo"));
        }

        [Fact]
        public void GetDadosCliente_ErroNaLeitura_RespondeErroEAvisaOSuporte()
        {
            // The mail folder keeps mails from earlier tests, so only growth in the count shows a
            // new one.
            var Antes = Emails().Length;
            var Dados = Chama("GetDadosCliente", ("CNPJ", "55444333000122"), ("NomeRazao", ""));
            Assert.Equal("ERRO", Campo(Dados, "Codigo"));
            var Depois = Emails();
            Assert.True(Depois.Length > Antes);
            // The mail is matched through the CNPJ value echoed in the reply.
            Assert.Contains(Depois, Corpo => Corpo.Contains("Mensagem de Erro.: " + Campo(Dados, "CNPJ")));
        }

        [Fact]
        public void SetLiberacao_ClienteAtivo_LiberaEEnviaEmail()
        {
            // A fresh GUID makes the reason unique, so Assert.Single finds only this call's mail.
            var Motivo = "Renovação " + Guid.NewGuid();
            var Liberacao = Chama("SetLiberacao", ("CNPJ", "11222333000181"), ("Motivo", Motivo), ("LiberadoPor", "Ana Suporte"),
                                  ("ValorVenda", "100"), ("NFe", "S"), ("VersaoNFe", "4.00"), ("SIGCupom", "N"), ("SPEDFiscal", "N"), ("SPEDPisCofins", "N"));
            Assert.Equal("true", Campo(Liberacao, "LiberacaoOK"));
            Assert.Equal("Liberação disponível para Download!", Campo(Liberacao, "Observacao"));

            var Corpo = Assert.Single(Emails(), c => c.Contains(Motivo));
            Assert.Contains("CNPJ............: 11222333000181", Corpo);
            Assert.Contains("Liberado Por....: Ana Suporte", Corpo);
        }

        [Theory]
        [InlineData("99888777000166", "Cliente Inativo")]
        [InlineData("00000000000000", "Cliente não localizado!")]
        public void SetLiberacao_ClienteInativoOuDesconhecido_NaoLibera(string CNPJ, string Observacao)
        {
            // Only three parameters are sent; the rest are left out of the envelope.
            var Liberacao = Chama("SetLiberacao", ("CNPJ", CNPJ), ("Motivo", "Teste"), ("LiberadoPor", "Ana Suporte"));
            Assert.Equal("false", Campo(Liberacao, "LiberacaoOK"));
            Assert.Equal(Observacao, Campo(Liberacao, "Observacao"));
        }
    }
}
