/*
 * Exposes three SOAP web methods over a MySQL database: checking a user's name and password,
 * looking up a client by CNPJ or by part of its name, and answering whether a client may receive a
 * release. Each web method logs a header, opens a connection before its try block, runs one
 * parameterized select and maps at most the first row to a result object. It then logs and e-mails
 * a summary. Exceptions become a failure object plus an error e-mail, and finally closes the
 * connection. GeraLog is shared by all of them and serializes file writes through a static lock.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Configuration;
using MySql.Data.MySqlClient;
using System.IO;

namespace webServiceTalroTix
{
    /// <summary>
    /// Descrição resumida de Service1
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class Service1 : System.Web.Services.WebService
    {
        #region Controle Conexao e Logs
            /// <summary>
            /// Reads the connection string named "servidor" from the configuration file and returns
            /// an already opened connection; the caller owns it and must hand it to
            /// DesconectaBancoDados when done.
            /// </summary>
            public MySqlConnection ConectaBancoDados()
            {
                String StringdeConexao = System.Configuration.ConfigurationManager.ConnectionStrings["servidor"].ConnectionString;

                // Only the Server part of the parsed connection string is written, so the user and
                // password in the string stay out of the log.
                GeraLog("Conexão com o BD: " + new MySqlConnectionStringBuilder(StringdeConexao).Server);
                MySqlConnection Conexao = new MySqlConnection(StringdeConexao);
                // If Open throws, the exception reaches the web method before its try block, so
                // none of the catch handlers below turns a connection failure into a result
                // object.
                Conexao.Open();
                return Conexao;
            }
        
            /// <summary>
            /// Accepts null so a finally block can call it unconditionally.
            /// </summary>
            public void DesconectaBancoDados(MySqlConnection Conexao)
            {
                if (Conexao != null)
                    Conexao.Close();
            }
        
        /// <summary>
        /// Static so every Service1 instance in the process shares one lock; concurrent requests
        /// would otherwise open the same daily file at once.
        /// </summary>
        private static readonly object TravaLog = new object();

        public void GeraLog(String Texto)
        {
            // The yyyyMMdd format gives an eight-digit date, so each calendar day gets its own
            // file and every call that day appends to it.
            string FNLog = string.Format("{0:yyyyMMdd}", DateTime.Now) + ".log";
            // MapPath("~") resolves to the application's physical root, so logs go to a LOG folder
            // inside the site directory.
            String DirLog = Server.MapPath("~") + @"\LOG";

            // Runs outside the lock; Directory.CreateDirectory does nothing when the folder
            // already exists, so a race between two requests here is harmless.
            if (!Directory.Exists(DirLog))
                Directory.CreateDirectory(DirLog);

            lock (TravaLog)
            {
                // FileMode.Append creates the file if it is missing and positions writes at its
                // end.
                FileStream fLog = new FileStream(DirLog + @"\" + FNLog, FileMode.Append);
                StreamWriter wLog = new StreamWriter(fLog);
                
                try
                {
                    // Each entry is prefixed with the time as HH:mm:ss; the date is carried only
                    // by the file name.
                    wLog.WriteLine(string.Format("{0:HH:mm:ss}", DateTime.Now) +" - "+Texto);
                }
                finally {wLog.Close();}
            }
        }
        #endregion

        #region Validacao
            [WebMethod(Description = "Valida acesso do usuário")]
            public DadosUsuario ValidaUsuario(string Nome, string Senha)
            {
                GeraLog("=======================");
                GeraLog("=== ValidaUsuario ===");
                GeraLog("Parametro de Entrada: ");
                GeraLog("   - Nome.........: " + Nome);
                // The password is replaced by asterisks so it never reaches the log file.
                GeraLog("   - Senha........: ********");

                MySqlConnection Conexao = ConectaBancoDados();
    
                MySqlCommand Comando = new MySqlCommand();
                Comando.CommandType = CommandType.Text;

                MySqlDataReader Consulta;
                DadosUsuario RetornoValidacao;
                
                try
                {
                    // Name and password are compared in the query itself, with both values bound
                    // as parameters rather than concatenated into the text.
                    Comando.CommandText = "select id, observacao, validade_senha from usuarios where nome = @Nome and senha = @Senha";
                    Comando.Parameters.AddWithValue("@Nome", Nome);
                    Comando.Parameters.AddWithValue("@Senha", Senha);
                    Comando.Connection = Conexao;
                    Consulta = Comando.ExecuteReader();
                    
                    // Only the first matching row is read; any match yields "1" for both Ativo and
                    // Valido with that row's observacao.
                    if (Consulta.Read())
                    {
                        RetornoValidacao = new DadosUsuario("1", Consulta["observacao"].ToString(), "1","");
                    }
                    else
                        RetornoValidacao = new DadosUsuario("0", "Usuário não localizado!", "0","");
                }
                catch (Exception Erro)
                {
                    // The catch logs the message, e-mails it and still returns a DadosUsuario with
                    // "0" flags, so the caller sees a failed login instead of a SOAP fault.
                    GeraLog("ERRO na chamada do WebService");
                    GeraLog("   - " + Erro.Message);

                    System.Net.Mail.MailMessage DadosEmail = new System.Net.Mail.MailMessage();
                    DadosEmail.From = new System.Net.Mail.MailAddress("suporte@empresa.example");
                    DadosEmail.To.Add("suporte@empresa.example");
                    DadosEmail.Subject = "WebService ValidaUsuario";

                    String TextoMensagem = "Erro na chamada ao WebService:\n";
                    TextoMensagem += "Mensagem de Erro.: " + Erro.Message + "\n";
                    TextoMensagem += "===========================================\n";
                    TextoMensagem += string.Format("Horário    : {0:HH:mm:ss}\n\n", DateTime.Now);
                    TextoMensagem += "TalroTix Automação";

                    DadosEmail.Body = TextoMensagem;
                    // The parameterless SmtpClient takes its host and port from the mailSettings
                    // section of the configuration. If Send throws here, that exception leaves the
                    // method after finally runs.
                    System.Net.Mail.SmtpClient SMTPCliente = new System.Net.Mail.SmtpClient();
                    SMTPCliente.Credentials = new System.Net.NetworkCredential("suporte@empresa.example", "SENHA_SMTP", "");
                    SMTPCliente.Send(DadosEmail);

                    RetornoValidacao = new DadosUsuario("0", "WS: Erro de autenticação!", "0","");
                }
                finally
                {
                    // Runs on success and on handled errors, writing the closing separator and
                    // releasing the connection opened above.
                    GeraLog("====================================================================");
                    DesconectaBancoDados(Conexao);
                }                
                return RetornoValidacao;
            }
        #endregion

        #region Funcoes Clientes
            [WebMethod(Description = "Retorna dados de cadastro do cliente")]
            public DadosCliente GetDadosCliente(String CNPJ, String NomeRazao)
            {
                GeraLog("=======================");
                GeraLog("=== GetDadosCliente ===");
                GeraLog("Parametro de Entrada: ");
                GeraLog("   - CNPJ.........: " + CNPJ);

                MySqlConnection Conexao = ConectaBancoDados();
    
                MySqlCommand Comando = new MySqlCommand();
                Comando.CommandType = CommandType.Text;
                
                try {
                    Comando.CommandText = "select codigo, razao_social,nome, endereco, numero, bairro, cidade,uf, telefone, ie, cnpj, data_Cadastro, email, contato, codigo_liberacao, baixou_codigo_em, modulos, data_liberacao, versao_nfe  from clientes ";
                    
                            // A non-empty CNPJ wins and is matched exactly; NomeRazao is used only
                            // when CNPJ is empty. When both are empty no where clause is added,
                            // and the first row of the whole table is returned.
                            if(CNPJ != "")
                            {
                                 Comando.CommandText += " where CNPJ = @CNPJ";
                                 Comando.Parameters.AddWithValue("@CNPJ", CNPJ);
                            }
                            else
                                if(NomeRazao != "")
                                {
                                    Comando.CommandText += " where RAZAO_SOCIAL like @NomeRazao or nome like @NomeRazao";
                                    // The search text is wrapped in percent signs for a substring
                                    // match on either name column, e.g. "Mercado" becomes
                                    // "%Mercado%".
                                    Comando.Parameters.AddWithValue("@NomeRazao", "%" + NomeRazao + "%");
                                }
                    
                        Comando.Connection = Conexao;
                        MySqlDataReader Consulta = Comando.ExecuteReader();
                        DadosCliente RetornoConsulta;

                        // Only the first row is mapped; with several LIKE matches and no ORDER BY,
                        // which client comes back depends on the server's row order.
                        if (Consulta.Read())
                            RetornoConsulta = new DadosCliente(Consulta["codigo"].ToString(),Consulta["cnpj"].ToString(),
                                                Consulta["razao_social"].ToString(), Consulta["nome"].ToString(), Consulta["endereco"].ToString(), 
                                                Consulta["numero"].ToString(), Consulta["bairro"].ToString(),
                                               Consulta["cidade"].ToString(), Consulta["uf"].ToString(), Consulta["telefone"].ToString(),Consulta["ie"].ToString(),
                                               Consulta["data_Cadastro"].ToString(), Consulta["email"].ToString(), Consulta["baixou_codigo_em"].ToString(), 
                                               Consulta["codigo_liberacao"].ToString(), Consulta["contato"].ToString(),
                                               Consulta["modulos"].ToString(), Consulta["data_liberacao"].ToString(),
                                               Consulta["versao_nfe"].ToString());
                        else
                            RetornoConsulta = new DadosCliente("-1", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "","","");
                        // Logged and e-mailed for every successful lookup, including a not-found
                        // result with Codigo "-1".
                        GeraLog("Retorno do WebService: ");
                        GeraLog("   - Codigo.........: " + RetornoConsulta.Codigo);
                        GeraLog("   - Razão Social...: " + RetornoConsulta.RazaoSocial);
                        GeraLog("   - Nome...........: " + RetornoConsulta.Nome);

                        System.Net.Mail.MailMessage DadosEmail = new System.Net.Mail.MailMessage();
                        DadosEmail.From = new System.Net.Mail.MailAddress("suporte@empresa.example");
                        DadosEmail.To.Add("suporte@empresa.example");
                        DadosEmail.Subject = "WebService GetDadosCliente";

                        String TextoMensagem = "===========================================\r\n";
                        TextoMensagem += string.Format("Horário    : {0:HH:mm:ss}\r\n", DateTime.Now);
                        TextoMensagem += "\r\n";
                        TextoMensagem += "WebService - GetDadosCliente\r\n";
                        TextoMensagem += "  Parâmetros Entrada:\r\n";
                        TextoMensagem += "    - CNPJ.........: " + CNPJ + "\r\n";
                        TextoMensagem += "    - Nome / Razão.: " + NomeRazao +"\r\n";
                        TextoMensagem += "  Retorno:\r\n";
                        TextoMensagem += "    - Código.......: " + RetornoConsulta.Codigo +"\r\n";
                        TextoMensagem += "    - Razão Social.: " + RetornoConsulta.RazaoSocial +"\r\n";
                        TextoMensagem += "    - Nome.........: " + RetornoConsulta.Nome +"\r\n";
                        TextoMensagem += "    - Telefone.....: " + RetornoConsulta.Telefone +"\r\n";

                        TextoMensagem += "TalroTix Automação Ltda\r\n";
                        TextoMensagem += "===========================================";

                        DadosEmail.Body = TextoMensagem;
                        System.Net.Mail.SmtpClient SMTPCliente = new System.Net.Mail.SmtpClient();
                        SMTPCliente.Credentials = new System.Net.NetworkCredential("suporte@empresa.example","SENHA_SMTP","");
                        SMTPCliente.Send(DadosEmail);

                        // The finally block still runs before this value reaches the caller, so
                        // the connection is closed on this path too.
                        return RetornoConsulta;

                }
                catch (Exception Erro) {
                    GeraLog("ERRO na chamada do WebService");
                    GeraLog("   - " + Erro.Message);
                    
                    // The exception message is placed in the CNPJ slot and Codigo is set to
                    // "ERRO", which lets a caller tell a failure apart from the "-1" not-found
                    // case.
                    DadosCliente RetornoConsulta = new DadosCliente("ERRO", Erro.Message, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");

                    System.Net.Mail.MailMessage DadosEmail = new System.Net.Mail.MailMessage();
                    DadosEmail.From = new System.Net.Mail.MailAddress("suporte@empresa.example");
                    DadosEmail.To.Add("suporte@empresa.example");
                    DadosEmail.Subject = "WebService GetDadosCliente";

                    String TextoMensagem = "Erro na chamada ao WebService:\n";
                    TextoMensagem += "Mensagem de Erro.: " + Erro.Message + "\n";
                    TextoMensagem += "===========================================\n";
                    TextoMensagem += string.Format("Horário    : {0:HH:mm:ss}\n\n", DateTime.Now);
                    TextoMensagem += "TalroTix Automação";

                    DadosEmail.Body = TextoMensagem;
                    System.Net.Mail.SmtpClient SMTPCliente = new System.Net.Mail.SmtpClient();
                    SMTPCliente.Credentials = new System.Net.NetworkCredential("suporte@empresa.example", "SENHA_SMTP", "");
                    SMTPCliente.Send(DadosEmail);
                    
                    return RetornoConsulta;

                } finally {
                    GeraLog("====================================================================");
                    DesconectaBancoDados(Conexao);
                }
            }

            /// <summary>
            /// Motivo, LiberadoPor, ValorVenda and the module flags are only copied into the
            /// notification e-mail; the database work is the single select by CNPJ below.
            /// </summary>
            [WebMethod(Description = "Solicita autorização para o cliente")]
            public DadosLiberacao SetLiberacao(String CNPJ, String Motivo, String LiberadoPor, String ValorVenda, String NFe, String VersaoNFe, String SIGCupom, String SPEDFiscal, String SPEDPisCofins )
            {
                GeraLog("====================");
                GeraLog("=== SetLiberacao ===");

                MySqlConnection Conexao = ConectaBancoDados();
    
                MySqlCommand Comando = new MySqlCommand();
                Comando.CommandType = CommandType.Text;
                
                try {
                    // The ativo column is added to the client columns because it alone decides the
                    // answer.
                    Comando.CommandText = "select codigo, razao_social,nome, endereco, numero, bairro, cidade,uf, telefone, ie, cnpj, data_Cadastro, email, contato, codigo_liberacao, baixou_codigo_em, modulos, data_liberacao, versao_nfe, ativo  from clientes";
                    Comando.CommandText += " where CNPJ = @CNPJ";
                    Comando.Parameters.AddWithValue("@CNPJ", CNPJ);
                    
                    Comando.Connection = Conexao;
                    MySqlDataReader Consulta = Comando.ExecuteReader();
                    DadosLiberacao RetornoConsulta;

                    if (Consulta.Read())
                        if (Consulta["ativo"].ToString() != "1")
                            RetornoConsulta = new DadosLiberacao(false, "Cliente Inativo");
                        else
                            RetornoConsulta = new DadosLiberacao(true, "Liberação disponível para Download!");
                    else
                        RetornoConsulta = new DadosLiberacao(false, "Cliente não localizado!");

                    GeraLog("Retorno do WebService: ");
                    GeraLog("   - Liberação......: " + RetornoConsulta.LiberacaoOK);
                    GeraLog("   - Observacao.....: " + RetornoConsulta.Observacao);
                     
                    // The e-mail lists every input and the computed Observacao, whether the answer
                    // is true or false.
                    System.Net.Mail.MailMessage DadosEmail = new System.Net.Mail.MailMessage();
                    DadosEmail.From = new System.Net.Mail.MailAddress("suporte@empresa.example");
                    DadosEmail.To.Add("suporte@empresa.example");
                    DadosEmail.Subject = "SIG - Liberação de Cliente";

                    String TextoMensagem = "===========================================\r\n";
                    TextoMensagem += string.Format("Horário    : {0:HH:mm:ss}\r\n", DateTime.Now);
                    TextoMensagem += "\r\n";
                    TextoMensagem += "Liberação de Cliente\r\n";
                    TextoMensagem += "    - CNPJ............: " + CNPJ + "\r\n";
                    TextoMensagem += "    - Motivo..........: " + Motivo + "\r\n";
                    TextoMensagem += "    - Liberado Por....: " + LiberadoPor + "\r\n";
                    TextoMensagem += "    - Valor Venda.....: " + ValorVenda + "\r\n";
                    TextoMensagem += "   Módulos.: \r\n";
                    TextoMensagem += "    - NFe.............: " + NFe + "\r\n";
                    TextoMensagem += "    - Versão NFe......: " + VersaoNFe + "\r\n";
                    TextoMensagem += "    - SIG Cupom.......: " + SIGCupom + "\r\n";
                    TextoMensagem += "    - SPED Fiscal.....: " + SPEDFiscal + "\r\n";
                    TextoMensagem += "    - SPED PIS COFINS.: " + SPEDPisCofins + "\r\n";
                    TextoMensagem += "   Observações: \r\n";
                    TextoMensagem += "    " + RetornoConsulta.Observacao +"\r\n";
                    TextoMensagem += "TalroTix Automação Ltda\r\n";
                    TextoMensagem += "===========================================";

                    DadosEmail.Body = TextoMensagem;
                    System.Net.Mail.SmtpClient SMTPCliente = new System.Net.Mail.SmtpClient();
                    SMTPCliente.Credentials = new System.Net.NetworkCredential("suporte@empresa.example","SENHA_SMTP","");
                    SMTPCliente.Send(DadosEmail);
                    
                    return RetornoConsulta;

                }
                catch (Exception Erro) {
                    GeraLog("ERRO na chamada do WebService");
                    GeraLog("   - " + Erro.Message);
                    
                    // The exception message becomes Observacao, so the caller gets false with the
                    // error text instead of a SOAP fault.
                    DadosLiberacao RetornoConsulta = new DadosLiberacao(false,Erro.Message);

                    System.Net.Mail.MailMessage DadosEmail = new System.Net.Mail.MailMessage();
                    DadosEmail.From = new System.Net.Mail.MailAddress("suporte@empresa.example");
                    DadosEmail.To.Add("suporte@empresa.example");
                    DadosEmail.Subject = "WebService GetDadosCliente";

                    String TextoMensagem = "Erro na chamada ao WebService:\n";
                    TextoMensagem += "Mensagem de Erro.: " + Erro.Message + "\n";
                    TextoMensagem += "===========================================\n";
                    TextoMensagem += string.Format("Horário    : {0:HH:mm:ss}\n\n", DateTime.Now);
                    TextoMensagem += "TalroTix Automação";

                    DadosEmail.Body = TextoMensagem;
                    System.Net.Mail.SmtpClient SMTPCliente = new System.Net.Mail.SmtpClient();
                    SMTPCliente.Credentials = new System.Net.NetworkCredential("suporte@empresa.example", "SENHA_SMTP", "");
                    SMTPCliente.Send(DadosEmail);
                    
                    return RetornoConsulta;

                } finally {
                    // Closes the connection on every path that leaves the try or catch, including
                    // the two return statements above.
                    GeraLog("====================================================================");
                    DesconectaBancoDados(Conexao);
                }
            }
        #endregion

    }
}
