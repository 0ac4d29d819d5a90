// Stands in for the phone platform: starts Xamarin.Forms off-device.
namespace WeldeRio.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Platform.Init();
        }
    }
}
