namespace WeldeRio.Interfaces
{
    /// <summary>
    /// The platform's location-consent screen, implemented by each platform head and registered
    /// with DependencyService.
    /// </summary>
    public interface ILocationConsent
    {
    }
}
