// Stand-in for SQL Server's login, for the setup's Testar Conexão. It listens on 127.0.0.1 at the
// port given and holds one login, its password and the databases it serves:
//   SqlServer.exe <port> <login> <password> <database> [<database> ...]
// It speaks as much TDS as SqlConnection.Open needs: PRELOGIN without encryption, then LOGIN7,
// answered with LOGINACK when login, password and database match, else with an ERROR token.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine($"SqlServer stand-in at 127.0.0.1,{args[0]}");
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client, args[1], args[2], args.Skip(3).ToArray())) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client, string login, string password, string[] databases)
        {
            try
            {
                using (client)
                using (var stream = client.GetStream())
                {
                    ReadPacket(stream);
                    // PRELOGIN: VERSION 14.0 at 11, ENCRYPTION at 17 = ENCRYPT_NOT_SUP, terminator.
                    SendPacket(stream, new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 14, 0, 0, 0, 0, 0, 2 });

                    var login7 = ReadPacket(stream);
                    var user = Field(login7, 40);
                    var given = Field(login7, 44, true);
                    var database = Field(login7, 68);

                    var tokens = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                    var failed = true;
                    if (user != login || given != password)
                        Error(tokens, 18456, 14, $"Login failed for user '{user}'.");
                    else if (!databases.Contains(database))
                        Error(tokens, 4060, 11, $"Cannot open database \"{database}\" requested by the login. The login failed.");
                    else
                    {
                        // ENVCHANGE of the database, then LOGINACK for TDS 7.4.
                        tokens.Write((byte)0xE3);
                        tokens.Write((ushort)(3 + database.Length * 2));
                        tokens.Write((byte)1);
                        BVarChar(tokens, database);
                        BVarChar(tokens, "");
                        tokens.Write((byte)0xAD);
                        tokens.Write((ushort)(10 + "SqlServer".Length * 2));
                        tokens.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                        BVarChar(tokens, "SqlServer");
                        tokens.Write(new byte[] { 14, 0, 0, 0 });
                        failed = false;
                    }
                    // DONE, with the error bit when the login failed.
                    tokens.Write((byte)0xFD);
                    tokens.Write((ushort)(failed ? 2 : 0));
                    tokens.Write((ushort)0);
                    tokens.Write(0L);
                    SendPacket(stream, ((MemoryStream)tokens.BaseStream).ToArray());

                    // The connection stays open until the client closes it.
                    while (stream.Read(new byte[4096], 0, 4096) > 0) { }
                }
            }
            catch (IOException) { }
        }

        private static void Error(BinaryWriter tokens, int number, byte severity, string message)
        {
            tokens.Write((byte)0xAA);
            tokens.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + "SqlServer".Length * 2 + 1 + 4));
            tokens.Write(number);
            tokens.Write((byte)1);
            tokens.Write(severity);
            tokens.Write((ushort)message.Length);
            tokens.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(tokens, "SqlServer");
            BVarChar(tokens, "");
            tokens.Write(0);
        }

        private static void BVarChar(BinaryWriter tokens, string text)
        {
            tokens.Write((byte)text.Length);
            tokens.Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>
        /// A LOGIN7 field: its offset and its length in characters stand at the given place.
        /// </summary>
        private static string Field(byte[] login7, int at, bool password = false)
        {
            var bytes = login7.Skip(BitConverter.ToUInt16(login7, at)).Take(BitConverter.ToUInt16(login7, at + 2) * 2)
                // Each byte of the password has its nibbles swapped and is XORed with 0xA5.
                .Select(b => password ? (byte)((b ^ 0xA5) >> 4 | (b ^ 0xA5) << 4) : b);
            return Encoding.Unicode.GetString(bytes.ToArray());
        }

        private static byte[] ReadPacket(Stream stream)
        {
            var header = ReadExactly(stream, 8);
            return ReadExactly(stream, (header[2] << 8 | header[3]) - 8);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = stream.Read(buffer, read, count - read)) == 0) throw new IOException("Connection closed");
            }
            return buffer;
        }

        /// <summary>
        /// Sends a tabular result packet: type 4, status end of message, length in big-endian.
        /// </summary>
        private static void SendPacket(Stream stream, byte[] data)
        {
            var length = data.Length + 8;
            stream.Write(new byte[] { 4, 1, (byte)(length >> 8), (byte)length, 0, 0, 1, 0 }, 0, 8);
            stream.Write(data, 0, data.Length);
        }
    }
}
