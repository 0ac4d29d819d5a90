// Stands in for the phone platform: starts the app off-device and prints the page on top.
using System;

namespace WeldeRio.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Platform.Start();
            Console.WriteLine("WeldeRio started; page on top: " + Platform.TopPage.GetType().Name);
        }
    }
}
