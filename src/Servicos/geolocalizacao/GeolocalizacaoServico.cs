/*
 * Fetches one high-accuracy device location with a ten-second timeout and records failures as
 * errors instead of throwing. GetCurrentLocationAsync creates the cancellation source and sets the
 * in-progress flag, and CancelRequest checks both before cancelling the pending request.
 */
using Microsoft.Maui.Devices.Sensors;
using DalriFen.Servicos.@base;

namespace DalriFen.Servicos.Geolocalizacao;

public class GeolocalizacaoServico(): ServicoBase, IGeolocalizacaoServico
{
    private CancellationTokenSource _cancelTokenSource;
    private bool _isCheckingLocation;
    public async Task<Location> GetCurrentLocationAsync()
    {
        var idErro = "GetCurrentLocationAsync";
        try
        {
            _isCheckingLocation = true;

            GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));

            _cancelTokenSource = new CancellationTokenSource();

            var local = await Geolocation.Default.GetLocationAsync(request, _cancelTokenSource.Token);

            if (local == null)
            {
                AdicionaErro("Não foi possível obter sua localização.", idErro);
                return null;
            }

            return local;
        }
        catch (Exception e)
        {
            // A cancel from CancelRequest arrives here as an exception, so it is recorded as an
            // error and null is returned.
            AdicionaErro(e.Message, idErro);
            return null;
        }
        finally
        {
            // Cleared even after failure, so CancelRequest leaves a finished request's token
            // alone.
            _isCheckingLocation = false;
        }
    }

    public void CancelRequest()
    {
        if (_isCheckingLocation && _cancelTokenSource != null && !_cancelTokenSource.IsCancellationRequested)
        {
            _cancelTokenSource.Cancel();
        }
    }
}
