/*
 * Collects validation errors as code/description entries in a list and reports them. Each
 * validator checks one value; when the check fails it appends an entry through AdicionaErro and
 * returns true, so callers can test the result and stop. TemErros reads the list's count.
 * ExibeErros turns the entries into one newline-separated string and then empties the list, so a
 * second call returns an empty string until new errors arrive.
 */
using DalriFen.Modelos.@base;
using Utilitarios;

namespace DalriFen.Modelos.Notificacao
{
    public class Notificacao : INotificacao
    {
        public Notificacao()
        {
            // Starts empty, so TemErros is false and ExibeErros returns an empty string until
            // something is added.
            Notificacoes = new List<CodigoDescricao>();
        }

        public List<CodigoDescricao> Notificacoes { get; set; }
        /// <summary>
        /// True as soon as any entry exists, whether a validator added it or it was merged in
        /// through AdicionaNotificacoes.
        /// </summary>
        public bool TemErros => Notificacoes.Count > 0;

        internal void AdicionaErro(string mensagem, string codigoMetodoExecucao)
        {
            // Messages rejected by Util.StringVaziaNulaEmBranco add no entry, so TemErros does not
            // change.
            if (Util.StringVaziaNulaEmBranco(mensagem))
                return;

            Notificacoes.Add(new CodigoDescricao(codigoMetodoExecucao, mensagem));
        }

        internal void AdicionaErro(Exception ex, string metodoExecucao)
        {
            // The inner exception's message is appended when present; without one the text ends in
            // " - ", e.g. "Erro desconhecido ao executar Salvar. Timeout - ". The method name also
            // becomes the entry's code.
            var mensagem = $"Erro desconhecido ao executar {metodoExecucao}. {ex.Message} - {ex.InnerException?.Message ?? ""}";
            Notificacoes.Add(new CodigoDescricao(metodoExecucao, mensagem));
        }

        internal void AdicionaNotificacoes(List<CodigoDescricao> notificacoes)
        {
            // Entries go after the existing ones in their given order, and duplicates are kept.
            Notificacoes.AddRange(notificacoes);
            notificacoes = new List<CodigoDescricao>();
        }

        public void LimpaErros()
        {


            // Replaces the list with a new instance instead of clearing it, so a reference to the
            // old list taken earlier still holds the old entries.
            Notificacoes = new List<CodigoDescricao>();
        }

        public string ExibeErros(bool exibeCodigos = false, bool exibeCodigosPrimeiro = false)
        {
            var erros = "";

            // With codes shown, exibeCodigosPrimeiro picks the layout: true gives "C1 - Falha",
            // false gives "Falha - C1.". Without codes only the description appears, one entry per
            // line.
            if (exibeCodigos)
            {
                erros = exibeCodigosPrimeiro ?
                    string.Join(Environment.NewLine, new List<string>() { string.Join(Environment.NewLine, Notificacoes.Select(x => x.Codigo + " - " + x.Descricao).ToList()) }) :
                    string.Join(Environment.NewLine, new List<string>() { string.Join(Environment.NewLine, Notificacoes.Select(x => x.Descricao + " - " + x.Codigo + ".").ToList()) });

            }
            else
            {


                erros = string.Join(Environment.NewLine, new List<string>() { string.Join(Environment.NewLine, Notificacoes.Select(x => x.Descricao).ToList()) });
            }
            // Reading the errors consumes them: the list is reset here, after the text has been
            // built.
            LimpaErros();

            return erros;
        }

        public bool QuantidadeInvalida(decimal valorAValidar, string nomeCampo, string metodoExecucao)
        {
            // Zero counts as invalid: 0 or -1 adds "<campo> deve ter um item." and returns true,
            // while 1 or 0.5 returns false.
            if (valorAValidar <= 0)
            {
                AdicionaErro(nomeCampo + " deve ter um item.", metodoExecucao);
                return true;
            }
            return false;
        }

        public bool ValorZeroOuNegativo(decimal valorAValidar, string nomeCampo, string metodoExecucao)
        {
            if (valorAValidar <= 0)
            {
                // The message includes the rejected value and ends with a line break, e.g. "Preco
                // não pode ser zero ou menor -2. " followed by a newline.
                AdicionaErro($"{nomeCampo} não pode ser zero ou menor {valorAValidar}. {Environment.NewLine}", metodoExecucao);
                return true;
            }
            return false;
        }

        public bool ValorZeroOuNegativo(int valorAValidar, string nomeCampo, string metodoExecucao)
        {
            if (valorAValidar <= 0)
            {
                AdicionaErro(nomeCampo + " não pode ser zero ou negativo.", metodoExecucao);
                return true;
            }
            return false;
        }

        public bool ValorNegativo(int valorAValidar, string nomeCampo, string metodoExecucao)
        {
            // Only values below zero fail; 0 passes, unlike in ValorZeroOuNegativo.
            if (valorAValidar < 0)
            {
                AdicionaErro(nomeCampo + " não pode ser negativo.", metodoExecucao);
                return true;
            }
            return false;
        }

        public bool ValorNegativo(long valorAValidar, string nomeCampo, string metodoExecucao)
        {
            if (valorAValidar < 0)
            {
                AdicionaErro(nomeCampo + " não pode ser negativo.", metodoExecucao);
                return true;
            }
            return false;
        }

        public bool ValorNegativo(decimal valorAValidar, string nomeParametro, string metodoExecucao)
        {
            if (valorAValidar < 0)
            {
                AdicionaErro(nomeParametro + " não pode ser negativo.", metodoExecucao);
                return true;
            }
            return false;
        }

        public bool ValoresDiferentes(object valorUm, object valorDois)
        {
            // Static object.Equals treats two nulls as equal and otherwise calls the first value's
            // Equals. A boxed int 1 and a boxed decimal 1m therefore count as different, because
            // their types differ.
            if (!Equals(valorUm, valorDois))
                return true;

            return false;
        }

        public bool ValoresDiferentes(decimal valorUm, decimal valorDois)
        {
            // Decimal equality compares numeric value, so 1.0m and 1.00m are equal here.
            if (valorUm != valorDois)
                return true;

            return false;
        }

        public bool ValoresDiferentes(int valorUm, int valorDois)
        {
            if (valorUm != valorDois)
                return true;

            return false;
        }

        public bool ValoresDiferentes(string valorUm, string valorDois)
        {
            // String == is an ordinal, case-sensitive comparison, so "abc" and "ABC" differ, while
            // two nulls are equal.
            if (valorUm != valorDois)
                return true;

            return false;
        }

        public bool ValoresDiferentes(object valorUm, object valorDois, string nomeCampo, string metodoExecucao)
        {
            // Delegates to the two-argument object overload, then records both values on a new
            // line of the message, e.g. "Total com valores diferentes." then "1->5  2-> 6.".
            if (ValoresDiferentes(valorUm, valorDois))
            {
                AdicionaErro($"{nomeCampo} com valores diferentes. {Environment.NewLine}1->{valorUm}  2-> {valorDois}.", metodoExecucao);
                return true;
            }
            return false;
        }

        public bool ValoresDiferentes(decimal valorUm, decimal valorDois, string nomeCampo, string metodoExecucao)
        {
            if (ValoresDiferentes(valorUm, valorDois))
            {
                AdicionaErro($"{nomeCampo} com valores diferentes. {Environment.NewLine}1->{valorUm}  2-> {valorDois}.", metodoExecucao);
                return true;
            }
            return false;
        }

        public bool IdInvalido(int valorAValidar, string nomeCampo, string metodoExecucao)
        {
            if (valorAValidar <= 0)
            {
                AdicionaErro(nomeCampo + " não pode ser negativo ou zero.", metodoExecucao);
                return true;
            }
            return false;
        }

        public bool StringInvalida(string valorAValidar, string nomeParametro, string metodoExecucao)
        {
            if (String.IsNullOrEmpty(valorAValidar) || String.IsNullOrWhiteSpace(valorAValidar))
            {
                AdicionaErro(nomeParametro + " não pode ser nulo ou em branco.", metodoExecucao);
                return true;
            }
            return false;
        }

        public bool ObjetoInvalido(object valorAValidar, string nomeParametro, string metodoExecucao)
        {
            if (valorAValidar == null)
            {
                AdicionaErro(nomeParametro + " com valor inválido (nulo).", metodoExecucao);
                return true;
            }
            return false;
        }

        public virtual bool ObjetoInvalido<T>(T valorAValidar, string nomeParametro, string metodoExecucao)
        {
            // For a non-nullable value type T this test never holds, so the method returns false
            // without adding an entry; being virtual, a subclass can replace the check.
            if (valorAValidar == null)
            {
                AdicionaErro(nomeParametro + " com valor inválido (nulo).", metodoExecucao);
                return true;
            }
            return false;
        }
    }
}
