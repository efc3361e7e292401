// Stands in for the ValvitixNet networking library: rooms over TCP between instances of the game
// (LAN: env VALVITIX_HOST, default this machine, and VALVITIX_PORT, default 27015; the game's server:
// VALVITIX_SERVER_PORT, default 27016). Events are queued and raised from the engine's main loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace ValvitixNet.Connections {
	public interface IPlayer {
		int actorID { get; }
		void SetPlayerProperty(string key, object value);
		object GetPlayerProperty(string key);
	}
}

namespace ValvitixNet {
	using ValvitixNet.Connections;

	public enum CONNECTION_STATE { LOBBY, CONNECTING, IN_ROOM }

	public enum NETWORK_TARGETS { ALL, OTHERS }

	class Player : IPlayer {
		public readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public int actorID { get; private set; }
		public Player(int id) { actorID = id; }

		public void SetPlayerProperty(string key, object value) {
			props[key] = value;
			ValvitixNetworking.ToRoom(Wire.PPROP, actorID, key, value);
		}

		public object GetPlayerProperty(string key) {
			object v;
			return props.TryGetValue(key, out v) ? v : null;
		}
	}

	class NetworkPump : MonoBehaviour {
		void Update() { ValvitixNetworking.Drain(); }
		void OnDestroy() { ValvitixNetworking.PumpDestroyed(this); }
	}

	public static class ValvitixNetworking {
		public static event Action<string> onDisconected;
		public static event Action onStartGameRecived;
		public static event Action<int, object, object, object> onMessageRecived;
		public static event Action<CONNECTION_STATE, CONNECTION_STATE> onConnectionStateChanged;
		public static event Action<IPlayer> onPlayerConnected;
		public static event Action<IPlayer> onPlayerDisconected;
		public static event Action<IPlayer, string, object> onPlayerPropertyChanged;
		public static event Action<string, object> onRoomPropertyChanged;

		public static int defaultMaxPlayers = 2;
		public static float maxInputDelay;

		public static CONNECTION_STATE connectionState { get; private set; }
		public static int myID { get; private set; } = -1;
		public static bool isMasterClient { get { return connectionState == CONNECTION_STATE.IN_ROOM && myID == masterID; } }
		// Out of a room: a detached player, so a late property set is dropped instead of failing.
		public static IPlayer myPlayer { get { return GetPlayer(myID) ?? new Player(myID); } }
		public static IPlayer[] players { get { return list.ToArray(); } }

		static readonly List<Player> list = new List<Player>();
		static readonly ConcurrentQueue<KeyValuePair<int, Action>> queue = new ConcurrentQueue<KeyValuePair<int, Action>>();
		static readonly object gate = new object();
		static int session, masterID = -1;
		static Room room;		// the room this instance hosts
		static Conn conn;		// the link to the room joined
		static NetworkPump pump;

		static ValvitixNetworking() {
			AppDomain.CurrentDomain.ProcessExit += (s, e) => { Room r = room; r?.Close("CLOSED"); conn?.Close(); };
		}

		public static IPlayer GetPlayer(int actorID) {
			return list.Find(p => p.actorID == actorID);
		}

		public static void ConnectUsingLAN(bool asServer, string appName, string version) {
			Begin();
			int port = Setting("VALVITIX_PORT", 27015);
			if(asServer) Host(port, Key(appName, version), false);
			else Join(port, Key(appName, version), false);
		}

		// The game's server: join the room when someone hosts it, else host it (alone when even that fails).
		public static void ConnectUsingPhoton(string serverId, string appName, string version) {
			Begin();
			Join(Setting("VALVITIX_SERVER_PORT", 27016), Key(appName, version), true);
		}

		public static void Disconect(string reason) {
			Leave(reason);
			if(onDisconected != null) onDisconected(reason);
		}

		public static void StartGame() { ToRoom(Wire.START); }

		public static void SendMessage(NETWORK_TARGETS target, int messageID, params object[] args) {
			object[] f = new object[6];
			f[0] = Wire.MSG; f[1] = (int)target; f[2] = messageID;
			for(int i = 0; i < 3 && args != null && i < args.Length; i++) f[3 + i] = args[i];
			ToRoom(f);
		}

		public static void SetRoomProperty(string key, object value) {
			ToRoom(Wire.RPROP, key, value);
		}

		internal static void ToRoom(params object[] f) {
			if(connectionState != CONNECTION_STATE.IN_ROOM) return;
			if(conn != null) conn.Send(f);
			else if(room != null) room.Handle(myID, f);
		}

		static void Begin() {
			if(pump == null) pump = new GameObject("ValvitixNet").AddComponent<NetworkPump>();
			room?.Close("CLOSED");
			room = null;
			Leave(null);
			SetState(CONNECTION_STATE.CONNECTING);
		}

		static void Host(int port, string key, bool aloneIfTaken) {
			int s = session;
			Action<object[]> inbox = f => Enqueue(s, () => Apply(f));
			try {
				room = new Room(new IPEndPoint(Address(), port), key, defaultMaxPlayers, inbox);
				Debug.Log("[ValvitixNet] hosting a room on port " + port);
			} catch(Exception e) {
				if(aloneIfTaken) {
					room = new Room(null, key, defaultMaxPlayers, inbox);
					Debug.Log("[ValvitixNet] port " + port + " taken (" + e.Message + "): a room of one");
				} else {
					Debug.Log("[ValvitixNet] can't host on port " + port + ": " + e.Message);
					Enqueue(s, () => Drop("CANT_CREATE_ROOM"));
				}
			}
		}

		static void Join(int port, string key, bool orHost) {
			int s = session;
			new Thread(() => {
				Conn c = null;
				bool joined = false;
				string reason = "CANT_CONNECT";
				try {
					IPAddress address = Address();
					TcpClient tcp = new TcpClient(address.AddressFamily);
					if(!tcp.ConnectAsync(address, port).Wait(3000)) {
						tcp.Close();
						throw new TimeoutException();
					}
					tcp.ReceiveTimeout = 3000;
					lock(gate) {
						if(s != session) {
							tcp.Close();
							return;
						}
						c = conn = new Conn(tcp);
					}
					c.Send(Wire.HELLO, key);
					object[] f = c.Read();
					if((int)f[0] == Wire.REFUSE) {
						reason = (string)f[1];
					} else {
						joined = true;
						tcp.ReceiveTimeout = 0;
						while(true) {
							object[] g = f;
							Enqueue(s, () => Apply(g));
							f = c.Read();
						}
					}
				} catch(Exception) {
				}
				Enqueue(s, () => {
					if(joined) {
						Drop("CONNECTION_LOST");
					} else if(orHost) {
						lock(gate) { conn?.Close(); conn = null; }
						Host(port, key, true);
					} else {
						Debug.Log("[ValvitixNet] can't join port " + port + ": " + reason);
						Drop(reason);
					}
				});
			}) { IsBackground = true, Name = "ValvitixNet link" }.Start();
		}

		// Runs on the main loop: applies a frame from the room and raises its event.
		static void Apply(object[] f) {
			Player p;
			switch((int)f[0]) {
				case Wire.WELCOME:
					myID = (int)f[1];
					masterID = (int)f[2];
					list.Clear();
					for(int i = 3; i < f.Length; i++) list.Add(new Player((int)f[i]));
					SetState(CONNECTION_STATE.IN_ROOM);
					if(onPlayerConnected != null) onPlayerConnected(myPlayer);
					break;
				case Wire.JOINED:
					p = new Player((int)f[1]);
					list.Add(p);
					if(onPlayerConnected != null) onPlayerConnected(p);
					break;
				case Wire.LEFT:
					p = list.Find(x => x.actorID == (int)f[1]);
					if(p != null) {
						list.Remove(p);
						if(onPlayerDisconected != null) onPlayerDisconected(p);
					}
					break;
				case Wire.PPROP:
					p = list.Find(x => x.actorID == (int)f[1]);
					if(p != null) {
						p.props[(string)f[2]] = f[3];
						if(onPlayerPropertyChanged != null) onPlayerPropertyChanged(p, (string)f[2], f[3]);
					}
					break;
				case Wire.RPROP:
					if(onRoomPropertyChanged != null) onRoomPropertyChanged((string)f[1], f[2]);
					break;
				case Wire.START:
					if(onStartGameRecived != null) onStartGameRecived();
					break;
				case Wire.MSG:
					if(onMessageRecived != null) onMessageRecived((int)f[2], f[3], f[4], f[5]);
					break;
				case Wire.CLOSE:
					Drop((string)f[1]);
					break;
			}
		}

		static void Drop(string reason) {
			Leave(null);
			if(onDisconected != null) onDisconected(reason);
		}

		// The host's room gets the reason (see Room.Quit).
		static void Leave(string reason, bool quiet = false) {
			lock(gate) {
				session++;
				conn?.Close();
				conn = null;
			}
			room?.Quit(reason);
			list.Clear();
			myID = masterID = -1;
			if(!quiet) SetState(CONNECTION_STATE.LOBBY);
			else connectionState = CONNECTION_STATE.LOBBY;
		}

		static void SetState(CONNECTION_STATE state) {
			CONNECTION_STATE from = connectionState;
			if(from == state) return;
			connectionState = state;
			if(onConnectionStateChanged != null) onConnectionStateChanged(from, state);
		}

		static void Enqueue(int s, Action a) { queue.Enqueue(new KeyValuePair<int, Action>(s, a)); }

		internal static void Drain() {
			KeyValuePair<int, Action> item;
			while(queue.TryDequeue(out item)) {
				if(item.Key == session) item.Value();
			}
		}

		// The engine dropped everything (a reset or the end): leave without raising events.
		internal static void PumpDestroyed(NetworkPump destroyed) {
			if(!ReferenceEquals(destroyed, pump)) return;
			pump = null;
			room?.Close("CLOSED");
			room = null;
			Leave("CLOSED", true);
		}

		static string Key(string appName, string version) { return appName + "/" + version; }

		static int Setting(string name, int fallback) {
			int v;
			return int.TryParse(Environment.GetEnvironmentVariable(name), out v) ? v : fallback;
		}

		static IPAddress Address() {
			string host = Environment.GetEnvironmentVariable("VALVITIX_HOST");
			if(string.IsNullOrEmpty(host)) return IPAddress.Loopback;
			IPAddress a;
			return IPAddress.TryParse(host, out a) ? a : Dns.GetHostAddresses(host)[0];
		}
	}
}
