using Xamarin.Forms.Xaml;

// Compile the dictionaries' XAML at build time (XamlC), so a wrong type, property or value in
// them fails the build instead of the app's start.
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
