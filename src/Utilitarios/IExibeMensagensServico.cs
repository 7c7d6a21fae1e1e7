using Microsoft.Maui;
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace DalriFen.Utilitarios
{
    /// <summary>
    /// ExibeMenuOpcoes puts params opcoes after the optional tituloBtnCancelar, so options passed
    /// by position need the cancel label first. ExibeMenuOpcoes("Menu", "A", "B") makes "A" the
    /// cancel button and offers only "B".
    /// </summary>
    public interface IExibeMensagensServico
    {
        /// <summary>
        /// Informe um alerta com ok e titulo, mensagem.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        Task ShowAlertAsync(string title, string message, string cancel = "OK");
        /// <summary>
        /// Exbine mensagem de confirmação.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="accept"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        Task<bool> ShowConfirmation(string title, string message, string accept = "Sim", string cancel = "Não");
        /// <summary>
        /// Exibe opções em forma de menu.
        /// </summary>
        /// <param name="titulo"></param>
        /// <param name="tituloBtnCancelar"></param>
        /// <param name="opcoes"></param>
        /// <returns></returns>
        Task<string> ExibeMenuOpcoes(string titulo, string tituloBtnCancelar = "Cancelar", params string[] opcoes);
        /// <summary>
        /// Exibe uma questão.
        /// </summary>
        /// <param name="questao"></param>
        /// <param name="valorInicial"></param>
        /// <param name="keyboard"></param>
        /// <param name="titulo"></param>
        /// <param name="limiteCampo"></param>
        /// <returns></returns>
        Task<string> ExibeQuestao(string questao, string valorInicial, Keyboard keyboard, string titulo = "Responda", int limiteCampo = -1);
        /// <summary>
        /// Returns void, so the caller cannot await the alert being closed; ShowAlertAsync can be
        /// awaited.
        /// </summary>
        void ShowAlert(string title, string message, string cancel = "OK");
        /// <summary>
        /// Delivers the answer through callback. Without a callback argument, ShowConfirmation
        /// resolves to the Task&lt;bool&gt; overload.
        /// </summary>
        void ShowConfirmation(string title, string message, Action<bool> callback, string accept = "Sim", string cancel = "Não");
    }
}
