/*
 * Picks a job parser class by device type ID and creates it by reflection. A panel job supplies
 * the type from its session settings. Database job data supplies it by loading its raw settings
 * into a temporary JobSettings and reading the panel type. Both paths use the same ID-to-class
 * table. An unlisted ID, or a class name that cannot be resolved, yields the base JobParser, and a
 * null ID yields null. Module parsers use a separate table whose unmatched IDs map to
 * NXModuleJobParser; there a class that cannot be resolved yields null rather than a fallback.
 */
using System;
using RemotingJobServer;
namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Creates job parsers for panel and module device types.
	/// </summary>
	public class JobParserFactory
	{
		public JobParserFactory()
		{
		}

		/// <summary>
		/// Create a Job Parser object.
		/// </summary>
		/// <param name="job">Panel job for job parser.</param>
		[CLSCompliant( false )]
		public static IJobParser CreateJobParser( IPanelJob job )
		{
			return JobParserFactory.GetJobParser( job );
		}

		[CLSCompliant( false )]
		public static IJobParser CreateJobParser( JobData jobData )
		{
			IJobParser parser = null;

			if ( jobData != null )
			{
				// Settings that aren't a variant array give null; null jobData also gives null,
				// because parser stays unset.
				if ( !VariantTools.VariantIsVariantArray( jobData.Settings ) )
				{
					return null;
				}
				IJobSettings jobSettings = new JobSettings();
				jobSettings.RawData = jobData.Settings;

				parser = JobParserFactory.GetJobParser( jobSettings.PanelType.ID );
			}
			return parser;
		}

		private static IJobParser GetJobParser( IPanelJob job )
		{
			string className = "";
			// The type is read through SessionInfo.Settings.PanelID, so the job must carry session
			// info; e.g. type "70" selects Concord4JobParser.
			string deviceTypeId = job.SessionInfo.Settings.PanelID.Type.ID;
			if ( deviceTypeId == null )
			{
				return null;
			}
			switch ( deviceTypeId )
			{
				case "1":
					className = "Simon2JobParser"; break;
			case "2":
				className = "ConcordExpJobParser"; break;
			case "5":
				className = "AllegroJobParser"; break;
			case "6":
				className = "Concord3JobParser"; break;
			case "50":
				className = "SimonXTJobParser"; break;
			case "51":
				className = "SimonXTEMEAJobParser"; break;
			case "65":
				className = "CareGardJobParser"; break;
			case "70":
				className = "Concord4JobParser"; break;
			case "80":
				className = "Concord4ExpJobParser"; break;
			case "83":
				// Type "83" maps to the same class name here as in the string overload below,
				// so the session path and the database path choose the same parser.
				className = "EuroConcord15JobParser"; break;
			case "90":
				className = "Simon3JobParser"; break;
			case "103":
				className = "NX8EJobParser"; break;
			case "110":
				className = "NX8V2JobParser"; break;
			case "115":
				className = "NX6V2JobParser"; break;
			case "120":
				className = "NX4V2JobParser"; break;
			case "125":
				className = "NX8JobParser"; break;
			case "130":
				className = "NX6JobParser"; break;
			case "135":
				className = "NX4JobParser"; break;
			case "140":
				className = "NX10JobParser"; break;
			default :
				break;
            }
			IJobParser retval = null;
			Type panelClassType = null;
			// Unlisted IDs leave className empty, which skips the reflection lookup and falls
			// through to the base parser.
			if (className.Length > 0)
			{
				// Type.GetType with a name that lacks an assembly searches only the calling
				// assembly and mscorlib, so parser classes must live in this assembly under this
				// namespace.
				panelClassType = Type.GetType("BridaFen.Enterprise.Downloader.Jobs.JobParser." + className);
			}

			if (panelClassType != null)
			{
				//This dynamically instantiates the job parser by its class name.
				retval = (IJobParser)Activator.CreateInstance(panelClassType);
			}
			else
			{
				retval = new JobParser();
			}

			return retval;
		}

		/// <summary>
		/// Keyed directly by the type ID read from stored settings; otherwise the same table and
		/// fallback as the job overload.
		/// </summary>
		private static IJobParser GetJobParser( string deviceTypeID )
		{
			string className = "";
			if ( deviceTypeID == null )
			{
				return null;
			}
			switch ( deviceTypeID )
			{
				case "1":
					className = "Simon2JobParser"; break;
			case "2":
				className = "ConcordExpJobParser"; break;
			case "5":
				className = "AllegroJobParser"; break;
			case "6":
				className = "Concord3JobParser"; break;
			case "50":
				className = "SimonXTJobParser"; break;
			case "51":
				className = "SimonXTEMEAJobParser"; break;
			case "65":
				className = "CareGardJobParser"; break;
			case "70":
				className = "Concord4JobParser"; break;
			case "80":
				className = "Concord4ExpJobParser"; break;
			case "83":
				className = "EuroConcord15JobParser"; break;
			case "90":
				className = "Simon3JobParser"; break;
			case "103":
				className = "NX8EJobParser"; break;
			case "110":
				className = "NX8V2JobParser"; break;
			case "115":
				className = "NX6V2JobParser"; break;
			case "120":
				className = "NX4V2JobParser"; break;
			case "125":
				className = "NX8JobParser"; break;
			case "130":
				className = "NX6JobParser"; break;
			case "135":
				className = "NX4JobParser"; break;
			case "140":
				className = "NX10JobParser"; break;
			default :
				break;
            }
			IJobParser retval = null;
			Type panelClassType = null;
			if (className.Length > 0)
			{
				panelClassType = Type.GetType("BridaFen.Enterprise.Downloader.Jobs.JobParser." + className);
			}

			if (panelClassType != null)
			{
				//This dynamically instantiates the job parser by its class name.
				retval = (IJobParser)Activator.CreateInstance(panelClassType);
			}
			else
			{
				retval = new JobParser();
			}

			return retval;
		}

		[CLSCompliant( false )]
		public static INXModuleJobParser CreateModuleJobParser( string deviceTypeID )
		{
			INXModuleJobParser jobInfo = null;
			string className = GetModuleParserName( deviceTypeID );
			// An empty or unmatched name is impossible here, because GetModuleParserName always
			// returns a name; a class that doesn't exist gives a null type, and the method then
			// returns null.
			Type t = Type.GetType( "BridaFen.Enterprise.Downloader.Jobs.JobParser." + className );
			if ( t != null )
			{
				// The cast throws InvalidCastException if the resolved class doesn't implement
				// INXModuleJobParser.
				jobInfo = (INXModuleJobParser)Activator.CreateInstance( t );
			}
			return jobInfo;
		}

		private static string GetModuleParserName( string deviceTypeID )
		{
			// Several IDs share a parser, e.g. "212" and "222" both give NX148EJobParser; any
			// other ID, null included, gives NXModuleJobParser.
			switch ( deviceTypeID )
			{
				case "201":
					return "NX408EJobParser";
				case "205":
					return "NX416EJobParser";
				case "206":
					return "NX448EJobParser";
				case "211":
					return "NX590EJobParser";
				case "212":
				case "222":
					return "NX148EJobParser";
				case "213":
					return "NX540EJobParser";
				case "218":
					return "NX584JobParser";
				case "219":
				case "220":
					return "NX1048JobParser";
				case "240":
					return "NX848JobParser";
				default:
					return "NXModuleJobParser";
			}
		}
	}
}
