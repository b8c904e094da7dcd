/*
 * The reader thread fills a locked queue that Update empties into MessageCenter.Dispatch each
 * frame, while SendMessage writes whole frames to the stream from the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// The TCP connection to the game server. A frame is the command as an int, then the protobuf body
/// written with StreamBuffer.WriteBytes. A reader thread queues the frames it receives, and Update
/// hands them to MessageCenter on the main thread.
/// </summary>
public class SocketManager : Singleton<SocketManager>
{
    private TcpClient client;
    private Queue<KeyValuePair<ProtocolCommand, byte[]>> received = new Queue<KeyValuePair<ProtocolCommand, byte[]>>();

    protected override void Awake()
    {
        base.Awake();
        // Instance differs from this only when base.Awake destroyed this copy as a duplicate,
        // which then opens no second connection.
        if (Instance != this)
            return;
        try
        {
            // The constructor connects before returning; if it throws, client stays null and
            // SendMessage logs instead of writing.
            client = new TcpClient(ServerManager.s_serverHost, ServerManager.s_serverPort);
            new Thread(Receive) { IsBackground = true }.Start();
        }
        catch (SocketException e)
        {
            Debug.LogError("[SocketManager] can't connect to the server: " + e.Message);
        }
    }

    public void SendMessage<T>(ProtocolCommand command, T message)
    {
        if (client == null || !client.Connected)
        {
            Debug.LogError("[SocketManager] not connected, " + command + " not sent");
            return;
        }
        byte[] frame = Frame(command, message);
        client.GetStream().Write(frame, 0, frame.Length);
    }

    public static byte[] Frame<T>(ProtocolCommand command, T message)
    {
        MemoryStream body = new MemoryStream();
        Serializer.Serialize(body, message);
        StreamBuffer buffer = new StreamBuffer();
        buffer.WriteInt((int)command);
        buffer.WriteBytes(body.ToArray());
        return buffer.ToArray();
    }

    /// <summary>Reads one frame; null when the connection has closed.</summary>
    public static byte[] ReadFrame(Stream stream, out ProtocolCommand command)
    {
        // Zero is no defined command; it fills the out value when the stream ends first.
        command = 0;
        byte[] head = ReadExactly(stream, 6);
        // The head is the four-byte command and two bytes, read as a short, that give the body
        // length, so a 10-byte body makes a 16-byte frame.
        byte[] body = head == null ? null : ReadExactly(stream, new StreamBuffer(head.Skip(4).ToArray()).ReadShort());
        if (body == null)
            return null;
        // The frame is read again whole, since ReadBytes takes the length before the body.
        StreamBuffer buffer = new StreamBuffer(head.Concat(body).ToArray());
        command = (ProtocolCommand)buffer.ReadInt();
        return buffer.ReadBytes();
    }

    private static byte[] ReadExactly(Stream stream, int count)
    {
        byte[] data = new byte[count];
        // Read may return fewer bytes than asked, so it loops; a zero return means the stream
        // ended.
        for (int read = 0, n; read < count; read += n)
        {
            if ((n = stream.Read(data, read, count - read)) == 0)
                return null;
        }
        return data;
    }

    public static T ProtoBuf_Deserialize<T>(byte[] _msgData)
    {
        return Serializer.Deserialize<T>(new MemoryStream(_msgData));
    }

    private void Receive()
    {
        try
        {
            byte[] body;
            // The loop ends when the stream ends; an IOException ends it too, and both log the
            // same error.
            while ((body = ReadFrame(client.GetStream(), out ProtocolCommand command)) != null)
            {
                // The lock pairs with the one in Update, which dequeues on the main thread.
                lock (received)
                    received.Enqueue(new KeyValuePair<ProtocolCommand, byte[]>(command, body));
            }
        }
        catch (IOException) { }
        Debug.LogError("[SocketManager] the server closed the connection");
    }

    void Update()
    {
        while (true)
        {
            KeyValuePair<ProtocolCommand, byte[]> message;
            lock (received)
            {
                if (received.Count == 0)
                    return;
                message = received.Dequeue();
            }
            // Dispatch runs outside the lock, so handlers never hold up the reader thread.
            MessageCenter.Instance.Dispatch(message.Key, message.Value);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        client?.Close();
    }
}
