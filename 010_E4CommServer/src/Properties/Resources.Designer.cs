namespace E4CommServer.Properties
{
	/// <summary>
	/// Strongly typed access to the images in Properties/Resources.resx.
	/// </summary>
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal Resources()
		{
		}

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("E4CommServer.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static global::System.Drawing.Bitmap _109_AllAnnotations_Help_16x16_72
		{
			get
			{
				return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("_109_AllAnnotations_Help_16x16_72")));
			}
		}
	}
}
