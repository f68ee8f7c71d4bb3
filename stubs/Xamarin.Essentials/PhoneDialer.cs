// Stand-in written for this project for Xamarin.Essentials (PhoneDialer): prints the number it would dial, as there is no phone here; not the vendor's code.
using System;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            Console.WriteLine("[PhoneDialer] dial " + number);
        }
    }
}
