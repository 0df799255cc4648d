/*
 * Checks that the IPC proxy registers over a WebSocket with a key derived from a secret in secure
 * storage, and then calls a remote "add" function. The test stores the secret and finds a free
 * loopback port. It then runs Serve on a background thread behind an HttpListener on that port.
 * The proxy connects, registers, calls add(2, 3) and expects 5. It then disconnects, so Serve's
 * loop sees the close and its thread ends.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using SSCredentials;
using Tizen.TV.Security.SecureStorage;
using Tizen.TV.Service.Pisa.IPC;
using Xunit;

namespace FrontEnd.Tests
{
    public class PisaIPCTests
    {
        /// <summary>
        /// Serve builds the expected key from this same constant, and the test writes it into
        /// secure storage, so registration passes only when the proxy's key comes from that stored
        /// value.
        /// </summary>
        private const string Secret = "pisa-test-secret";

        // Stands for the Pisa service on ws://localhost:<port>: it takes a registration only with the key
        // made from the secret it keeps in secure storage, then answers "add" with the sum of a and b.
        private static void Serve(HttpListener listener)
        {
            // Only one request is ever accepted, so registration and the function call must travel
            // over the same WebSocket.
            HttpListenerContext context = listener.GetContext();
            WebSocket socket = context.AcceptWebSocketAsync(null).Result.WebSocket;
            var buffer = new byte[4096];
            while (socket.State == WebSocketState.Open)
            {
                // Each message is taken from a single receive into the 4096-byte buffer, and only
                // received.Count bytes of it are parsed as JSON.
                WebSocketReceiveResult received = socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                if (received.MessageType == WebSocketMessageType.Close)
                {
                    socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait();
                    return;
                }
                JObject message = JObject.Parse(Encoding.UTF8.GetString(buffer, 0, received.Count));
                JObject request = (JObject)message["request"];
                var result = new JObject { { "result", true } };
                if ((string)message["request_type"] == "register")
                {
                    // The key is the lowercase hex SHA-256 of client|secret|timestamp; for client
                    // "x" and timestamp "t" the hashed text is "x|pisa-test-secret|t".
                    string source = request["pisaIpcClient"] + "|" + Secret + "|" + request["timestamp"];
                    string key = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(source))).ToLowerInvariant();
                    if ((string)request["authKey"] != key)
                    {
                        // A wrong key closes the socket with PolicyViolation and ends Serve, so no
                        // later call from the proxy can be answered.
                        socket.CloseAsync(WebSocketCloseStatus.PolicyViolation, "", CancellationToken.None).Wait();
                        return;
                    }
                }
                else if ((string)request["method"] == "add")
                {
                    // For add(2, 3) the params hold a.value 2 and b.value 3, so the reply carries
                    // sum as {type int, value 5}.
                    int sum = (int)request["params"]["a"]["value"] + (int)request["params"]["b"]["value"];
                    result["params"] = new JObject { { "sum", new JObject { { "type", "int" }, { "value", sum } } } };
                }
                // The uniqueKey is echoed so the proxy can pair the reply with its request;
                // register and any other method get only result true.
                string reply = new JObject { { "uniqueKey", message["uniqueKey"] }, { "result", result } }.ToString();
                socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(reply)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            }
        }

        [Fact]
        public void ProxyRegistersWithTheStoredKeyAndCallsAFunction()
        {
            var creds = new Credentials();
            API.InitCredentials(ref creds, SSCredentialsPISA_SERVICE_NATIVE.PISA_SERVICE_NATIVE_moduleid,
                SSCredentialsPISA_SERVICE_NATIVE.PISA_SERVICE_NATIVE_uuid1, SSCredentialsPISA_SERVICE_NATIVE.PISA_SERVICE_NATIVE_uuid2, 1, 0);
            Assert.Equal(0, API.Write(Encoding.UTF8.GetBytes(Secret), "pisa_ipc_key", creds));

            // Binding to port 0 lets the system choose a free port, which is read and then
            // released for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://localhost:" + port + "/");
                listener.Start();
                // Marked as background so that a Serve blocked in GetContext or ReceiveAsync
                // cannot keep the test process alive.
                var server = new Thread(() => Serve(listener)) { IsBackground = true };
                server.Start();

                var proxy = new PisaIPCProxy();
                Assert.True(proxy.SetConnect(port, TestHost.PackageId));

                var add = new PisaIPCFunc("add");
                add.SetParamInt("a", 2);
                add.SetParamInt("b", 3);
                var result = new PisaIPCFuncResult();
                Assert.True(proxy.CallFunctionResult(add, result));
                Assert.True(result.GetParamInt("sum", out int sum));
                Assert.Equal(5, sum);

                proxy.SetDisconnect();
                // Serve returns only after it receives the close frame, so a join within ten
                // seconds shows that SetDisconnect closed the socket.
                Assert.True(server.Join(10000));
            }
        }
    }
}
