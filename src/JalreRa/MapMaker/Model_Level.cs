/*
 * Holds a level's nodes, decors and buildings for the map maker and converts them to and from
 * stored text. The name constructor loads Resources/Levels/<name> as JSON, and FromJSON appends
 * its Node entries. The TextAsset constructor parses XML through SFParser, where ParseObjects
 * turns each BZNodeLevel object into a node. ToJSON writes every decor and then every node as
 * repeated Decor and Node fields.
 */
namespace MiroLor.JalreRa.MapMaker
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	public class Model_Level
	{
		private void Clear()
		{
		}

		//------------------------------------

		public List< VOLevel_Node > listOfNodes = new List< VOLevel_Node >();
		public List< VOLevel_Decor > listOfDecors = new List< VOLevel_Decor >();
		public List< VOLevel_Building > listOfBuildings = new List< VOLevel_Building >();

		public Model_Level( string name )
		{
			LoadMap( name );
		}

		public Model_Level( TextAsset levelAsset )
		{
			SFParser parser = new SFParser();
			parser.LoadXML( levelAsset.text, ParseObjects, ParseValues );
		}

		//---------------------------------

		public void FromJSON( JSONObject obj )
		{
			switch( obj.type )
			{
				case JSONObject.Type.OBJECT:
					// Keys and values are walked in parallel by index, so each repeated "Node"
					// key, as ToJSON writes them, is read. JSON that is not an object leaves the
					// lists unchanged.
					for( int i = 0; i < obj.list.Count; i++ )
					{
						string key = obj.keys[ i ];
						JSONObject j = obj.list[ i ];

						if( key == "Node" )
						{
							VOLevel_Node node = new VOLevel_Node();
							node.Parse( j );
							listOfNodes.Add( node );
						}
						
						if( key == "Decor" )
						{

						}
					}
					break;
			}
		}

		//---------------------------------

		public string ToJSON()
		{
			JSONObject obj = new JSONObject( JSONObject.Type.OBJECT );

			foreach( var item in listOfDecors )
			{
				// The rounded position is stored back on the item, so ToJSON changes positions in
				// the lists. Mathf.Round sends halves to the even integer: (10.6, 2.5) becomes
				// (11, 2).
				item.position = new Vector2( Mathf.Round( item.position.x ), Mathf.Round( item.position.y ));

				JSONObject j  = new JSONObject( JSONObject.Type.OBJECT );
				j.AddField( "Name", item.name );
				j.AddField( "Layer", item.layer );
				// Decor positions use JSONTemplates.FromVector2. Node positions below are plain
				// [x, y] arrays, the form VOLevel_Node.Parse reads by index.
				j.AddField( "Position", JSONTemplates.FromVector2( item.position ));

				obj.AddField( "Decor", j );
			}

			foreach( var item in listOfNodes )
			{
				item.position = new Vector2( Mathf.Round( item.position.x ), Mathf.Round( item.position.y ));

				JSONObject j = new JSONObject( JSONObject.Type.OBJECT );
				j.AddField( "Layer", item.layer );
				j.AddField( "ID", item.ID );
				JSONObject jpos = new JSONObject( JSONObject.Type.ARRAY );
				jpos.Add( item.position.x );
				jpos.Add( item.position.y );
				jpos.Bake();
				j.AddField( "Position", jpos );
				JSONObject jsiz = new JSONObject( JSONObject.Type.ARRAY );
				jsiz.Add( item.size.x );
				jsiz.Add( item.size.y );
				jsiz.Bake();
				j.AddField( "Size", jsiz );
				j.AddField( "Safe", item.safe );
				j.AddField( "Hidden", item.hidden );
				JSONObject jedg = new JSONObject( JSONObject.Type.ARRAY );
				foreach( var edge in item.edgeList )
					jedg.Add( edge );
				jedg.Bake();
				j.AddField( "Edges", jedg );

				if( item.building != null )
				{
					// A building is written as the positional array [playerID, type name, level,
					// population]. Parse reads the same indices 0–3, so the order must match.
					JSONObject job = new JSONObject( JSONObject.Type.ARRAY );
					job.Add( item.building.playerID );
					job.Add( item.building.type.ToString() );
					job.Add( item.building.level );
					job.Add( item.building.population );
					job.Bake();
					j.AddField( "Building", job );
				}

				obj.AddField( "Node", j );
			}

			return obj.Print( true );
		}

		//---------------------------------


		private void LoadMap( string name )
		{
			TextAsset ta = Resources.Load( "Levels/" + name ) as TextAsset;
			// A missing asset, or one that is not a TextAsset, logs a warning and leaves every
			// list empty.
			if( ta == null )
			{
				ShadowDebug.LogWarning( "Model_Map::LoadMap failed, <" + name + "> level not found!" );
				return;
			}
			JSONObject obj = new JSONObject( ta.text, -2, false, false );

			FromJSON( obj );
		}

		public void ParseValues( SFParser.SFValue val )
		{

		}

		public void ParseObjects( SFParser.SFObject obj )
		{
			// Only BZNodeLevel objects become nodes. Values are applied in order, so Point and Pos
			// both set position and Radius and Size both set size, with the last one winning.
			// Radius r gives size (r, r). Each Edge value is appended, so duplicates are kept.
			if( obj.Name == "BZNodeLevel" )
			{
				VOLevel_Node node = new VOLevel_Node();
				foreach( SFParser.SFValue sfValue in obj.ValueList )
				{
					string valueName = sfValue.Name;

					if( valueName == "Number" )
						node.ID = sfValue.ValueInt32;
					else if( valueName == "Point" )
						node.position = sfValue.ValueVector2;
					else if( valueName == "Radius" )
						node.size = new Vector2( sfValue.ValueSingle, sfValue.ValueSingle );
					else if( valueName == "Safe" )
						node.safe = sfValue.ValueBoolean;
					else if( valueName == "Hidden" )
						node.hidden = sfValue.ValueBoolean;
					else if( valueName == "Edge" )
					{
						node.edgeList.Add( sfValue.ValueInt32 );
					}
					else if( sfValue.Name == "Name" )
						node.name = sfValue.Value;
					else if( sfValue.Name == "Layer" )
						node.layer = sfValue.ValueInt32;
					else if( sfValue.Name == "Pos" )
						node.position = sfValue.ValueVector2;
					else if( sfValue.Name == "Size" )
						node.size = sfValue.ValueVector2;
				}
				listOfNodes.Add( node );
			}
		}
	}
}
