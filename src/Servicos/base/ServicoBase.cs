/*
 * Gives derived services read access to the app-wide company, vendedor and configuration.
 */
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;

namespace DalriFen.Servicos.@base;

public class ServicoBase: Notificacao
{
    public ServicoBase(): base()
    {
        
    }

    public Empresa LerEmpresa()
    {
        return App.Empresa;
    }

    public Vendedor LerVendedor()
    {
        return App.Vendedor;
    }

    public bool ModoAPI()
    {
        // True only for an exact "S"; lowercase or any other value gives false.
        return App.Configuracao.SomenteAPI == "S";
    }
}
