// The company-server stand-in of this project: starts the ApiServer app.
// dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5080 [--data path/to/seed.json]

namespace ApiServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ApiServerApp.Build(args).Run();
        }
    }
}
