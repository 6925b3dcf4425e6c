/*
 * Carries the answer of Service1.ValidaUsuario as four strings. Ativo and Valido are "1" when the
 * name and password matched a row and "0" otherwise, and Observacao holds the row's note or the
 * failure reason.
 */
namespace webServiceTalroTix
{
    /// <summary>
    /// Descrição resumida de DadosUsuario
    /// </summary>
    public class DadosUsuario
    {
        private string _Ativo;
        private string _Observacao;
        private string _Valido;
        private string _ValidadeSenha;

        public DadosUsuario()
	    {
	    }
        /// <summary>
        /// ValidaUsuario passes an empty string for ValidadeSenha in each of its three outcomes.
        /// </summary>
        public DadosUsuario(string Ativo, string Observacao, string Valido, string ValidadeSenha)
        {
            _Ativo = Ativo;
            _Observacao = Observacao;
            _Valido = Valido;
            _ValidadeSenha = ValidadeSenha;
        }
        public string Ativo
        {
            get { return _Ativo; }
            set { _Ativo = value; }
        }
        public string Observacao
        {
            get { return _Observacao; }
            set { _Observacao = value; }
        }
        public string Valido
        {
            get { return _Valido;}
            set { _Valido = value; }
        }
        public string ValidadeSenha
        {
            get { return _ValidadeSenha; }
            set { _ValidadeSenha = value; }
        }
    }
}
