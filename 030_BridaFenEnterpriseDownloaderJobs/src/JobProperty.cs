using System;

using CommonTools.Collections;
using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Jobs
{
   /// <summary>
   /// JobProperty is a property object used by panel device jobs .  It contains device-specific information
   /// regarding the execution of a job.
   /// 
   /// Job Properties can be Protected, which means that they should not be overwritten if 
   /// the job type already has a value for a property with the same key.
   /// </summary>
   public class JobProperty : IJobProperty
   {       
      /// <summary>
      /// Defaults are NO_ACTION, not protected and not verified.
      /// </summary>
      public JobProperty(string PropStringID, object Value) : this(PropStringID, Value, RemotingJobServer.PROPERTYACTION.NO_ACTION, false, false) { }
      
      public JobProperty(string PropStringID, object Value, RemotingJobServer.PROPERTYACTION action) : this(PropStringID, Value, action, false, false) { }
      
      public JobProperty(string PropStringID, object Value, RemotingJobServer.PROPERTYACTION action, bool isProtected) : this(PropStringID, Value, action, isProtected, false) { }

      string m_Key = "";
      object m_Value;
      RemotingJobServer.PROPERTYACTION m_Action = RemotingJobServer.PROPERTYACTION.NO_ACTION;
      bool m_IsProtected = false;
      bool m_IsVerified = false;

      public JobProperty(string PropStringID, object Value, RemotingJobServer.PROPERTYACTION action, bool isProtected, bool isVerified) 
      {
         m_Key = PropStringID;
         m_Value = Value;
         m_Action = action;
         m_IsProtected = isProtected;
         m_IsVerified = isVerified;
      }

      /// <summary>
      /// Copies every field. Value is copied as a reference, so a reference-type value is shared
      /// with the source.
      /// </summary>
      public JobProperty(JobProperty Prop)
      {
         m_Key = Prop.Key;
         m_Value = Prop.Value;
         m_Action = Prop.Action;
         m_IsProtected = Prop.IsProtected;
         m_IsVerified = Prop.IsVerified;
      }

      public RemotingJobServer.PROPERTYACTION Action
      {
         get { return m_Action; }
         set { m_Action = value; }
      }

      public bool IsProtected
      {
         get { return m_IsProtected; }
         set { m_IsProtected = value; }
      }

      public bool IsVerified
      {
         get { return m_IsVerified; }
         set { m_IsVerified = value; }
      }

      public string Key
      {
         get { return m_Key; }
      }

      public object Value
      {
         get { return m_Value; }
         set { m_Value = value; }
      }

      #region ICloneable Members
      /// <summary>
      /// Returns a JobProperty built by the copy constructor, so Clone is only as deep as that
      /// copy.
      /// </summary>
      public object Clone()
      {
         return new JobProperty(this);
      }
      #endregion
   }
}
