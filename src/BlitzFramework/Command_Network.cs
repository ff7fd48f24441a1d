/*
 * Routes multiplayer game events over a GameSparks real-time session, with Gameplay.Level.isServer
 * choosing the role. A client sends each event straight to the session with the event type as
 * opcode. The server buffers its own events and those it receives, and on Execute(Sync) it applies
 * the buffer to its level, packs it into one JSON string sent as MsgType.Sync, and clears it.
 * Clients unpack that string into packets and run them through the same ProcessBuffer. A separate
 * ready handshake marks players online and starts the battle once all of them are.
 */
using System;
using System.Collections.Generic;

using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.RT;

using MiroLor.JalreRa;
using MiroLor.JalreRa.Gameplay;

namespace MiroLor.BlitzFramework
{
	public class Command_Network : Command<Command_Network>
	{
		/// <summary>
		/// Selects what Execute does; Recv does nothing, and ServerReady has no case so it does
		/// nothing either.
		/// </summary>
		public enum DstType
		{
			Recv = 0,
			Send,
			Sync,
			ServerReady,
			ClientReady
		}

		public enum MsgType
		{
			Init = 0,
			Sync,
			Done,
			// Past the EventType opcodes: the server reads a client's events under MsgType too.
			ClientReady = 16,
			BattleStart
		}

		/// <summary>
		/// Used as the packet opcode for events. Tick shares a value with MsgType.Sync and Attack
		/// with MsgType.Done, but the server's RecvEvent buffers every opcode other than
		/// ClientReady and BattleStart, so the overlap does not change how it treats events.
		/// </summary>
		public enum EventType
		{
			Tick = 1,
			Attack,
			Support,
			Upgrade,
			KillUnit,
			KillArmy,
			None
		}

		private RTSessionInfo _rtSessinInfo;

		/// <summary>
		/// Events waiting for the next Sync; filled on the server by SendEvent and RecvEvent, and
		/// emptied by SendSync.
		/// </summary>
		private List<RTPacket> bufferEvents = new List<RTPacket>();

		/// <summary>
		/// Points BlitzFramework's callback fields at this object's handlers, which
		/// StartNewRTSession then passes to the session.
		/// </summary>
		protected override void OnInstance()
		{
			base.OnInstance();

			BlitzFramework.onRecievedPacket 			= new Action<RTPacket>(OnRecievedPacket);
			BlitzFramework.onPlayerConnectedToGame		= new Action<int>(OnPlayerConnectedToGame);
			BlitzFramework.onPlayerDisconnected			= new Action<int>(OnPlayerDisconnected);
			BlitzFramework.onRTReady					= new Action<bool>(OnRTReady);
		}

		void OnRecievedPacket(RTPacket packet)
		{
			// The raw opcode is read as a MsgType whether the packet carries an event or a control
			// message.
			MsgType msgType = (MsgType)packet.OpCode;
			RecvEvent(msgType, packet);
		}

		void OnPlayerConnectedToGame(int peerId)
		{

		}

		void OnPlayerDisconnected(int peerId)
		{

		}

		void OnRTReady(bool ready)
		{

		}

		/// <summary>
		/// Entry point for gameplay code; data is the event payload for Send and the ready payload
		/// for ClientReady.
		/// </summary>
		public void Execute(DstType dstType, EventType eventType, RTData data)
		{
			switch (dstType)
			{
				case DstType.Recv:
					break;

				case DstType.Send:
					SendEvent(eventType, data);
					break;

				case DstType.Sync:
					Sync();
					break;

				case DstType.ClientReady:
					SendClientReady(data);
					break;
			}
		}

		void Sync()
		{
			// Order matters: ProcessBuffer applies the events to the server's own level first,
			// then SendSync serializes the same list and clears it.
			ProcessBuffer(bufferEvents);
			SendSync();
		}

		void SendSync()
		{
			using(RTData eventData = RTData.Get())
			{
				JSONObject root = new JSONObject(JSONObject.Type.OBJECT);
				foreach(RTPacket packet in bufferEvents)
				{
					JSONObject evt  = new JSONObject(JSONObject.Type.OBJECT);
			
					EventType type  = (EventType)packet.OpCode;
					// Field names written here must match those UnpackSync reads. RTData fields
					// start at index 1 and are read back in the order they were written.
					evt.AddField("Type", (int)type);

					uint index		= 1;
					switch (type)
					{
						case EventType.Attack:
						{
							int idHome = packet.Data.GetInt(index++).Value;
							evt.AddField("HomeID", idHome);
							int idTarget = packet.Data.GetInt(index++).Value;
							evt.AddField("TargetID", idTarget);
						}
						break;

						// Support, Tick and None carry no fields, so only Type is written for
						// them.
						case EventType.Support:
						{
						}
						break;

						case EventType.Upgrade:
						{
							int id = packet.Data.GetInt(index++).Value;
							evt.AddField("ID", id);
							int newLevel = packet.Data.GetInt(index++).Value;
							evt.AddField("NewLevel", newLevel);
						}
						break;

						case EventType.KillUnit:
						{
							int unit = packet.Data.GetInt(index++).Value;
							evt.AddField("Unit", unit);
						}
						break;

						case EventType.KillArmy:
						{
							int army = packet.Data.GetInt(index++).Value;
							evt.AddField("Army", army);
						}
						break;
					}

					// Every event is added under the same key "Event"; UnpackSync walks the keys
					// in order to recover each one.
					root.AddField("Event", evt);
				}

				eventData.SetString(1, root.Print());

				BlitzFramework.RTSession.SendData((int)MsgType.Sync, GameSparksRT.DeliveryIntent.RELIABLE, eventData);
			}

			bufferEvents.Clear();
		}

		/// <summary>
		/// Rebuilds packets from a Sync message. Each "Event" entry becomes a packet whose opcode
		/// comes from Type and whose integer fields are put back at indexes 1 and 2 in the order
		/// SendSync wrote them, so ProcessBuffer reads them like received events. A root that is
		/// not a JSON object yields an empty list.
		/// </summary>
		List<RTPacket> UnpackSync(RTPacket packet)
		{
			List<RTPacket> events = new List<RTPacket>();

			string json = packet.Data.GetString(1);
			ShadowDebug.Log(string.Format("sync: {0}", json));

			JSONObject root		= new JSONObject(json);
			switch (root.type)
			{
				case JSONObject.Type.OBJECT:
					for (int i = 0; i < root.list.Count; i++)
					{
						string key	  = root.keys[i];
						JSONObject val = root.list[i];
						if (key == "Event")
						{
							RTPacket evt = new RTPacket();
							evt.Data	 = new RTData();
							// JSON numbers are held as floats and are cast back to int.
							evt.OpCode	 = (int)val["Type"].n;
							uint index	 = 1;

							switch ((EventType)evt.OpCode)
							{
								case EventType.Attack:
									{
										evt.Data.SetInt(index++, (int)val["HomeID"].n);
										evt.Data.SetInt(index++, (int)val["TargetID"].n);
									}
									break;

								case EventType.Support:
									{
									}
									break;

								case EventType.Upgrade:
									{
										evt.Data.SetInt(index++, (int)val["ID"].n);
										evt.Data.SetInt(index++, (int)val["NewLevel"].n);
									}
									break;

								case EventType.KillUnit:
									{
										evt.Data.SetInt(index++, (int)val["Unit"].n);
									}
									break;

								case EventType.KillArmy:
									{
										evt.Data.SetInt(index++, (int)val["Army"].n);
									}
									break;
							}

							events.Add(evt);
						}
					}
				break;
			}

			
			return events;
		}

		/// <summary>
		/// Attacks and upgrades are applied to the level in buffer order as they are met. Unit and
		/// army kills are gathered and applied at the end, units before armies, each as one array;
		/// both kill calls run even when the arrays are empty.
		/// </summary>
		void ProcessBuffer(List<RTPacket> buffer)
		{
			List<int> unitsDie = new List<int>();
			List<int> armiesDie = new List<int>();
			foreach (RTPacket packet in buffer)
			{
				uint index		= 1;
				EventType type  = (EventType)packet.OpCode;

				switch (type)
				{
					case EventType.Attack:
						{
							int idHome = packet.Data.GetInt(index++).Value;
							int idTarget = packet.Data.GetInt(index++).Value;
							JalreRa.Gameplay.Gameplay.Level.ProcessAttack(idHome, idTarget);
						}
						break;

					case EventType.Support:
						{
						}
						break;

					case EventType.Upgrade:
						{
							int id = packet.Data.GetInt(index++).Value;
							int newLevel = packet.Data.GetInt(index++).Value;
							JalreRa.Gameplay.Gameplay.Level.ProcessBuildingUpgrade(id, newLevel);
						}
						break;

					case EventType.KillUnit:
						{
							int unit = packet.Data.GetInt(index++).Value;
							unitsDie.Add(unit);
						}
						break;

					case EventType.KillArmy:
						{
							int army = packet.Data.GetInt(index++).Value;
							armiesDie.Add(army);
						}
						break;
				}
			}

			JalreRa.Gameplay.Gameplay.Level.ProcessKillUnits(unitsDie.ToArray());
			JalreRa.Gameplay.Gameplay.Level.ProcessKillArmies(armiesDie.ToArray());
		}

		/// <summary>
		/// On the server, every message except ClientReady and BattleStart is an event to buffer,
		/// and BattleStart is ignored because the server is the one that sends it. Clients act only
		/// on Sync, which applies the events and then calls ProcessUpdate, and on BattleStart,
		/// which shows the gameplay field.
		/// </summary>
		void RecvEvent(MsgType msgType, RTPacket packet)
		{
			if (JalreRa.Gameplay.Gameplay.Level.isServer)
			{
				switch (msgType)
				{
					case MsgType.ClientReady:
						SetPlayerOnLine(packet.Data);
						break;

					case MsgType.BattleStart:
						break;

					default:
						bufferEvents.Add (packet);
						break;
				}
			}
			else
			{
				switch (msgType)
				{
					case MsgType.Done:
						break;

					case MsgType.Init:
						break;

					case MsgType.Sync:
						ProcessBuffer(UnpackSync(packet));
						JalreRa.Gameplay.Gameplay.Level.ProcessUpdate();
						break;

					case MsgType.BattleStart:
						JalreRa.Common.SwitchLayout.Show(Layout_Name.Gameplay_Field);
						break;
				}
			}
		}

		/// <summary>
		/// On the server, the event goes into the buffer as a new packet with the payload fields
		/// copied index by index. On a client, the payload is sent reliably and unchanged with the
		/// event type as opcode, and the server's RecvEvent buffers it.
		/// </summary>
		void SendEvent(EventType type, RTData data)
		{
			if (JalreRa.Gameplay.Gameplay.Level.isServer)
			{
				RTPacket evt;
				evt = new RTPacket();
				evt.OpCode	 = (int)type;
				evt.Data	 = new RTData();
				uint index	 = 1;

				switch (type)
				{
					case EventType.Attack:
						{
							evt.Data.SetInt(index, data.GetInt(index).Value);
							index++;
							evt.Data.SetInt(index, data.GetInt(index).Value);
						}
						break;

					case EventType.Support:
						{
						}
						break;

					case EventType.Upgrade:
						{
							evt.Data.SetInt(index, data.GetInt(index).Value);
							index++;
							evt.Data.SetInt(index, data.GetInt(index).Value);
						}
						break;

					case EventType.KillUnit:
						{
							evt.Data.SetInt(index, data.GetInt(index).Value);
						}
						break;


					case EventType.KillArmy:
						{
							evt.Data.SetInt(index, data.GetInt(index).Value);
						}
						break;
				}

				bufferEvents.Add (evt);
			}
			else
			{
				BlitzFramework.RTSession.SendData((int)type, GameSparksRT.DeliveryIntent.RELIABLE, data);
			}
		}

		void SendServerReady()
		{
		}

		/// <summary>
		/// The server marks its own player online directly. A client sends the same payload as
		/// MsgType.ClientReady, and the server's RecvEvent passes it to SetPlayerOnLine.
		/// </summary>
		void SendClientReady(RTData data)
		{
			if (JalreRa.Gameplay.Gameplay.Level.isServer)
			{
				SetPlayerOnLine(data);
			}
			else
			{
				BlitzFramework.RTSession.SendData((int)MsgType.ClientReady, GameSparksRT.DeliveryIntent.RELIABLE, data);
			}
		}

		/// <summary>
		/// Payload layout: the player id string at index 1, then a value float and a duration float
		/// for each boost from ArmyArmor up to Enum_Boosts.Count, then one float for each skill up
		/// to Enum_Skills.Count. With two boosts and one skill, for example, the pairs sit at 2-3
		/// and 4-5 and the skill at 6.
		/// </summary>
		void SetPlayerOnLine(RTData data)
		{
			uint   index		 = 1;
			string playerId		 = data.GetString(index++);
			// An id that is not in PlayerList marks nobody, but the readiness check below still
			// runs.
			foreach (RTSessionInfo.RTPlayer player in BlitzFramework.SessionInfo.PlayerList)
			{
				if (player.Id == playerId)
				{
					player.IsOnline = true;

					for (Enum_Boosts eB = Enum_Boosts.ArmyArmor; eB < Enum_Boosts.Count; eB++)
					{
						player.PlayerCurrBoostValue	[(int)eB]	= data.GetFloat(index++).Value;
						player.PlayerCurrBoostDuration[(int)eB]	= data.GetFloat(index++).Value;
					}

					for (Enum_Skills eS = Enum_Skills.ArmyArmor; eS < Enum_Skills.Count; eS++)
					{
						player.PlayerCurrSkillValue	[(int)eS]	= data.GetFloat(index++).Value;
					}

					ShadowDebug.Log
					(
						string.Format("user ID: {0} | boosts ({1} {2} {3} {4} {5} {6}) | diration ({7} {8} {9} {10} {11} {12}) | skills({13} {14} {15} {16} {17} {18})", player.Id, 
							player.PlayerCurrBoostValue[0],
							player.PlayerCurrBoostValue[1],
							player.PlayerCurrBoostValue[2],
							player.PlayerCurrBoostValue[3],
							player.PlayerCurrBoostValue[4],
							player.PlayerCurrBoostValue[5],
							player.PlayerCurrBoostDuration[0],
							player.PlayerCurrBoostDuration[1],
							player.PlayerCurrBoostDuration[2],
							player.PlayerCurrBoostDuration[3],
							player.PlayerCurrBoostDuration[4],
							player.PlayerCurrBoostDuration[5],
							player.PlayerCurrSkillValue[0],
							player.PlayerCurrSkillValue[1],
							player.PlayerCurrSkillValue[2],
							player.PlayerCurrSkillValue[3],
							player.PlayerCurrSkillValue[4],
							player.PlayerCurrSkillValue[5])
					);

					break;
				}
			}

			//check if everyone ready
			bool isOnLineAll = true;
			foreach (RTSessionInfo.RTPlayer player in BlitzFramework.SessionInfo.PlayerList)
			{
				if (player.IsOnline == false) { isOnLineAll = false; }
			}

			// Once every player is online, the server sends BattleStart to the session, then
			// switches its own layout and starts the battle; clients make the same layout switch
			// when BattleStart arrives.
			if (isOnLineAll)
			{
				using(RTData eventData = RTData.Get())
				{
					BlitzFramework.RTSession.SendData((int)MsgType.BattleStart, GameSparksRT.DeliveryIntent.RELIABLE, eventData);

					JalreRa.Common.SwitchLayout.Show(Layout_Name.Gameplay_Field);

					JalreRa.Gameplay.Gameplay.Level.StartMultiplayerBattle();	
				}
			}
		}
	}
}
