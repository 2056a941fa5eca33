/*
 * Keys a collection of object instances by each instance's ObjectID instead of its primary key,
 * and uses that same key for adding, membership tests and index lookup.
 */
namespace PanelDefinition
{
	internal class CChildInstances : CObjectInstances
	{
		public CChildInstances()
		{
		}
		public CChildInstances(IObjectDefinitions iObjDefs) : base()
		{
			this.CreateFromDefinitions(iObjDefs);
		}
		public override void Add(IObjectInstance value)
		{
			this.Add(value.ObjectID, value);
		}

		protected override bool Contains(IObjectInstance value)
		{
			return (ContainsKey(value.ObjectID));
		}
		protected override int IndexOf(IObjectInstance value)
		{
			return (IndexOfKey(value.ObjectID));
		}
	}
}
