/*
 * Drives the real-time multiplayer path of the Gameplay scene through GameSparks RT peers in this
 * process. Battle makes the game the server of a two-player session, Join connects a second Peer
 * that records every packet it receives, and Client switches the level to the client role. The
 * tests then send packets or call BlitzFramework.Network.Execute and advance frames. Events from
 * either side are held until a Sync, which applies them to Gameplay.Level and forwards them in one
 * packet. ClientReady and BattleStart messages move the layout to the field.
 */
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.RT;
using MiroLor;
using MiroLor.BlitzFramework;
using MiroLor.JalreRa;
using MiroLor.JalreRa.Gameplay;
using UnityEngine;
using Xunit;
using Net = MiroLor.BlitzFramework.Command_Network;

namespace JalreRa.Tests
{
    public class MultiplayerTests
    {
        [Fact]
        public void AttackFromOnePeerReachesTheServerLevelAndComesBackInTheNextSync()
        {
            Battle();
            Peer client = Join();

            // The client's attack names home building 0 under key 1 and target 1 under key 2.
            client.Send((int)Net.EventType.Attack, new RTData().SetInt(1, 0).SetInt(2, 1));
            Game.Frames(1);
            // The count is taken after the attack has arrived but before the sync, because the
            // army is only added when the sync runs.
            int armies = Gameplay.Level.listOfArmies.Count;
            BlitzFramework.Network.Execute(Net.DstType.Sync, Net.EventType.None, null);
            Game.Frames(1);

            Assert.Equal(armies + 1, Gameplay.Level.listOfArmies.Count);
            // The client gets exactly one packet, the sync, and it carries back the attack the
            // client sent, in its JSON event form.
            RTPacket sync = Assert.Single(client.packets);
            Assert.Equal((int)Net.MsgType.Sync, sync.OpCode);
            Assert.Equal("{\"Event\":{\"Type\":2,\"HomeID\":0,\"TargetID\":1}}", sync.Data.GetString(1));
        }

        [Theory]
        [InlineData(MultiplayerBattleType.OneVsOne, "BattleTwoPlayers")]
        [InlineData(MultiplayerBattleType.OneVsTwo, "BattleThreePlayers")]
        [InlineData(MultiplayerBattleType.OneVsThree, "BattleFourPlayers")]
        public void MatchmakingSendsTheMatchCodeOfTheBattleType(MultiplayerBattleType type, string code)
        {
            Game.Fresh();
            Game.Start("Gameplay");
            BlitzFramework.battleType = type;

            // Both the find and the cancel run before any frame, and the two requests are checked
            // in that order, each naming the match code of the battle type.
            BlitzFramework.FindPlayers();
            BlitzFramework.CancelFindPlayers();
            Game.Frames(1);

            Assert.Collection(GSLocalServer.MatchmakingRequests,
                find => { Assert.Equal(code, find.MatchShortCode); Assert.Equal(BlitzFramework.playerSkill, find.Skill); Assert.Null(find.Action); },
                cancel => { Assert.Equal(code, cancel.MatchShortCode); Assert.Equal("cancel", cancel.Action); });
        }

        [Fact]
        public void SessionConnectsAndAnswersFromItsPlayerList()
        {
            RTSessionInfo info = Battle();

            // PeerId 1 is the signed-in player's peer id from Battle, and it is seen once the
            // session has connected.
            Assert.Equal(1, BlitzFramework.RTSession.PeerId);   // connected
            // GetPlayerIndex counts from 1: the signed-in player is first here and second after
            // the list is reversed below.
            Assert.Equal(1, BlitzFramework.GetPlayerIndex());
            Assert.Same(info.PlayerList[0], BlitzFramework.GetCurrentPlayer());
            // Readiness needs every player in the list to be online, and at first neither is.
            Assert.False(BlitzFramework.IsAllPLayersReady());

            info.PlayerList[0].IsOnline = true;
            info.PlayerList[1].IsOnline = true;
            Assert.True(BlitzFramework.IsAllPLayersReady());

            info.PlayerList.Reverse();
            Assert.Equal(2, BlitzFramework.GetPlayerIndex());
            // After the reversal the signed-in player is at index 1, so removing it leaves
            // GetCurrentPlayer nothing to find.
            info.PlayerList.RemoveAt(1);
            Assert.Null(BlitzFramework.GetCurrentPlayer());
        }

        [Fact]
        public void ServerSyncAppliesItsOwnAndClientEventsAndSendsThemOn()
        {
            Battle();
            Peer client = Join();
            LevelVO_Building town = Gameplay.Level.listOfBuildings[0];
            // The server's own attack from building 0 to building 1 adds an army; the count is
            // read so the kill event can name the last army's index.
            Assert.True(Gameplay.Level.ProcessAttack(0, 1));
            int armies = Gameplay.Level.listOfArmies.Count;

            // The server's own kill event and the client's support and upgrade events are all held
            // until the sync below.
            BlitzFramework.Network.Execute(Net.DstType.Send, Net.EventType.KillArmy, new RTData().SetInt(1, armies - 1));
            client.Send((int)Net.EventType.Support, new RTData());
            client.Send((int)Net.EventType.Upgrade, new RTData().SetInt(1, 0).SetInt(2, 2));
            Game.Frames(1);
            BlitzFramework.Network.Execute(Net.DstType.Sync, Net.EventType.None, null);
            Game.Frames(1);

            Assert.Equal(2, town.level);
            Assert.Equal(armies - 1, Gameplay.Level.listOfArmies.Count);
            // The single sync packet lists the server's own event first, then the client's events
            // in the order they arrived.
            Assert.Equal("{\"Event\":{\"Type\":6,\"Army\":" + (armies - 1) + "},\"Event\":{\"Type\":3},\"Event\":{\"Type\":4,\"ID\":0,\"NewLevel\":2}}",
                Assert.Single(client.packets).Data.GetString(1));
        }

        [Fact]
        public void ClientAppliesReceivedSyncAndSteps()
        {
            Battle();
            Peer server = Join();
            Client();
            int armies = Gameplay.Level.listOfArmies.Count;
            // The frame counter is read so the test can check that a received sync also advances
            // the client's level by one step.
            int frame = Gameplay.Level.frameCounter;

            server.Send((int)Net.MsgType.Sync, new RTData().SetString(1, "{\"Event\":{\"Type\":2,\"HomeID\":0,\"TargetID\":1}}"));
            Game.Frames(1);

            Assert.Equal(armies + 1, Gameplay.Level.listOfArmies.Count);
            Assert.Equal(frame + 1, Gameplay.Level.frameCounter);
        }

        [Fact]
        public void ClientReadyCarriesBoostsAndSkillsAndBattleStartsWhenAllAreOnline()
        {
            RTSessionInfo info = Battle();
            Peer client = Join();

            // The server's own ready marks its player online but sends nothing and keeps the
            // layout, because peer-b is still offline.
            BlitzFramework.Network.Execute(Net.DstType.ClientReady, Net.EventType.None, Ready(GS.GSPlatform.UserId, 1f));
            Game.Frames(1);
            Assert.True(info.PlayerList[0].IsOnline);
            Assert.Empty(client.packets);
            Assert.NotEqual(Layout_Name.Gameplay_Field, Common.SwitchLayout.currLayout);

            client.Send((int)Net.MsgType.ClientReady, Ready("peer-b", 2f));
            // Two frames: one for the ready to arrive and one for the battle start it triggers.
            Game.Frames(2);

            RTSessionInfo.RTPlayer b = info.PlayerList[1];
            Assert.True(b.IsOnline);
            // A ready built with first value 2 gives boost values 2 to 9, durations 12 to 19 and
            // skills 22 to 29.
            Assert.Equal(new[] { 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f }, b.PlayerCurrBoostValue);
            Assert.Equal(new[] { 12f, 13f, 14f, 15f, 16f, 17f, 18f, 19f }, b.PlayerCurrBoostDuration);
            Assert.Equal(new[] { 22f, 23f, 24f, 25f, 26f, 27f, 28f, 29f }, b.PlayerCurrSkillValue);
            Assert.Equal((int)Net.MsgType.BattleStart, Assert.Single(client.packets).OpCode);
            Assert.Equal(Layout_Name.Gameplay_Field, Common.SwitchLayout.currLayout);
        }

        // A client's attack, upgrade and kill events all leave by the same line: one stands for them.
        [Fact]
        public void ClientSendsItsEventsAndItsReadyToTheServerAndSwitchesToTheFieldOnBattleStart()
        {
            Battle();
            Peer server = Join();
            Client();

            BlitzFramework.Network.Execute(Net.DstType.Send, Net.EventType.Upgrade, new RTData().SetInt(1, 0).SetInt(2, 2));
            BlitzFramework.Network.Execute(Net.DstType.ClientReady, Net.EventType.None, Ready("peer-b", 1f));
            Game.Frames(1);
            // The server receives the packets in the order they were sent, each with the op code
            // of its event or message type.
            Assert.Equal(new[] { (int)Net.EventType.Upgrade, (int)Net.MsgType.ClientReady }, server.packets.ConvertAll(p => p.OpCode));
            // The upgrade's ints under keys 1 and 2: building 0 to level 2.
            Assert.Equal("0,2", Ints(server.packets[0].Data));
            Assert.Equal("peer-b", server.packets[1].Data.GetString(1));

            server.Send((int)Net.MsgType.BattleStart, new RTData());
            Game.Frames(1);
            Assert.Equal(Layout_Name.Gameplay_Field, Common.SwitchLayout.currLayout);
        }

        [Fact]
        public void FinalCountdownCountsDownOnceShownThenSwitchesToTheField()
        {
            Game.Fresh();
            Game.Start("Gameplay");
            // Set to Expert so the final check shows that the countdown put the difficulty back to
            // Simple.
            Gameplay.Level.currDifficulty = ModelItem_Mission.Difficulty.Expert;
            ViewPanel_FinalCountdown panel = CountdownPanel();
            Game.Frames(10);
            // Ten frames with the panel hidden leave the counter empty, because the countdown only
            // starts once its layout is shown.
            Assert.Equal("", panel.counter.text);

            Common.SwitchLayout.Show(Layout_Name.Multiplayer_FinalCountdown);
            Game.Frames(1);
            // The first frame after the layout is shown displays 4.
            Assert.Equal("4", panel.counter.text);

            // 140 frames later the counter reads 0 and the countdown layout is still current; 15
            // more frames switch to the field and hide the counter.
            Game.Frames(140);
            Assert.Equal("0", panel.counter.text);
            Assert.Equal(Layout_Name.Multiplayer_FinalCountdown, Common.SwitchLayout.currLayout);
            Game.Frames(15);
            Assert.Equal(Layout_Name.Gameplay_Field, Common.SwitchLayout.currLayout);
            Assert.False(panel.counter.gameObject.activeInHierarchy);
            Assert.Equal(ModelItem_Mission.Difficulty.Simple, Gameplay.Level.currDifficulty);
        }

        // ---- helpers ----

        // The Gameplay scene (mission 1) as the server of a two-player session: the signed-in player
        // first, "peer-b" second.
        static RTSessionInfo Battle()
        {
            Game.Fresh();
            Game.Start("Gameplay");
            Game.Frames(1);
            // The sign-in runs before the player list is built, because the list takes its first
            // player's id from GS.GSPlatform.UserId.
            global::MiroLor.MiroLor.Cloud.Authentication();
            Game.Frames(1);
            // Join reads this port, host and token back from SessionInfo to reach the same
            // session.
            var info = new RTSessionInfo { PortID = 7000, HostURL = "local", AccessToken = "match-1" };
            info.PlayerList.Add(new RTSessionInfo.RTPlayer { Id = GS.GSPlatform.UserId, PeerID = 1 });
            info.PlayerList.Add(new RTSessionInfo.RTPlayer { Id = "peer-b", PeerID = 2 });
            BlitzFramework.StartNewRTSession(info);
            return info;
        }

        class Peer
        {
            /// <summary>
            /// Each peer owns its own RT connection, and packets collects what that connection
            /// receives, in order of arrival.
            /// </summary>
            public readonly GameSparksRTUnity rt = new GameSparksRTUnity();
            public readonly List<RTPacket> packets = new List<RTPacket>();

            public void Send(int opCode, RTData data)
            {
                rt.SendData(opCode, GameSparksRT.DeliveryIntent.RELIABLE, data);
            }
        }

        // A second peer in this process, joined to the session.
        static Peer Join()
        {
            var peer = new Peer();
            RTSessionInfo info = BlitzFramework.SessionInfo;
            // The match response is built from the session's own port, host and access token, so
            // the peer joins the session that Battle started.
            var match = new FindMatchResponse(new GSRequestData().AddNumber("port", info.PortID).AddString("host", info.HostURL).AddString("accessToken", info.AccessToken));
            // Only the packet callback does anything; the other three callbacks are empty.
            peer.rt.Configure(match, id => { }, id => { }, ready => { }, peer.packets.Add);
            peer.rt.Connect();
            // One frame lets the connection finish before the test sends anything.
            Game.Frames(1);
            return peer;
        }
        // The game's side acts as a client (the level's isServer is set by the level load only).
        static void Client()
        {
            // Both flags are set because the level keeps the two roles in separate fields.
            Gameplay.Level.isServer = false;
            Gameplay.Level.isClient = true;
        }

        // A ClientReady message: the player id, then (boost value, duration) pairs, then skills, each
        // boost value from first on (durations +10, skills +20).
        static RTData Ready(string id, float first)
        {
            // Key 1 holds the id, keys 2 to 17 hold eight value and duration pairs, and keys 18 to
            // 25 hold the eight skills.
            RTData data = new RTData().SetString(1, id);
            uint index = 2;
            for (int i = 0; i < 8; i++)
            {
                data.SetFloat(index++, first + i);
                data.SetFloat(index++, first + i + 10);
            }
            for (int i = 0; i < 8; i++)
                data.SetFloat(index++, first + i + 20);
            return data;
        }

        static string Ints(RTData data)
        {
            var values = new List<int>();
            // Reads ints from key 1 upward and stops at the first key without an int, so only
            // consecutive keys are listed.
            for (uint i = 1; data.GetInt(i).HasValue; i++) values.Add(data.GetInt(i).Value);
            return string.Join(",", values);
        }

        // No scene holds the countdown panel (no screen reaches multiplayer): the host's panel
        // builder adds it to the loaded scene, and it is bound to its mediator.
        static ViewPanel_FinalCountdown CountdownPanel()
        {
            Host.Scenes.Panel<ViewPanel_FinalCountdown>();
            View<ViewPanel_FinalCountdown>.Bind<MediatorPanel_FinalContdown>();
            return Game.Find<ViewPanel_FinalCountdown>();
        }
    }
}
