/*
 * Platform hooks that open the device's location settings or mail app.
 */
namespace IxmeNex.Services
{
    public interface ISettingsService
    {
        void OpenLocationSettings();
        void OpenMailApp();
    }
}
