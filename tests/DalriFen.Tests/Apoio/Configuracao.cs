// Os testes usam o estado estático do app (App.*): rodam um de cada vez.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
