// Stand-in written for this project for Xamarin.Essentials (FeatureNotSupportedException); not the vendor's code.
using System;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException()
        {
        }

        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
