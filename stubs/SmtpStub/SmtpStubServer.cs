// Stand-in for the mail server, not a real one: a small SMTP server on localhost that accepts any
// login without TLS (SmtpEmailSender always authenticates), saves each message it receives as an
// .eml file in a folder and prints one line per message. Nothing is relayed.
using System.Buffers;
using System.Net;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace SmtpStub
{
    public static class SmtpStubServer
    {
        /// <summary>
        /// dotnet run --project stubs/SmtpStub [-- port [dossier]] ; le port par défaut est celui de
        /// SmtpSettings:Port dans src/appsettings.json.
        /// </summary>
        public static async Task Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 2525;
            var folder = Path.GetFullPath(args.Length > 1 ? args[1] : "mails");
            Console.WriteLine($"SMTP de remplacement sur localhost:{port}, messages dans {folder}");
            await StartAsync(port, folder, CancellationToken.None);
        }

        public static Task StartAsync(int port, string folder, CancellationToken cancellationToken)
        {
            Directory.CreateDirectory(folder);
            var options = new SmtpServerOptionsBuilder()
                .ServerName("localhost")
                .Endpoint(endpoint => endpoint
                    .Endpoint(new IPEndPoint(IPAddress.Loopback, port))
                    .AllowUnsecureAuthentication(true)
                    .AuthenticationRequired(false))
                .Build();
            var services = new SmtpServer.ComponentModel.ServiceProvider();
            services.Add(new EmlFolderStore(folder));
            services.Add(new AnyLoginAuthenticator());
            return new SmtpServer.SmtpServer(options, services).StartAsync(cancellationToken);
        }

        private class AnyLoginAuthenticator : UserAuthenticator
        {
            public override Task<bool> AuthenticateAsync(ISessionContext context, string user, string password, CancellationToken cancellationToken)
                => Task.FromResult(true);
        }

        private class EmlFolderStore : MessageStore
        {
            private readonly string _folder;

            public EmlFolderStore(string folder) => _folder = folder;

            public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction,
                ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
            {
                var path = Path.Combine(_folder, $"{DateTime.UtcNow:yyyyMMdd-HHmmssfff}-{Guid.NewGuid():N}.eml");
                await File.WriteAllBytesAsync(path, buffer.ToArray(), cancellationToken);
                Console.WriteLine($"{transaction.From.User}@{transaction.From.Host} -> "
                    + string.Join(", ", transaction.To.Select(to => $"{to.User}@{to.Host}")) + $" : {path}");
                return SmtpResponse.Ok;
            }
        }
    }
}
