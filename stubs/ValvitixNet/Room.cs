// Stands in for the ValvitixNet networking library: a room on a TCP listener (the LAN host, or the
// game's server) that holds players and properties and relays frames, and the frame codec.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ValvitixNet {

	// Frame: int32 length, byte count, then count values (tag byte + BinaryWriter data); value 0 is the op.
	static class Wire {
		public const int HELLO = 0, WELCOME = 1, REFUSE = 2, JOINED = 3, LEFT = 4, PPROP = 5, RPROP = 6, START = 7, MSG = 8, CLOSE = 9;

		public static byte[] Encode(object[] f) {
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(0);
			w.Write((byte)f.Length);
			foreach(object v in f) {
				switch(v) {
					case null: w.Write((byte)0); break;
					case int i: w.Write((byte)1); w.Write(i); break;
					case float x: w.Write((byte)2); w.Write(x); break;
					case string s: w.Write((byte)3); w.Write(s); break;
					case bool b: w.Write((byte)4); w.Write(b); break;
					case double d: w.Write((byte)5); w.Write(d); break;
					case long l: w.Write((byte)6); w.Write(l); break;
					default: throw new ArgumentException("ValvitixNet can't send a " + v.GetType().Name);
				}
			}
			byte[] bytes = ms.ToArray();
			BitConverter.TryWriteBytes(new Span<byte>(bytes, 0, 4), bytes.Length - 4);
			return bytes;
		}

		public static object[] Read(BinaryReader r) {
			int length = r.ReadInt32();
			byte[] body = r.ReadBytes(length);
			if(body.Length < length) throw new EndOfStreamException();
			BinaryReader b = new BinaryReader(new MemoryStream(body));
			object[] f = new object[b.ReadByte()];
			for(int i = 0; i < f.Length; i++) {
				switch(b.ReadByte()) {
					case 0: f[i] = null; break;
					case 1: f[i] = b.ReadInt32(); break;
					case 2: f[i] = b.ReadSingle(); break;
					case 3: f[i] = b.ReadString(); break;
					case 4: f[i] = b.ReadBoolean(); break;
					case 5: f[i] = b.ReadDouble(); break;
					case 6: f[i] = b.ReadInt64(); break;
					default: throw new InvalidDataException("bad value tag");
				}
			}
			return f;
		}
	}

	class Conn {
		readonly TcpClient tcp;
		readonly NetworkStream stream;
		readonly BinaryReader reader;

		public Conn(TcpClient tcp) {
			this.tcp = tcp;
			tcp.NoDelay = true;
			stream = tcp.GetStream();
			reader = new BinaryReader(stream);
		}

		public void Send(params object[] f) {
			byte[] bytes = Wire.Encode(f);
			try { lock(this) stream.Write(bytes, 0, bytes.Length); } catch(Exception) { Close(); }
		}

		public object[] Read() { return Wire.Read(reader); }

		public void Close() { try { tcp.Close(); } catch(Exception) { } }
	}

	// The room. Actor 1 is the local player (the host); joiners get 2, 3... Every change goes
	// through Handle under one lock, so every member gets the frames in the same order.
	class Room {
		readonly object gate = new object();
		readonly TcpListener listener;
		readonly string key;
		readonly int maxPlayers;
		readonly List<int> ids = new List<int>();
		readonly Dictionary<int, Conn> conns = new Dictionary<int, Conn>();
		readonly Dictionary<int, Dictionary<string, object>> props = new Dictionary<int, Dictionary<string, object>>();
		readonly Dictionary<string, object> roomProps = new Dictionary<string, object>();
		Action<object[]> local;
		int localID, nextID = 1;
		bool started, closed;

		// endPoint null: a room nobody can join.
		public Room(IPEndPoint endPoint, string key, int maxPlayers, Action<object[]> local) {
			this.key = key;
			this.maxPlayers = Math.Max(1, maxPlayers);
			this.local = local;
			if(endPoint != null) {
				listener = new TcpListener(endPoint);
				listener.Start();
				new Thread(Accept) { IsBackground = true, Name = "ValvitixNet accept" }.Start();
			}
			localID = nextID;
			lock(gate) Add(null);
		}

		void Accept() {
			while(true) {
				TcpClient tcp;
				try { tcp = listener.AcceptTcpClient(); } catch(Exception) { return; }
				new Thread(() => Serve(tcp)) { IsBackground = true, Name = "ValvitixNet player" }.Start();
			}
		}

		void Serve(TcpClient tcp) {
			Conn c = null;
			int id = 0;
			try {
				c = new Conn(tcp);
				object[] hello = c.Read();
				lock(gate) {
					string refuse = (int)hello[0] != Wire.HELLO || (string)hello[1] != key ? "WRONG_VERSION"
						: closed ? "CLOSED" : started ? "GAME_STARTED" : ids.Count >= maxPlayers ? "ROOM_FULL" : null;
					if(refuse != null) {
						c.Send(Wire.REFUSE, refuse);
						return;
					}
					id = Add(c);
				}
				while(true) Handle(id, c.Read());
			} catch(Exception) {
			} finally {
				if(id != 0) Leave(id);
				c?.Close();
			}
		}

		int Add(Conn c) {
			int id = nextID++;
			ids.Add(id);
			props[id] = new Dictionary<string, object>();
			if(c != null) conns[id] = c;
			object[] welcome = new object[3 + ids.Count];
			welcome[0] = Wire.WELCOME; welcome[1] = id; welcome[2] = 1;
			for(int i = 0; i < ids.Count; i++) welcome[3 + i] = ids[i];
			To(id, welcome);
			foreach(KeyValuePair<string, object> p in roomProps) To(id, new object[] { Wire.RPROP, p.Key, p.Value });
			foreach(int other in ids) {
				if(other == id) continue;
				foreach(KeyValuePair<string, object> p in props[other]) To(id, new object[] { Wire.PPROP, other, p.Key, p.Value });
				To(other, new object[] { Wire.JOINED, id });
			}
			return id;
		}

		void To(int id, object[] f) {
			Conn c;
			if(conns.TryGetValue(id, out c)) c.Send(f);
			else if(id == localID && local != null) local(f);
		}

		void ToAll(object[] f, int except = 0) {
			foreach(int id in ids.ToArray()) {
				if(id != except) To(id, f);
			}
		}

		public void Handle(int from, object[] f) {
			lock(gate) {
				if(closed || !props.ContainsKey(from)) return;
				switch((int)f[0]) {
					case Wire.PPROP:
						Dictionary<string, object> p;
						if(props.TryGetValue((int)f[1], out p)) {
							p[(string)f[2]] = f[3];
							ToAll(f);
						}
						break;
					case Wire.RPROP: roomProps[(string)f[1]] = f[2]; ToAll(f); break;
					case Wire.START: started = true; ToAll(f); break;
					case Wire.MSG: ToAll(f, (int)f[1] == (int)NETWORK_TARGETS.OTHERS ? from : 0); break;
				}
			}
		}

		void Leave(int id) {
			lock(gate) {
				if(!ids.Remove(id)) return;
				props.Remove(id);
				Conn c;
				if(conns.Remove(id, out c)) c.Close();
				if(id == localID) local = null;
				ToAll(new object[] { Wire.LEFT, id });
				if(conns.Count == 0 && local == null) Close(null);
			}
		}

		// The host leaves: before the start the room closes (the others get the reason); a started
		// game goes on for the others until they leave too.
		public void Quit(string reason) {
			lock(gate) {
				if(started && conns.Count > 0) Leave(localID);
				else Close(reason);
			}
		}

		public void Close(string reason) {
			lock(gate) {
				if(closed) return;
				closed = true;
				local = null;
				foreach(Conn c in conns.Values) {
					if(reason != null) c.Send(Wire.CLOSE, reason);
					c.Close();
				}
				conns.Clear();
				ids.Clear();
				listener?.Stop();
			}
		}
	}
}
