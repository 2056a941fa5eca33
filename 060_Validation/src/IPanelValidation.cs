using System;

using PanelDefinition;

using EDUIWorkflowInterfaces;

using System.Windows.Forms;

namespace Validation
{
	/// <summary>
	/// Contract for a screen validator; PanelTypeID lets the caller pick the validator matching a
	/// screen's type.
	/// </summary>
	public interface IPanelValidation
	{
		/// <summary>
		/// Identifies the screen type this validator serves; compared against a panel's type to
		/// choose the validator.
		/// </summary>
		string PanelTypeID { get; }

		/// <summary>
		/// Returns true if the Object's property values are valid
		/// </summary>
		bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors);
		/// <summary>
		/// Validates the details of the given Account.
		/// </summary>
		/// <param name="panelAccount"></param>
		void ValidateAccount(IPanelAccount panelAccount);


		/// <summary>
		/// Determines, on a Property level, whether the user has access 
		/// to edit the property or the user is only looking at the data.
		/// </summary>
		/// <param name="panelDetails"></param>

		void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights);
			


	}
}
