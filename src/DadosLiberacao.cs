/*
 * Holds the yes-or-no answer of Service1.SetLiberacao with a text note: true with a download
 * message for an active client, false with a reason or an exception message otherwise.
 */
using System.Web;

namespace webServiceTalroTix
{
    /// <summary>
    /// Descrição resumida de DadosLiberacao
    /// </summary>
    public class DadosLiberacao
    {
        private bool _LiberacaoOK;
        private string _Observacao;

        public DadosLiberacao()
        {
        }
        public DadosLiberacao(bool LiberacaoOK, string Observacao)
        {
            _LiberacaoOK = LiberacaoOK;
            _Observacao = Observacao;
        }
        public bool LiberacaoOK {
            get { return _LiberacaoOK; }
            set { _LiberacaoOK = value; }
        }
 
        public string Observacao
        {
            get { return _Observacao; }
            set { _Observacao = value; }
        }
    }
}
