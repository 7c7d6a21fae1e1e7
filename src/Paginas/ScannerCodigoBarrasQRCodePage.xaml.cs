/*
 * Reads a configuration token from a scanned barcode or from typed text, decrypts and deserializes
 * it into a ConfiguracaoAPI, and opens ConfiguracaoAPIEdicaoPage without a way back once the login
 * user and password are present. Both input paths end in ConsisteTranfereDados. The camera path
 * turns detection off while one code is handled and turns it back on only when that code is
 * rejected. The typed path first tests the text quietly, so partial input raises no alert.
 */
using System.Text.Json;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;
using Utilitarios;
using ZXing.Net.Maui;

namespace DalriFen.Paginas;

public partial class ScannerCodigoBarrasQRCodePage : ContentPage
{
    private string token;
    public string Token { get { return token; } set { token = value; OnPropertyChanged(); } }
    public ScannerCodigoBarrasQRCodePage()
	{
		InitializeComponent();
        // Starts empty so bindings never read a null token.
        Token = "";
	}

    /// <summary>
    /// Returns true only after navigating. It returns false on blank input, on a token without user
    /// or password, or on any decrypt, JSON or navigation exception, and all but the blank case
    /// show an alert first.
    /// </summary>
    public async Task<bool> ConsisteTranfereDados(string tokenCriptografado)
    {
        try
        {
            if (Util.StringVaziaNulaEmBranco(tokenCriptografado))
                return false;

            var tokenAPI = JsonSerializer.Deserialize<ConfiguracaoAPI> (Util.ProtegeString.Decrypt(tokenCriptografado));            


            // Verifica se os dados são válidos
            if (Util.StringVaziaNulaEmBranco(tokenAPI.UsuarioLogin) || Util.StringVaziaNulaEmBranco(tokenAPI.SenhaLogin))
            {
                await App.TagUtil.ShowAlertAsync("Atenção", "O QRCode não é valido para a configuração do APP.", "OK");
                return false;
            }

            // Transfere para a tela que receberá os dados
            await Util.AcessaPaginaSemVoltar("ConfiguracaoAPIEdicaoPage", "ConfiguracaoAPI", tokenAPI);
            return true;
        }
        catch (Exception ex)
        {
            await App.TagUtil.ShowAlertAsync("Atenção", "Erro desconhecido. " + ex.Message, "OK");
            return false;
        }
    }

    private async void cameraBarcodeReaderView_BarcodesDetected(object sender, ZXing.Net.Maui.BarcodeDetectionEventArgs e)
    {
        try
        {
            // Um código por vez: a câmera para até o código lido ser tratado e volta se ele não servir
            var leitor = (ZXing.Net.Maui.Controls.CameraBarcodeReaderView)sender;
            // Extra detection events can arrive while a code is still being handled, and they are
            // dropped here.
            if (!leitor.IsDetecting)
                return;
            leitor.IsDetecting = false;

            // The handling runs on the page dispatcher, where the alerts and navigation happen.
            Dispatcher.Dispatch(async () =>
            {
                // Only the first detected result is used.
                string text = e.Results[0].Value;

                // Verifica se a variável está em branco
                if (Util.StringVaziaNulaEmBranco(text))
                {
                    await App.TagUtil.ShowAlertAsync("Atenção", "O QRCode não contém nenhuma informação - texto em branco.", "OK");
                    leitor.IsDetecting = true;
                    return;

                }

                // A true result leaves the camera stopped because the page is leaving. A false
                // result resumes scanning.
                leitor.IsDetecting = !await ConsisteTranfereDados(text);
            });
        }
        catch (Exception ex)
        {
            await App.TagUtil.ShowAlertAsync("Atenção", "Erro desconhecido. " + ex.Message, "OK");
        }

    }
    private async void EvBotaoVoltar(object sender, EventArgs e)
    {
        await Util.VoltaPagina();
    }

    private void CmToken_TextChanged(object sender, TextChangedEventArgs e)
    {
        string text = e.NewTextValue;

        // Token digitado: só transfere quando o texto já é um token completo (sem alerta a cada tecla)
        try
        {
            // This is only a probe: it decrypts and parses without keeping the result, and it
            // returns silently on any exception, so each keystroke that still leaves an incomplete
            // token is ignored.
            JsonSerializer.Deserialize<ConfiguracaoAPI>(Util.ProtegeString.Decrypt(text));
        }
        catch
        {
            return;
        }

        // This call is not awaited and its result is unused. The token is decrypted again inside
        // it.
        ConsisteTranfereDados(text);
    }
}
