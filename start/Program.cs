using System;
using Daltelor.APSMobile.Portable;
using PhoneHost;

namespace Start
{
    /// <summary>
    /// The platform head that a phone project would be: it registers the app's platform services,
    /// creates the app and hands it to the phone stand-in, whose text screen reads commands from
    /// standard input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var phone = StartPhone();
            phone.RunConsole(Console.In, Console.Out);
        }

        /// <summary>
        /// Starts the phone with the app on it, as the program starts; tests start it the same way.
        /// </summary>
        public static Phone StartPhone()
        {
            var phone = new Phone();
            phone.Start(PlatformServices.Register, () => new App());
            return phone;
        }
    }
}
