using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using Syncfusion.Maui.Core.Carousel;
using Syncfusion.Pdf.Graphics;
using System.Windows.Input;
using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.Servicos.Configuracoes;
using Utilitarios;

namespace DalriFen.ViewModels.@base;

/// <summary>
/// Método para controle das operações do viewmodel.
/// Controla os erros da operação e centraliza os métodos básicos de Tela e Validação.
/// </summary>
public class VMBradatroBase : ObservableObject
{
    internal Notificacao Notificacoes { get; set; }
    /// <summary>
    /// Static: read once when the type is first initialized and shared by every view model. A later
    /// change to App.ConfiguracaoServico is not picked up here.
    /// </summary>
    internal static IConfiguracaoServico Configuracoes = App.ConfiguracaoServico;

    /// <summary>
    /// Chama a classe que controla as notificações
    /// </summary>
    public VMBradatroBase()
	{
		// Each view model gets its own Notificacao, so errors added in one are not seen by others.
		Notificacoes = new Notificacao();
    }

    #region Exibição de mensagens na tela

    /// <summary>
    /// Método que emite uma mensagem de sucesso.
    /// </summary>
    /// <param name="mensagem">Mensagem a ser exibida na tela.</param>
    /// <param name="titulo">Título a ser exibido na mensagem, o padrão é Sucesso!</param>
    /// <returns></returns>
    public virtual async Task ExibeSucessoAsync(string mensagem, string titulo = "Sucesso!")
    {
        // A message that Util.StringVaziaNulaEmBranco rejects shows no dialog at all, whatever the
        // title.
        if (Util.StringVaziaNulaEmBranco(mensagem))
        {
            return;
        }

        await App.TagUtil.ShowAlertAsync(titulo, mensagem);
        return;
    }

    /// <summary>
    /// Método que emite uma mensagem de alerta.
    /// </summary>
    /// <param name="mensagem">Mensagem a ser exibida na tela.</param>
    /// <param name="titulo">Título a ser exibido na mensagem, o padrão é Atenção!</param>
    /// <returns></returns>
    public virtual async Task ExibeAlertaAsync(string mensagem, string titulo = "Atenção")
    {
        if (Util.StringVaziaNulaEmBranco(mensagem))
        {
            return;
        }

        await App.TagUtil.ShowAlertAsync(titulo, mensagem);
        return;
    }

    /// <summary>
    /// Método que emite uma mensagem de erro.
    /// </summary>
    /// <param name="mensagem">Mensagem a ser exibida na tela.</param>
    /// <param name="titulo">Título a ser exibido na mensagem, o padrão é Erro!</param>
    /// <returns></returns>
    public virtual async Task ExibeErroAsync(string mensagem, string titulo = "Erro")
    {
        // Unlike the Exception overload, a rejected message is skipped silently.
        if (Util.StringVaziaNulaEmBranco(mensagem))
        {
            return;
        }

        await App.TagUtil.ShowAlertAsync(titulo, mensagem);
        return;
    }

    /// <summary>
    /// Método que emite uma mensagem de erro quando ocorre um erro não
    /// tratado pela aplicação.
    /// </summary>
    /// <param name="ex">Objeto texception do erro.</param>
    /// <param name="idErro">Id do erro para controle da aplicação.</param>
    /// <param name="titulo">Título a exibir na janela da mensagem, o padrão é Erro!</param>
    /// <returns></returns>
    public virtual async Task ExibeErroAsync(Exception ex, string idErro, string titulo = "Erro")
    {
        // With idErro "CarregaListaAsync", the text is "Erro desconhecido ao executar
        // CarregaListaAsync." followed by ex.Message on the next line. ex.Message is read
        // directly, so ex must not be null.
        await App.TagUtil.ShowAlertAsync(titulo,
            $"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
        return;
    }

    /// <summary>
    /// Solicita uma confirmação de Sim ou Não ao usuário, (exemplo, confirma exclusão (Sim ou Não)).
    /// </summary>
    /// <param name="mensagem">Mensagem a ser exibida na tela.</param>
    /// <param name="titulo">Título a ser exibido na mensagem, o padrão é "Confirme".</param>
    /// <param name="strBotaoSim">String de texto a ser exibido no botão referente ao Sim da janela.</param>
    /// <param name="strBotaoNao">String de texto a ser exibido no botão referente ao Não da janela.</param>
    /// <returns>Retorna (bool) verdadeiro para confirmação de Sim, ou falso para escolha de Não.</returns>
    public virtual async Task<bool> ExibeConfirmacaoAsync(string mensagem, string titulo = "Confirme",
        string strBotaoSim = "Sim", string strBotaoNao = "Não")
    {
        return await App.TagUtil.ShowConfirmation(titulo, mensagem, strBotaoSim, strBotaoNao);
    }

    /// <summary>
    /// Método que exibe ao usuário um menu e retorna a opção escolhida por ele.
    /// </summary>
    /// <param name="titulo">Título da janela principal.</param>
    /// <param name="txtBtnCancelar">Texto do botão cancelar, o padrão é "Cancelar".</param>
    /// <param name="opcoes">Lista de opções que aparecer no menu, string [].</param>
    /// <returns></returns>
    public virtual async Task<string> ExibeMenuOpcoes(string titulo, string txtBtnCancelar = "Cancelar", params string[] opcoes)
    {
        return await App.TagUtil.ExibeMenuOpcoes(titulo, txtBtnCancelar, opcoes);
    }

    /// <summary>
    /// Método que exibe para o usuário uma tela de resposta de valor via teclado, usando o padrão
    /// do sistema e com o layout do sistema.
    /// </summary>
    /// <param name="questao">Texto da pergunta/questão a ser exibida no campo de resposta.</param>
    /// <param name="valorInicial">Resposta inicial, caso seja igual a "" (string vazia) o conteúdo será apagado.</param>
    /// <param name="keyboard">Tipo de teclado a ser exibido (padrão do telefone) exemplo, Numerico ou decimal.</param>
    /// <returns>Retorna (string) com a resposta inserida pelo usuário.</returns>
    public virtual async Task<string> ExibeQuestao(string questao, string valorInicial, Keyboard keyboard, string titulo = "Responda", int limiteCampo = -1)
    {
        return await App.TagUtil.ExibeQuestao(questao, valorInicial, keyboard, titulo, limiteCampo);
    }

    #endregion Exibição de mensagens na tela

    #region Métodos de ação de tela

    /// <summary>
    /// Método que realiza o "Shell.GoToAsync(caminho)", ou seja,
    /// método para realizar a navegação entre as páginas usando o Shell.
    /// </summary>
    /// <param name="caminho">Caminho para a página. Exemplo, Home/Produtos/ProdutoCadastroPage.</param>
    /// <returns></returns>
    public async Task AcessaPagina(string caminho)
    {
        // Only this overload checks the route; an empty or blank caminho returns without
        // navigating.
        if (StringInvalida(caminho))
        {
            return;
        }

        await Shell.Current.GoToAsync(caminho);
    }

    /// <summary>
    /// Método para o usuário acessar uma página sem poder voltar a anterior.
    /// </summary>
    /// <param name="caminho">Caminho da pagina no mesmo nível, ex.: PerfilPage</param>
    /// <returns></returns>
    public async Task AcessaPaginaSemVoltar(string caminho)
    {
        // The "//" prefix makes an absolute Shell route that replaces the navigation stack. For
        // example, "PerfilPage" becomes "//PerfilPage", so Back does not return to the caller.
        await Shell.Current.GoToAsync("//" + caminho);
    }

    /// <summary>
    /// Método que realiza o "Shell.GoToAsync(caminho)" e realiza o envio de objeto para a tela
    /// usando a string enviada no parâmetro.
    /// Obs: Não usa "Shell.GoToAsync(pagina, true, parametros);", método antigo.
    /// </summary>
    /// <param name="caminho">Caminho da página a ser acessada, a página que recebe o objeto.</param>
    /// <param name="nomePropriedade">Nome da propriedade utilizada na recepção do objeto <QueryProperty("nome")>.</param>
    /// <param name="objetoEnviar">Objeto que será utilizado pela página.</param>
    /// <returns></returns>
    public async Task AcessaPagina(string caminho, string nomePropriedade, object objetoEnviar)
    {
        // The key must match the name in the destination's QueryProperty, as with
        // "ProdutoResumido". The object is passed as is, not turned into query text. A null
        // nomePropriedade makes the dictionary initializer throw ArgumentNullException.
        await Shell.Current.GoToAsync(caminho, new Dictionary<string, object>()
        {
            {nomePropriedade, objetoEnviar }
        });
    }

    /// <summary>
    /// Envia paginas usando o modelo generics.
    /// Funciona para listagem people que enviam como list na pesquisa.
    /// </summary>
    /// <typeparam name="T">Tipo de objeto generico (T), será tipado no envio.</typeparam>
    /// <param name="caminho">Caminho da página para acesso.</param>
    /// <param name="nomePropriedade">Nome da propriedade a ser configurada na tela de destino.</param>
    /// <param name="objetoEnviar">Objeto a ser enviado.</param>
    /// <returns></returns>
    public async Task AcessaPagina<T>(string caminho, string nomePropriedade, T objetoEnviar)
    {
        // Same as the object overload; T only types the argument, and the value is stored as
        // object.
        await Shell.Current.GoToAsync(caminho, new Dictionary<string, object>()
        {
            {nomePropriedade, objetoEnviar }
        });
    }

    /// <summary>
    /// Método para o usuário acessar uma página sem poder voltar a anterior, com parâmetros de envio para tela anterior.
    /// </summary>
    /// <param name="caminho"></param>
    /// <param name="nomePropriedade"></param>
    /// <param name="objetoEnviar"></param>
    /// <returns></returns>
    public async Task AcessaPaginaSemVoltar(string caminho, string nomePropriedade, object objetoEnviar)
    {
        // Combines the "//" absolute route with the object parameter.
        await Shell.Current.GoToAsync("//" + caminho, new Dictionary<string, object>()
        {
            {nomePropriedade, objetoEnviar }
        });
    }

    /// <summary>
    /// Método para o usuário retornar a página anterior, semelhante ao botão voltar do celular.
    /// </summary>
    /// <returns></returns>
    public async Task VoltaPagina()
    {
        // ".." pops one page off the Shell navigation stack.
        await Shell.Current.GoToAsync("..");
    }

    #endregion Métodos de ação de tela

    #region Controle de Erros e Validação

    /// <summary>
    /// Propriedade que retorna o status dos erros na navegação da página.
    /// </summary>
    public bool TemErros { get { return Notificacoes.TemErros; } }

    /// <summary>
    /// Adiciona uma mensagem de erro na classe de controle de erros.
    /// </summary>
    /// <param name="mensagem">Texto da mensagem a ser exibida na tela.</param>
    /// <param name="codigoMetodoExecucao">Código do método único, utilizado no controle de erros.</param>
    public void AdicionaErro(string mensagem, string codigoMetodoExecucao)
    {
        // Errors accumulate in Notificacoes; in this class only LimpaErros clears them.
        Notificacoes.AdicionaErro(mensagem, codigoMetodoExecucao);
	}

    /// <summary>
    /// Adiciona um objeto de erro ao controle de erros da interface.
    /// </summary>
    /// <param name="ex">Objeto de erro a ser adicionado ao controle de erros.</param>
    /// <param name="metodoExecucao">Referência ao método em execução quando ocorreu o erro.</param>
    public void AdicionaErro(Exception ex, string metodoExecucao)
    {
        Notificacoes.AdicionaErro(ex, metodoExecucao);
    }

    /// <summary>
    /// Método responsável por limpar o controle de erros.
    /// </summary>
    public void LimpaErros()
    {
        Notificacoes.LimpaErros();
	}

    /// <summary>
    /// Exibe todos os erros encontrados na navegação, como resposta para o usuário.
    /// </summary>
    /// <param name="exibeCodigos">Define se os erros serão exibidos ou não, o padrão é falso.</param>
    /// <param name="exibeCodigosPrimeiro">Define se os códigos de metodo serão exibidos antes do texto da mensagem, o padrão é falso.</param>
    /// <returns>Retorna uma lista de erros, caso exista algum.</returns>
    public string ExibeErros(bool exibeCodigos = false, bool exibeCodigosPrimeiro = false)
    {
        // Returns the text only; showing it is left to the caller, as the list view model does
        // with ExibeErroAsync.
        return Notificacoes.ExibeErros(exibeCodigos, exibeCodigosPrimeiro);
    }

    /// <summary>
    /// For this and every check below, true means the value failed.
    /// </summary>
    public bool StringInvalida(string valorAValidar)
    {
        if (Util.StringVaziaNulaEmBranco(valorAValidar))
        {
            return true;
        }
        return false;
    }

    public bool StringInvalida(string valorAValidar, string nomeCampo, string metodoExecucao)
    {
        // The three-argument overloads also record a message before returning true. With nomeCampo
        // "Codigo", the message is "Codigo não pode ser nulo ou em branco.".
        if (StringInvalida(valorAValidar))
        {
            AdicionaErro(nomeCampo + " não pode ser nulo ou em branco.", metodoExecucao);
            return true;
        }
        return false;
    }

    public bool ObjetoInvalido(object valorAValidar)
    {
        if (valorAValidar == null)
        {
            return true;
        }
        return false;
    }

    public bool ObjetoInvalido(object valorAValidar, string nomeCampo, string metodoExecucao)
    {
        if (ObjetoInvalido(valorAValidar))
        {
            AdicionaErro(nomeCampo + " com valor inválido (nulo).", metodoExecucao);
            return true;
        }
        return false;
    }

    /// <summary>
    /// For a non-nullable value type T, the null test is always false, so an int or decimal is
    /// never reported; a null Nullable&lt;T&gt; is.
    /// </summary>
    public virtual bool ObjetoInvalido<T>(T valorAValidar, string nomeCampo, string metodoExecucao)
    {
        if (valorAValidar == null)
        {
            AdicionaErro(nomeCampo + " com valor inválido (nulo).", metodoExecucao);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Zero passes here but fails ValorInvalido: 0 gives false here and true there.
    /// </summary>
    public bool ValorNegativo(decimal valorAValidar)
    {
        if (valorAValidar < 0)
        {
            return true;
        }
        return false;
    }

    public bool ValorNegativo(decimal valorAValidar, string nomeCampo, string metodoExecucao)
    {
        if (ValorNegativo(valorAValidar))
        {
            AdicionaErro(nomeCampo + " não pode ser menor do que zero.", metodoExecucao);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rejects zero and below; both -0.01 and 0 return true.
    /// </summary>
    public bool ValorInvalido(decimal valorAValidar)
    {
        if (valorAValidar <= 0)
        {
            return true;
        }
        return false;
    }

    public bool ValorInvalido(decimal valorAValidar, string nomeCampo, string metodoExecucao)
    {
        if (ValorInvalido(valorAValidar))
        {
            AdicionaErro(nomeCampo + " não pode ser igual ou menor do que zero.", metodoExecucao);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The int and long overloads apply the same rule: below zero is negative, zero is not.
    /// </summary>
    public bool InteiroNegativo(int valorAValidar)
    {
        if (valorAValidar < 0)
        {
            return true;
        }
        return false;
    }

    public bool InteiroNegativo(long valorAValidar)
    {
        if (valorAValidar < 0)
        {
            return true;
        }
        return false;
    }

    public bool InteiroNegativo(int valorAValidar, string nomeCampo, string metodoExecucao)
    {
        if (InteiroNegativo(valorAValidar))
        {
            AdicionaErro(nomeCampo + " não pode ser negativo.", metodoExecucao);
            return true;
        }
        return false;
    }

    public bool InteiroNegativo(long valorAValidar, string nomeCampo, string metodoExecucao)
    {
        if (InteiroNegativo(valorAValidar))
        {
            AdicionaErro(nomeCampo + " não pode ser negativo.", metodoExecucao);
            return true;
        }
        return false;
    }

    public bool ValoresDiferentes(object valorUm, object valorDois)
    {
        // Static object.Equals treats two nulls as equal, and boxed values of different types as
        // different. For example, 1 (int) against 1m (decimal) counts as different.
        if (!Equals(valorUm, valorDois))
        {
            return true;
        }

        return false;
    }

    public bool ValoresDiferentes(object valorUm, object valorDois, string nomeCampo, string metodoExecucao)
    {
        if (ValoresDiferentes(valorUm, valorDois))
        {
            // With nomeCampo "Quantidade" and values 2 and 3, the text is "Quantidade com valores
            // diferentes." followed by "1->2  2-> 3." on the next line.
            AdicionaErro($"{nomeCampo} com valores diferentes. {Environment.NewLine}" +
                $"1->{valorUm}  2-> {valorDois}.", metodoExecucao);
            return true;
        }

        return false;
    }

    public async Task<bool> AlertaValoresDiferentesAsync(object valorUm, object valorDois, string nomeCampo, string metodoExecucao)
    {
        // The Alerta variants show a dialog titled "Alerta " plus metodoExecucao and add nothing
        // to Notificacoes.
        if (ValoresDiferentes(valorUm, valorDois))
        {
            await ExibeAlertaAsync("Valores diferentes em " + nomeCampo + ".", "Alerta " + metodoExecucao);
            return true;
        }
        return false;
    }

    public async Task<bool> AlertaValorNegativoAsync(decimal valorAValidar, string nomeCampo, string metodoExecucao)
    {
        if (ValorNegativo(valorAValidar))
        {
            await ExibeAlertaAsync(nomeCampo + " deve não pode ser negativo.", "Alerta " + metodoExecucao);
            return true;
        }
        return false;
    }

    public async Task<bool> AlertaValorInvalidoAsync(decimal valorAValidar, string nomeCampo, string metodoExecucao)
    {
        if (ValorInvalido(valorAValidar))
        {
            await ExibeAlertaAsync(nomeCampo + " deve não pode ser igual ou menor do que zero.", "Alerta " + metodoExecucao);
            return true;
        }
        return false;
    }

    #endregion Controle de Erros e Validação
}
