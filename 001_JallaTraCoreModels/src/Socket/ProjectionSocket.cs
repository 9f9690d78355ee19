/*
 * Receives projection updates over a web socket. Connect opens the connection and rebuilds each
 * message from 8 KB reads. It parses each message as JSON into a ProjectionSocketRoot and hands
 * non-null results to the callback, looping until the socket is no longer open or a close message
 * arrives. Close cancels the shared token and aborts the socket, which ends a pending connect or
 * receive. Connect swallows the resulting cancellation or socket exception, so it simply returns.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using Newtonsoft.Json;

namespace JallaTra.Core.Socket
{
    /// <summary>
    /// The live projections of a grid: a web socket whose every text message is a ProjectionSocketRoot.
    /// </summary>
    public class ProjectionSocket
    {
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly CancellationTokenSource closing = new CancellationTokenSource();

        /// <summary>connects and hands each message on until Close; a lost connection just ends.</summary>
        public async Task Connect(Uri uri, Action<ProjectionSocketRoot> received)
        {
            try
            {
                await socket.ConnectAsync(uri, closing.Token);
                var buffer = new byte[8192];
                while (socket.State == WebSocketState.Open)
                {
                    using var message = new MemoryStream();
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), closing.Token);
                        // Reads are appended until EndOfMessage, so a message longer than the
                        // buffer is still parsed whole.
                        message.Write(buffer, 0, result.Count);
                    }
                    while (!result.EndOfMessage);
                    // The close frame's bytes are never parsed; the loop stops instead.
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }
                    var update = JsonConvert.DeserializeObject<ProjectionSocketRoot>(Encoding.UTF8.GetString(message.ToArray()));
                    if (update != null)
                    {
                        received(update);
                    }
                }
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException)
            {
            }
        }

        public void Close()
        {
            closing.Cancel();
            socket.Abort();
        }
    }
}
