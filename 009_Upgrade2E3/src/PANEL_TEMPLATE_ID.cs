/*
 * Names the E3 template ids used for each panel model. The three Simon3 versions share 9, so a
 * template id alone cannot tell them apart, and the values are not ordered by model.
 */
namespace Upgrade2E3
{
	public class PANEL_TEMPLATE_ID
	{
		public const int E3_Concord3_TemplateID = 1;
		public const int E3_Concord4_TemplateID = 2;
		public const int E3_Concord4Express_TemplateID = 5;
		public const int E3_Simon3V3_TemplateID = 9;
		/// <summary>
		/// Equal to the V3 and V5 values, so comparing template ids treats these models as one.
		/// </summary>
		public const int E3_Simon3V4_TemplateID = 9;
		public const int E3_Simon3V5_TemplateID = 9;
		public const int E3_Simon2_TemplateID = 13;
		public const int E3_Allegro_TemplateID = 15;
		public const int E3_ConcordExpress_TemplateID = 17;
		public const int E3_EuroConcord_TemplateID = 21;
		public const int E3_SimonXT_TemplateID = 23;
		public const int E3_SimonXTEMEA_TemplateID = 31;
		public const int E3_CareGard_TemplateID = 29;
		public const int E3_NX4_TemplateID = 112;
		public const int E3_NX4V2_TemplateID = 106;
		public const int E3_NX6_TemplateID = 110;
		public const int E3_NX6V2_TemplateID = 104;
		public const int E3_NX8_TemplateID = 108;
		public const int E3_NX8V2_TemplateID = 102;
		public const int E3_NX8E_TemplateID = 100;

		public PANEL_TEMPLATE_ID()
		{
		}
	}
}
