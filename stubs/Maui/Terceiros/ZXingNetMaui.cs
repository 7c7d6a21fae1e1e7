// Stand-in do ZXing.Net.Maui (leitor de código de barras pela câmera; o NuGet daqui não o serve e não há câmera):
// o comando "leia <texto>" da tela entrega o texto como um código lido.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace ZXing.Net.Maui
{
    public class BarcodeResult
    {
        public BarcodeResult(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }

    public class BarcodeDetectionEventArgs : EventArgs
    {
        public BarcodeDetectionEventArgs(BarcodeResult[] results)
        {
            Results = results;
        }

        public BarcodeResult[] Results { get; }
    }
}

namespace ZXing.Net.Maui.Controls
{
    public class CameraBarcodeReaderView : View
    {
        public bool IsDetecting { get; set; }

        public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

        internal void Detecta(string valor)
        {
            if (IsDetecting)
                BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(new[] { new BarcodeResult(valor) }));
        }
    }

    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }
}
