/*
 * Shows alerts, confirmations, option menus and text prompts by forwarding to the dialog methods
 * of the application's current main page. The awaitable methods return the dialog's task, so
 * callers get the pressed button, the chosen option or the typed text. The void overloads instead
 * queue the same dialogs on the main page's dispatcher and pass any confirmation result to a
 * callback.
 */
using DalriFen.Modelos;

namespace DalriFen.Utilitarios;

/// <summary>
///     Classe que possui um métodos para a exibição de mensagens de alerta.
/// </summary>
public class ExibeMensagensServico : IExibeMensagensServico
{
    public Task ShowAlertAsync(string title, string message, string cancel = "OK")
    {
        return Application.Current.MainPage.DisplayAlert(title, message, cancel);
    }

    public Task<bool> ShowConfirmation(string title, string message, string accept = "Yes", string cancel = "No")
    {
        return Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
    }

    public async Task<string> ExibeMenuOpcoes(string titulo, string tituloBtnCancelar = "Cancelar",
        params string[] opcoes)
    {
        // With null as the destruction button, only the cancel button and the given options are
        // shown; the result is the text of the tapped button.
        return await Application.Current.MainPage.DisplayActionSheet(titulo, tituloBtnCancelar, null, opcoes);
    }

    public async Task<string> ExibeQuestao(string questao, string valorInicial, Keyboard keyboard,
        string titulo = "Responda", int limiteCampo = -1)
    {
        // The default limiteCampo of -1 is passed through as maxLength.
        return await Application.Current.MainPage.DisplayPromptAsync(titulo, questao, accept: "OK", cancel: "Cancel",
            initialValue: valorInicial, maxLength: limiteCampo, keyboard: keyboard);
    }

    public void ShowAlert(string title, string message, string cancel = "OK")
    {
        // Dispatching lets code running off the UI thread show an alert; this method returns
        // before the dialog is closed.
        Application.Current.MainPage.Dispatcher.Dispatch(async () => {
            await this.ShowAlertAsync(title, message, cancel); });
    }

    public void ShowConfirmation(string title, string message, Action<bool> callback, string accept = "Yes",
        string cancel = "No")
    {
        Application.Current.MainPage.Dispatcher.Dispatch(async () => {
            var confirmado = await this.ShowConfirmation(title, message, accept, cancel);
            // The callback receives true when the accept button is pressed and false for cancel.
            callback(confirmado);
        });
    }
}
