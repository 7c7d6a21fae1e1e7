// Stand-in de Syncfusion.Licensing: nenhuma chave é válida aqui (a conferência
// sempre recusa), então a tela avisa uma vez e cada página de PDF leva a linha de documento sem licença.
using TelaTexto;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static bool avisado;

        /// <summary>Sempre falso: não existe chave válida neste stand-in.</summary>
        internal static bool Licenciado => false;

        public static void RegisterLicense(string licenseKey)
        {
            if (!Licenciado && !avisado)
            {
                avisado = true;
                Tela.Escreve("aviso: licença Syncfusion não é válida; os documentos saem marcados como não licenciados.");
            }
        }
    }
}
