using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Threading;
using FreeNet;

/// <summary>
/// The room client's connection. Connecting and receiving run on background threads; what they bring is
/// queued and handed out here in Update, on the frame loop: each packet goes to message_receiver's
/// on_recv, and a closed connection calls onClosed.
/// </summary>
public class NetManager : MonoBehaviour {
	public MonoBehaviour message_receiver;
	public UnityAction onClosed;

	private CNetSession session;
	private Queue<CPacket> received = new Queue<CPacket>();
	private bool closed;
	private int generation;		// a connection that was dropped meanwhile is thrown away

	private CNetSession connecting;
	private bool connectDone;
	private UnityAction<bool> onConnect;

	public bool is_connected() {
		return session != null && session.is_connected;
	}

	public void connect(string host, int port, UnityAction<bool> onResult) {
		disconnect();
		onConnect = onResult;
		int gen = generation;
		Thread thread = new Thread(delegate() {
			CNetSession s = null;
			try {
				s = CNetSession.Connect(host, port);
			} catch(System.Exception e) {
				Debug.Log("connect failed " + host + ":" + port + " : " + e.Message);
			}
			lock(received) {
				if(gen != generation) {
					if(s != null) s.close();
					return;
				}
				connecting = s;
				connectDone = true;
			}
		});
		thread.IsBackground = true;
		thread.Start();
	}

	public void send(CPacket msg) {
		if(session != null) {
			session.send(msg);
		}
	}

	// closes without reporting it
	public void disconnect() {
		lock(received) {
			generation++;
			if(session != null) {
				session.close();
			}
			session = null;
			connectDone = false;
			closed = false;
			received.Clear();
		}
	}

	// the link is dead though the socket did not say so: close it and report it as a closed connection
	public void linkLost() {
		if(session == null) return;
		session.close();
		lock(received) {
			closed = true;
		}
	}

	void Update () {
		if(connectDone) {
			bool ok;
			lock(received) {
				connectDone = false;
				session = connecting;
				connecting = null;
				ok = session != null;
				if(ok) {
					CNetSession s = session;
					s.on_message = delegate(CPacket p) {
						lock(received) {
							if(s == session) received.Enqueue(p);
						}
					};
					s.on_closed = delegate() {
						lock(received) {
							if(s == session) closed = true;
						}
					};
				}
			}
			if(ok) session.start_receive();
			if(onConnect != null) onConnect(ok);
		}

		bool wasClosed = closed;
		while(session != null && message_receiver != null) {
			CPacket packet;
			lock(received) {
				if(received.Count == 0) break;
				packet = received.Dequeue();
			}
			message_receiver.SendMessage("on_recv", packet);
		}

		if(wasClosed && closed && session != null) {
			lock(received) {
				session = null;
				closed = false;
			}
			if(onClosed != null) onClosed();
		}
	}

	void OnDestroy() {
		disconnect();
	}
}
