// Faz o papel do telefone: cria o app pelo MauiProgram e o roda na tela de texto do stand-in do MAUI.
using DalriFen;
using TelaTexto;

new Tela(Console.In, Console.Out).Roda(MauiProgram.CreateMauiApp());
