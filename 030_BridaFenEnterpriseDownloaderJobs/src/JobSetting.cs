using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs
{
   /// <summary>
   /// Job settings are generic data elements used by a panel job.
   /// Each setting provides for a unique Identifier and an object value.
   /// 
   /// The indices that are used for each job settings element are designated by 
   /// the JOBSETTING_ID enumeration.
   /// </summary>
   public class JobSetting : IJobSetting
   {
      /// <summary>
      /// Its ordinal equals its position in JobSettings.RawData, because the RawData setter assigns
      /// IDs by index.
      /// </summary>
      private JOBSETTING_ID m_JobSettingID;
      private object m_Value;

      public JobSetting()
      {
      }

      public JOBSETTING_ID ID
      {
         get { return m_JobSettingID; }
         set { m_JobSettingID = value; }
      }

      public object Value
      {
         get { return m_Value; }
         set { m_Value = value; }
      }
   }
}
