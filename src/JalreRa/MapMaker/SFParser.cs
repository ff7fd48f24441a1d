namespace MiroLor.JalreRa.MapMaker
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Xml;

	using UnityEngine;

	/// <summary>
	/// Reader of the old XML level assets. Every element under the root that holds elements is an
	/// object: its leaf elements are its values, in file order (a name may repeat), and the object
	/// callback gets it once they are read. A leaf element right under the root is a loose value
	/// and goes to the value callback. For example:
	/// <code>
	/// &lt;Level&gt;
	///   &lt;BZNodeLevel&gt;
	///     &lt;Number&gt;0&lt;/Number&gt; &lt;Layer&gt;1&lt;/Layer&gt; &lt;Pos&gt;-320 40&lt;/Pos&gt; &lt;Size&gt;12 12&lt;/Size&gt;
	///     &lt;Safe&gt;false&lt;/Safe&gt; &lt;Hidden&gt;false&lt;/Hidden&gt; &lt;Edge&gt;1&lt;/Edge&gt; &lt;Edge&gt;2&lt;/Edge&gt;
	///   &lt;/BZNodeLevel&gt;
	/// &lt;/Level&gt;
	/// </code>
	/// </summary>
	public class SFParser
	{
		public class SFValue
		{
			public string Name;
			public string Value;

			public int ValueInt32
			{
				get { return int.Parse( Value, NumberStyles.Integer, CultureInfo.InvariantCulture ); }
			}

			public float ValueSingle
			{
				get { return ToSingle( Value ); }
			}

			/// <summary>
			/// "true" or "false" (any case), or a number: non-zero is true.
			/// </summary>
			public bool ValueBoolean
			{
				get
				{
					bool result;
					return bool.TryParse( Value, out result ) ? result : ValueSingle != 0f;
				}
			}

			/// <summary>
			/// Two numbers split by a space or a comma: "10 20", "10, 20".
			/// </summary>
			public Vector2 ValueVector2
			{
				get
				{
					string[] parts = Value.Split( new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries );
					return new Vector2( ToSingle( parts[ 0 ] ), ToSingle( parts[ 1 ] ));
				}
			}

			/// <summary>
			/// A number in the invariant culture.
			/// </summary>
			private static float ToSingle( string text )
			{
				return float.Parse( text, NumberStyles.Float, CultureInfo.InvariantCulture );
			}
		}

		public class SFObject
		{
			public string Name;
			public List< SFValue > ValueList = new List< SFValue >();
		}

		//---------------------------------

		public void LoadXML( string xml, Action< SFObject > onObject, Action< SFValue > onValue )
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml( xml );

			foreach( XmlNode node in document.DocumentElement.ChildNodes )
			{
				XmlElement element = node as XmlElement;
				if( element == null )
					continue;

				if( IsLeaf( element ))
				{
					if( onValue != null )
						onValue( ToValue( element ));
				}
				else
				{
					ReadObject( element, onObject );
				}
			}
		}

		//---------------------------------

		private void ReadObject( XmlElement element, Action< SFObject > onObject )
		{
			SFObject obj = new SFObject();
			obj.Name = element.Name;

			foreach( XmlNode node in element.ChildNodes )
			{
				XmlElement child = node as XmlElement;
				if( child == null )
					continue;

				// An object inside an object is reported on its own, before its owner.
				if( IsLeaf( child ))
					obj.ValueList.Add( ToValue( child ));
				else
					ReadObject( child, onObject );
			}

			if( onObject != null )
				onObject( obj );
		}

		private static bool IsLeaf( XmlElement element )
		{
			foreach( XmlNode node in element.ChildNodes )
			{
				if( node is XmlElement )
					return false;
			}
			return true;
		}

		private static SFValue ToValue( XmlElement element )
		{
			SFValue value = new SFValue();
			value.Name = element.Name;
			value.Value = element.InnerText.Trim();
			return value;
		}
	}
}
