/*
 * Carries one client's registration record as a flat set of string properties, so a web method can
 * return it as a single object. Service1.GetDadosCliente fills it from one row of the clientes
 * table through the nineteen-argument constructor, turning every column into text with ToString.
 * When no row matched, it gets Codigo "-1" and every other field empty. When the query failed, it
 * gets Codigo "ERRO" with the exception message in CNPJ. The XML serializer behind the SOAP call
 * needs the public parameterless constructor and the public read-write properties.
 */
namespace webServiceTalroTix
{
    /// <summary>
    /// Descrição resumida de DadosCliente
    /// </summary>
    public class DadosCliente
    {
        /// <summary>
        /// Every value, dates and codes included, is kept as a string, so nothing is parsed or
        /// validated here; whatever text the data reader produced is stored unchanged.
        /// </summary>
        private string _Codigo;
        private string _CNPJ;
        private string _RazaoSocial;
        private string _Nome;
        private string _Endereco;
        private string _EnderecoNumero;
        private string _Bairro;
        private string _Cidade;
        private string _UF;
        private string _Telefone;
        private string _IE;
        private string _DataCadastro;
        private string _Email;
        private string _BaixouLiberacaoEm;
        private string _CodigoLiberacao;
        private string _Contato;
        private string _Modulos;
        private string _DataLiberacao;
        private string _VersaoNFe;


        /// <summary>
        /// Left empty so the XML serializer can create an instance before it sets each property;
        /// every field stays null until assigned.
        /// </summary>
        public DadosCliente()
	    {}
        /// <summary>
        /// All arguments are positional strings, so a swapped pair still compiles. GetDadosCliente
        /// passes column values in exactly this order, for example baixou_codigo_em as the
        /// fourteenth argument and codigo_liberacao as the fifteenth, which is not the order of its
        /// select list.
        /// </summary>
        public DadosCliente(string Codigo, string CNPJ, string RazaoSocial, string Nome, string Endereco, string EnderecoNumero, string Bairro,
                            string Cidade, string UF, string Telefone,string IE,  string DataCadastro, string Email, string BaixouLiberacaoEm, 
                            string CodigoLiberacao, string Contato, string Modulos, string DataLiberacao, string VersaoNFe)
        {
            _Codigo = Codigo;
            _CNPJ = CNPJ;
            _RazaoSocial = RazaoSocial;
            _Nome = Nome;
            _Endereco = Endereco;
            _EnderecoNumero = EnderecoNumero;
            _Bairro = Bairro;
            _Cidade = Cidade;
            _UF = UF;
            _Telefone = Telefone;
            _IE = IE;
            _DataCadastro = DataCadastro;
            _Email = Email;
            _BaixouLiberacaoEm = BaixouLiberacaoEm;
            _CodigoLiberacao = CodigoLiberacao;
            _Contato = Contato;
            _Modulos = Modulos;
            _DataLiberacao = DataLiberacao;
            _VersaoNFe = VersaoNFe;
        }

        public string Codigo {
            get { return _Codigo; }
            set { _Codigo = value; }
        }
        public string CNPJ
        {
            get { return _CNPJ; }
            set { _CNPJ = value; }
        }
        public string RazaoSocial {
            get { return _RazaoSocial; }
            set { _RazaoSocial = value; }
        }
        public string Nome
        {
            get { return _Nome; }
            set { _Nome = value; }
        }
        public string Endereco
        {
            get { return _Endereco; }
            set { _Endereco = value; }
        }
        public string EnderecoNumero
        {
            get { return _EnderecoNumero; }
            set { _EnderecoNumero = value; }
        }
        public string Bairro
        {
            get { return _Bairro; }
            set { _Bairro = value; }
        }
        public string Cidade
        {
            get { return _Cidade; }
            set { _Cidade = value; }
        }
        public string UF {
            get { return _UF; }
            set { _UF = value; }
        }
        public string Telefone
        {
            get { return _Telefone; }
            set { _Telefone = value; }
        }
        public string IE
        {
            get { return _IE; }
            set { _IE = value; }
        }
        public string DataCadastro
        {
            get { return _DataCadastro; }
            set { _DataCadastro = value; }
        }
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        public string BaixouLiberacaoEm
        {
            get { return _BaixouLiberacaoEm; }
            set { _BaixouLiberacaoEm = value; }
        }
        public string CodigoLiberacao
        {
            get { return _CodigoLiberacao; }
            set { _CodigoLiberacao = value; }
        }
        public string Contato
        {
            get { return _Contato; }
            set { _Contato = value; }
        }
        public string Modulos
        {
            get { return _Modulos; }
            set { _Modulos = value; }
        }
        public string DataLiberacao
        {
            get { return _DataLiberacao; }
            set { _DataLiberacao = value; }
        }
        public string VersaoNFe
        {
            get { return _VersaoNFe; }
            set { _VersaoNFe = value; }
        }
    }
}
