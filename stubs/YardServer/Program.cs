// Part of the yard server stand-in: started as `dotnet run --project stubs/YardServer -- <port> <data.json>`.
using System;

namespace YardServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            YardServerOptions options;
            try
            {
                options = YardServerOptions.Parse(args);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }

            YardServerHost.Build(options).Run();
            return 0;
        }
    }
}
