using CommunityToolkit.Mvvm.Messaging.Messages;
using DalriFen.Modelos;

namespace DalriFen.CentraisMensagens
{
    /// <summary>
    /// Usado para alterar um produto em um pedido em operação
    /// </summary>
    public class AlterarItemPedidoMessage : ValueChangedMessage<PedidoItem>
    {
        public AlterarItemPedidoMessage(PedidoItem item) : base(item) { }
    }

    /// <summary>
    /// Usado para incluir um cliente em um pedido em operação
    /// </summary>
    public class IncluirClientePedidoMessage : ValueChangedMessage<ClienteResumido>
    {
        public IncluirClientePedidoMessage(ClienteResumido cliente) : base(cliente) { }
    }

    /// <summary>
    /// Usado para incluir um produto em um pedido em operação
    /// </summary>
    public class IncluirItemPedidoMessage : ValueChangedMessage<PedidoItem>
    {
        public IncluirItemPedidoMessage(PedidoItem item) : base(item) { }
    }

    /// <summary>
    /// Carries the same PedidoItem payload as IncluirItemPedidoMessage. It is a separate type
    /// because the messenger dispatches by exact message type, so recipients of one never receive
    /// the other.
    /// </summary>
    public class IncluirProdutoItemPedidoMessage : ValueChangedMessage<PedidoItem>
    {
        public IncluirProdutoItemPedidoMessage(PedidoItem item) : base(item) { }
    }

    /// <summary>
    /// Usado para retirar um produto de um pedido já incluído
    /// </summary>
    public class RemoverItemPedidoMessage : ValueChangedMessage<PedidoItem>
    {
        public RemoverItemPedidoMessage(PedidoItem item) : base(item) { }
    }
}
