using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;

namespace EDUI
{
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true)]
	[XmlRoot(Namespace = "", IsNullable = false)]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[Serializable()]
	[DebuggerStepThrough()]
	public class Sensors
	{

		private Sensor[] itemsField;

		[XmlElement("Sensor", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Sensor[] Items {
			get { return itemsField; }
			set { itemsField = value; }
		}
	}

	[DesignerCategory("code")]
	[XmlType(AnonymousType = true)]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[Serializable()]
	[DebuggerStepThrough()]
	public class Sensor
	{

		private string sensorNumberField;

		private string sensorIDField;

		private string sensorGroupField;

		private string sensorProgrammedField;

		private string x10UnitField;

		private string alarmInputField;

		private string token_1Field;

		private string token_2Field;

		private string token_3Field;

		private string token_4Field;

		private string token_5Field;

		private string token_6Field;

		private string token_7Field;

		private string token_8Field;

		private string token_9Field;

		private string token_10Field;

		private string token_11Field;

		private string token_12Field;

		private string token_13Field;

		private string token_14Field;

		private string token_15Field;

		private string token_16Field;

		[XmlAttribute()]
		public string SensorNumber {
			get { return sensorNumberField; }
			set { sensorNumberField = value; }
		}

		[XmlAttribute()]
		public string SensorID {
			get { return sensorIDField; }
			set { sensorIDField = value; }
		}

		[XmlAttribute()]
		public string SensorGroup {
			get { return sensorGroupField; }
			set { sensorGroupField = value; }
		}

		[XmlAttribute()]
		public string SensorProgrammed {
			get { return sensorProgrammedField; }
			set { sensorProgrammedField = value; }
		}

		[XmlAttribute()]
		public string X10Unit {
			get { return x10UnitField; }
			set { x10UnitField = value; }
		}

		[XmlAttribute()]
		public string AlarmInput {
			get { return alarmInputField; }
			set { alarmInputField = value; }
		}

		[XmlAttribute()]
		public string Token_1 {
			get { return token_1Field; }
			set { token_1Field = value; }
		}

		[XmlAttribute()]
		public string Token_2 {
			get { return token_2Field; }
			set { token_2Field = value; }
		}

		[XmlAttribute()]
		public string Token_3 {
			get { return token_3Field; }
			set { token_3Field = value; }
		}

		[XmlAttribute()]
		public string Token_4 {
			get { return token_4Field; }
			set { token_4Field = value; }
		}

		[XmlAttribute()]
		public string Token_5 {
			get { return token_5Field; }
			set { token_5Field = value; }
		}

		[XmlAttribute()]
		public string Token_6 {
			get { return token_6Field; }
			set { token_6Field = value; }
		}

		[XmlAttribute()]
		public string Token_7 {
			get { return token_7Field; }
			set { token_7Field = value; }
		}

		[XmlAttribute()]
		public string Token_8 {
			get { return token_8Field; }
			set { token_8Field = value; }
		}

		[XmlAttribute()]
		public string Token_9 {
			get { return token_9Field; }
			set { token_9Field = value; }
		}

		[XmlAttribute()]
		public string Token_10 {
			get { return token_10Field; }
			set { token_10Field = value; }
		}

		[XmlAttribute()]
		public string Token_11 {
			get { return token_11Field; }
			set { token_11Field = value; }
		}

		[XmlAttribute()]
		public string Token_12 {
			get { return token_12Field; }
			set { token_12Field = value; }
		}

		[XmlAttribute()]
		public string Token_13 {
			get { return token_13Field; }
			set { token_13Field = value; }
		}

		[XmlAttribute()]
		public string Token_14 {
			get { return token_14Field; }
			set { token_14Field = value; }
		}

		[XmlAttribute()]
		public string Token_15 {
			get { return token_15Field; }
			set { token_15Field = value; }
		}

		[XmlAttribute()]
		public string Token_16 {
			get { return token_16Field; }
			set { token_16Field = value; }
		}
	}
}
