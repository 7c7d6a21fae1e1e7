// Thread de UI da tela de texto: uma fila de callbacks (como o laço de mensagens do telefone)
// que também conta as operações async void em andamento.
using System.Collections.Concurrent;

namespace TelaTexto;

internal sealed class ContextoUI : SynchronizationContext
{
    private readonly BlockingCollection<(SendOrPostCallback Acao, object Estado)> fila = new();
    private int pendentes;

    internal int Pendentes => Volatile.Read(ref pendentes);

    public override void Post(SendOrPostCallback d, object state) => fila.Add((d, state));

    public override void OperationStarted() => Interlocked.Increment(ref pendentes);

    public override void OperationCompleted() => Interlocked.Decrement(ref pendentes);

    public override SynchronizationContext CreateCopy() => this;

    /// <summary>Executa o próximo callback da fila, esperando até o tempo dado; false se nada chegou.</summary>
    internal bool ExecutaUm(int milissegundos, Action<Exception> erro)
    {
        if (!fila.TryTake(out var item, milissegundos))
            return false;
        try { item.Acao(item.Estado); }
        catch (Exception e) { erro(e); }
        return true;
    }
}
