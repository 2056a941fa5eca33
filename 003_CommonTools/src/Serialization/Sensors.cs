using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace CommonTools.Serialization
{
	/// <summary>
	/// Functions to allow system sensors to be read from a generic, xml based structure into a more controlled 
	/// set of objects for preparation for upload to alarm panel.
	/// </summary>
	[Serializable(), XmlRoot(Namespace = "", ElementName = "Sensors")]
	public class Sensors : List<Sensor>
	{}
	
	[Serializable()]
	[XmlInclude(typeof(AllegroSensor))]
	[XmlInclude(typeof(CaregardSensor))]
	[XmlInclude(typeof(ConcordSensor))]
	[XmlInclude(typeof(Concord4Sensor))]
	[XmlInclude(typeof(ConcordExpSensor))]
	[XmlInclude(typeof(EuroConcordSensor))]
	[XmlInclude(typeof(SimonSensor))]
	[XmlInclude(typeof(SimonXTEMEASensor))]
	public class Sensor 
	{
		public int SensorNumber;
		public string SensorID;
		public bool Programmed;
		public string Type;
		/// <summary>
		/// Shared by every sensor subtype, so a panel that has no groups still writes this element,
		/// defaulting to 0.
		/// </summary>
		public int Group;	//wrls
	}	
	[Serializable(), XmlRoot("Sensor")]
	public class AllegroSensor : Sensor 
	{
		public bool NormallyClosed;
	}
	[Serializable(), XmlRoot("Sensor")]
	public class CaregardSensor : Sensor
	{
		public string Function;
	}
	[Serializable(), XmlRoot("Sensor")]
	public class ConcordSensor : Sensor 
	{
		public int Partition;
		public string NormalState;
		public bool Encrypted;		
	}
	[Serializable(), XmlRoot("Sensor")]
	public class Concord4Sensor : ConcordSensor
	{
		public bool Bypassed;
		public bool Keyfob;
	}
	[Serializable(), XmlRoot("Sensor")]
	public class ConcordExpSensor : Sensor
	{
		public string NormalState;
		public bool Encrypted;
	}
	/// <summary>
	/// These redeclare the inherited ConcordSensor fields and pass through to them, so code holding a
	/// ConcordSensor reference and code holding a EuroConcordSensor reference reach the same
	/// fields.
	/// </summary>
	[Serializable(), XmlRoot("Sensor")]
	public class EuroConcordSensor : ConcordSensor
	{
		public new string NormalState { get { return base.NormalState; } set { base.NormalState = value; } }
		public new bool Encrypted { get { return base.Encrypted; } set { base.Encrypted = value; } }
	}
	[Serializable(), XmlRoot("Sensor")]
	public class SimonSensor : Sensor
	{
		public string X10Unit;
	}
	[Serializable(), XmlRoot("Sensor")]
	public class SimonXTEMEASensor : SimonSensor
	{
		public string AlarmInput;
	}
	[Serializable(), XmlRoot(Namespace = "", ElementName = "SensorText")]
	public class SensorText
	{
		[XmlAttribute()]
		public string AccountNumber;
		/// <summary>
		/// Each item is written as a repeated Sensor element straight under SensorText, with no
		/// wrapping list element.
		/// </summary>
		[XmlElement("Sensor")]
		public List<SensorTextItem> Items = new List<SensorTextItem>();
	}

	[Serializable(), XmlRoot(Namespace = "", ElementName = "Sensor")]
	public class SensorTextItem
	{
		[XmlAttribute()]
		public int SensorNumber;
		/// <summary>
		/// Each token becomes its own Token element; TokenNumber is an attribute and Text is the
		/// element body.
		/// </summary>
		[XmlElement(ElementName = "Token")]
		public List<Token> Token = new List<Token>();
	}
	[Serializable()]
	public class Token
	{
		[XmlAttribute()]
		public int TokenNumber;
		[XmlText()]
		public string Text;
	}
}
