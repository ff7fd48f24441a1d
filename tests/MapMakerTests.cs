/*
 * Exercises the map maker's level model and map generator. Model_Level is built from a level name
 * or a TextAsset, read from JSON or XML, and written back with ToJSON. The tests compare models
 * through Describe, which flattens each node into one line of ID, layer, position, size, flags,
 * edges and building. Each test begins with Game.Fresh so no state carries over between tests.
 */
using System.Collections.Generic;
using MiroLor.JalreRa.MapMaker;
using UnityEngine;
using Xunit;

namespace JalreRa.Tests
{
    public class MapMakerTests
    {
        [Fact]
        public void SpaceRendersTheMapTexture()
        {
            Game.Fresh();
            Game.Start("MapMaker");
            Game.Frames(1);
            // The generator is read after one frame, and its texture is kept from before the key
            // press so the test can check that the replaced texture is destroyed.
            Util_MapGenerator generator = Game.Find<Util_MapGenerator>();
            Texture2D placeholder = generator.texture;

            Game.Do("key Space", "frames 1");
            Assert.NotNull(generator.texture);
            // The Space render produces a 1280 by 768 texture.
            Assert.Equal((1280, 768), (generator.texture.width, generator.texture.height));
            Assert.False(placeholder);                           // the texture it replaced is destroyed
        }

        [Fact]
        public void LevelReadAndWrittenBackReadsTheSame()
        {
            Game.Fresh();
            Game.Start("MapMaker");
            var level = new Model_Level("Level_004");
            string json = level.ToJSON();

            // The second model starts with no nodes, so every node it ends with comes from the
            // JSON just written.
            Model_Level again = Empty();
            again.FromJSON(new JSONObject(json));
            Assert.Equal(16, level.listOfNodes.Count);
            Assert.Equal(Describe(level), Describe(again));

            // Every node field is written as the level file has it (the format Gameplay reads).
            JSONObject file = new JSONObject(Resources.Load<TextAsset>("Levels/Level_004").text);
            JSONObject written = new JSONObject(json);
            // Top-level keys must match in order, then each node of the file is checked key by key
            // against the written node at the same index, compared as printed JSON text.
            Assert.Equal(file.keys, written.keys);
            for (int i = 0; i < file.list.Count; i++)
                foreach (string key in file.list[i].keys)
                    Assert.Equal(file.list[i][key].Print(), written.list[i][key].Print());
        }

        [Fact]
        public void MissingLevelLeavesTheModelEmpty()
        {
            Game.Fresh();
            // No scene is started; a name that matches no level asset leaves no nodes, and ToJSON
            // writes an empty object.
            var level = new Model_Level("Level_999");

            Assert.Empty(level.listOfNodes);
            Assert.Equal("{}", level.ToJSON());
        }

        [Fact]
        public void XmlLevelIsReadThroughSFParser()
        {
            Game.Fresh();
            Game.Start("MapMaker");
            // Only the two BZNodeLevel entries become nodes, and the decor is skipped. In the
            // second node, Point gives the position, Radius 12 gives a 12 by 12 size, Hidden 1
            // reads as true, and with no Layer or Safe it gets layer 0 and safe false.
            var level = new Model_Level(new TextAsset(
                "<Level><Version>2</Version>" +
                "<BZNodeLevel><Number>0</Number><Name>Home</Name><Layer>1</Layer><Pos>-320 40</Pos><Size>16 16</Size>" +
                "<Safe>true</Safe><Hidden>false</Hidden><Edge>1</Edge><Edge>2</Edge></BZNodeLevel>" +
                "<BZDecor><Name>Tree</Name><Pos>5 5</Pos></BZDecor>" +
                "<BZNodeLevel><Number>1</Number><Point>10, -20</Point><Radius>12</Radius><Hidden>1</Hidden><Edge>0</Edge></BZNodeLevel>" +
                "</Level>"));

            // Writing it back is the same ToJSON as for a JSON level (LevelReadAndWrittenBackReadsTheSame).
            Assert.Equal(new[] { "0 L1 (-320, 40) (16, 16) safe:True hidden:False edges:1,2", "1 L0 (10, -20) (12, 12) safe:False hidden:True edges:0" }, Describe(level));
        }

        // A model holding no level yet (the name matches no asset).
        static Model_Level Empty()
        {
            return new Model_Level("Level_999");
        }

        static List<string> Describe(Model_Level level)
        {
            var lines = new List<string>();
            foreach (VOLevel_Node n in level.listOfNodes)
            {
                string line = n.ID + " L" + n.layer + " " + Pair(n.position) + " " + Pair(n.size) + " safe:" + n.safe + " hidden:" + n.hidden + " edges:" + string.Join(",", n.edgeList);
                // The building part is added only for nodes that carry a building.
                if (n.building != null)
                    line += " building:" + n.building.playerID + "," + n.building.type + "," + n.building.level + "," + n.building.population;
                lines.Add(line);
            }
            return lines;
        }

        static string Pair(Vector2 v)
        {
            // Invariant culture fixes the decimal separator, so the expected strings hold under
            // any machine locale.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1})", v.x, v.y);
        }
    }
}
