/*
 * Works out a panel type from the values held in m_PanelValues. Each read of PanelTypeInfo looks
 * up the "model" value and, for a recognised model, fills the one shared m_PanelTypeInfo object
 * with an ID and uses the "version" value as its revision. Assigning PanelTypeInfo ignores the
 * assigned value and only resets the held panel values.
 */
using System;
using BridaFen.Enterprise.Downloader.Panels;
using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    public class CA_PanelTypeResolver:IPanelTypeResolver
    {
       /// <summary>
       /// One instance is reused by every successful lookup, so an object returned earlier changes
       /// when a later lookup succeeds.
       /// </summary>
       protected IPanelTypeInfo m_PanelTypeInfo = new CPanelTypeInfo();
       protected IDeviceValues m_PanelValues = new Ats_PanelValues();

       #region IPanelTypeResolver Members

       public IPanelTypeInfo PanelTypeInfo
       {
           get
           {
               // Recomputed on every read, including each IsValid check; null when the values are
               // empty or the model is not recognised.
               return  CalculatePanelType(PanelValues);
           }
           set
           {
               // The assigned value is discarded, so assignment only clears the values that later
               // reads depend on.
               m_PanelValues.Reset();
           }
       }

       public IDeviceValues PanelValues
       {
           get { return m_PanelValues; }
       }

       public bool IsValid
       {
           get { return PanelTypeInfo != null ; }
       }

       public bool ValuesAreCompatible(IPanelTypeInfo panelType, IDeviceValues values)
       {
           throw new NotSupportedException();
       }

       #endregion
       protected IPanelTypeInfo  CalculatePanelType(IDeviceValues deviceVals)
       {
           IPanelTypeInfo result = null;
           if (!deviceVals.IsEmpty)
           {
               // A model that is not a string becomes null through `as`, matches no case and
               // leaves result null.
               switch (deviceVals["model"] as string)
               {
                   case "CC5":
                       m_PanelTypeInfo.ID = "320";
                       m_PanelTypeInfo.Revision = deviceVals["version"] as string;
                       result = m_PanelTypeInfo;
                       break;

                   // Both model strings map to the same ID.
                   case "AIO":
                   case "AIOUS":
                       m_PanelTypeInfo.ID = "310";
                       m_PanelTypeInfo.Revision = deviceVals["version"] as string;
                       result = m_PanelTypeInfo;
                       break;
               }
           }

           return result;
       }
    }
}
