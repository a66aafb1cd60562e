// Replacement of FreeNet (not the library): packets and one TCP connection, only what the room client and the
// server stand-in call. A frame is a 16-bit body length, then the body: the 16-bit protocol id, then int32,
// int16 and strings (16-bit byte length + UTF-8) in the pushed order; all little-endian.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FreeNet
{
	public class CPacket
	{
		readonly List<byte> body;
		int position;

		public short protocol_id { get; private set; }

		public static CPacket create(short protocol_id)
		{
			CPacket p = new CPacket(new byte[0]);
			p.push(protocol_id);
			p.protocol_id = protocol_id;
			return p;
		}

		// A received body: the protocol id first.
		public CPacket(byte[] body)
		{
			this.body = new List<byte>(body);
			if (body.Length >= 2) protocol_id = BinaryPrimitives.ReadInt16LittleEndian(body);
		}

		byte[] Take(int count)
		{
			byte[] b = body.GetRange(position, count).ToArray();
			position += count;
			return b;
		}

		public short pop_protocol_id() { return pop_int16(); }

		public short pop_int16() { return BinaryPrimitives.ReadInt16LittleEndian(Take(2)); }

		public int pop_int32() { return BinaryPrimitives.ReadInt32LittleEndian(Take(4)); }

		public string pop_string() { return Encoding.UTF8.GetString(Take((ushort)pop_int16())); }

		public void push(short data)
		{
			byte[] b = new byte[2];
			BinaryPrimitives.WriteInt16LittleEndian(b, data);
			body.AddRange(b);
		}

		public void push(int data)
		{
			byte[] b = new byte[4];
			BinaryPrimitives.WriteInt32LittleEndian(b, data);
			body.AddRange(b);
		}

		public void push(string data)
		{
			byte[] b = Encoding.UTF8.GetBytes(data ?? "");
			push((short)b.Length);
			body.AddRange(b);
		}

		public byte[] to_frame()
		{
			byte[] frame = new byte[2 + body.Count];
			BinaryPrimitives.WriteUInt16LittleEndian(frame, (ushort)body.Count);
			body.CopyTo(frame, 2);
			return frame;
		}
	}

	public class CNetSession
	{
		readonly Socket socket;
		readonly object sendLock = new object();
		int closed;

		// Called on the receive thread for each whole packet.
		public Action<CPacket> on_message;
		// Called once when the peer closes or an error ends the session (not after close()).
		public Action on_closed;

		public CNetSession(Socket socket)
		{
			this.socket = socket;
			socket.NoDelay = true;
		}

		public static CNetSession Connect(string host, int port)
		{
			Socket s = new Socket(SocketType.Stream, ProtocolType.Tcp);
			try { s.Connect(host, port); }
			catch { s.Dispose(); throw; }
			return new CNetSession(s);
		}

		public bool is_connected { get { return closed == 0 && socket.Connected; } }

		public void start_receive()
		{
			Thread t = new Thread(ReceiveLoop);
			t.IsBackground = true;
			t.Start();
		}

		void ReceiveLoop()
		{
			try
			{
				byte[] head = new byte[2];
				while (Read(head))
				{
					byte[] body = new byte[BinaryPrimitives.ReadUInt16LittleEndian(head)];
					if (!Read(body)) break;
					if (on_message != null) on_message(new CPacket(body));
				}
			}
			catch (Exception e)
			{
				if (closed == 0) UnityEngine.Debug.Log("FreeNet: " + e.Message);
			}
			End();
		}

		bool Read(byte[] buffer)
		{
			for (int got = 0; got < buffer.Length; )
			{
				int n = socket.Receive(buffer, got, buffer.Length - got, SocketFlags.None);
				if (n == 0) return false;
				got += n;
			}
			return true;
		}

		public void send(CPacket msg)
		{
			byte[] frame = msg.to_frame();
			try
			{
				lock (sendLock) socket.Send(frame);
			}
			catch (Exception e)
			{
				if (!(e is SocketException || e is ObjectDisposedException)) throw;
				End();
			}
		}

		void End()
		{
			if (Interlocked.Exchange(ref closed, 1) != 0) return;
			socket.Close();
			if (on_closed != null) on_closed();
		}

		public void close()
		{
			if (Interlocked.Exchange(ref closed, 1) != 0) return;
			try { socket.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
			socket.Close();
		}
	}
}
