/*
 * Contract for a service returning the device's current Location asynchronously, plus a separate
 * cancel method.
 */
using System.Threading.Tasks;

namespace DalriFen.Servicos.Geolocalizacao
{
    public interface IGeolocalizacaoServico
    {
        void CancelRequest();

        Task<Microsoft.Maui.Devices.Sensors.Location> GetCurrentLocationAsync();
    }
}
