/*
 * Converts one sensor's values between panel and database form and adds a quick-supervision value
 * to the inherited sensor. Toward the database, it translates the type and partition, merges the
 * RF encryption key and copies any error found in the checked fields into the sensor's error code.
 * It blanks the sensor when a string ID is blank or its programming data is missing, mistyped,
 * unprogrammed or rejected. Toward the panel, it blanks unprogrammed or unparsable sensors, then
 * splits the key and translates the type and partition back through ConcordBytePartition.
 */
using System;
using CommonTools;
using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    public class Concord4Sensor:ConcordSensor
    {
        protected object m_QuickSupervision;

        public Concord4Sensor()
        {
            m_QuickSupervision = null;
        }

        public object QuickSupervision
        {
            get { return m_QuickSupervision; }
            set { m_QuickSupervision = value; }
        }

        /// <summary>
        /// Implemented to convert Panel Sensor Values to
        /// Database Values.
        /// </summary>
        public override void ConvertSensorPanelValuesToDatabaseValues()
        {
            ConvertPanelSensorTypeToDBSensorType();

            // be sure partitions shows all of them and not just A(1) and None(0)
            if (Partition is byte)
            {
                // The database holds the partition index, so a panel byte of 4 becomes 3 and 255
                // becomes 0.
                byte tempVal = Convert.ToByte(Partition);
                ConcordBytePartition.CalculatePartitionForDB(ref tempVal);
                Partition = tempVal;
            }
            else if (VariantTools.VariantIsSerializableError(Partition))
            {
                AssignErrorCode(Partition);
            }

            // need to merge out the encryption key
            MergeRFEncryptionKey();

            if (VariantTools.VariantIsSerializableError(KeyFob))
                AssignErrorCode(KeyFob);

            if (VariantTools.VariantIsSerializableError(Bypassed))
                AssignErrorCode(Bypassed);

            if(VariantTools.VariantIsSerializableError(TwoWayDownload))
                AssignErrorCode(TwoWayDownload);

            if(VariantTools.VariantIsSerializableError(NormalOpen))
                AssignErrorCode(NormalOpen);

            if(VariantTools.VariantIsSerializableError(Group))
                AssignErrorCode(Group);

            // Each of the inherited per-partition keychain slots is checked in turn, and each
            // error found is passed to AssignErrorCode.
            for(var partitionIndex = 0;partitionIndex < PartitionCount;partitionIndex++)
            {
                if(VariantTools.VariantIsSerializableError(KeychainTPPartitions[partitionIndex]))
                    AssignErrorCode(KeychainTPPartitions[partitionIndex]);
            }

            // A non-string ID skips all checks below and keeps the values converted so far.
            if (SensorID is string)
            {
                if (VariantTools.VariantIsBlankString(SensorID))
                {
                    SetToBlankDBSensor();
                    return;
                }
                else if((SensorType != null) && (RFEncryptionKey != null))
                {
                    // When any of the three is an error, only the first in the order
                    // ExtendedDevice, DeviceType, Programmed is recorded, and the sensor is not
                    // blanked.
                    if((!VariantTools.VariantIsSerializableError(ExtendedDevice)) &&
                        (!VariantTools.VariantIsSerializableError(DeviceType))    &&
                        (!VariantTools.VariantIsSerializableError(Programmed)))
                    {
                        if((ExtendedDevice is bool) &&
                            (DeviceType is string) &&
                            (Programmed is bool))
                        {
                            // Only a programmed sensor whose database ID calculation succeeds
                            // keeps its data; every other typed case is blanked.
                            if(Convert.ToBoolean(Programmed))
                            {
                                if(!CalculateSensorIDForDatabase())
                                {
                                    SetToBlankDBSensor();
                                    return;    
                                }
                            }
                            else
                            {
                                SetToBlankDBSensor();    
                                return;    
                            }
                        }
                        else
                        {
                            SetToBlankDBSensor();    
                            return;    
                        }
                    }
                    else
                    {
                        if(VariantTools.VariantIsSerializableError(ExtendedDevice))
                            AssignErrorCode(ExtendedDevice);
                        else if (VariantTools.VariantIsSerializableError(DeviceType))
                            AssignErrorCode(DeviceType);
                        else
                            AssignErrorCode(Programmed);

                        return;
                    }
                }
                else
                {
                    SetToBlankDBSensor();    
                    return;
                }
            }
        }

        /// <summary> 
        /// Convert Database Sensor values into the corresponding panel values.
        /// </summary>
        public override void ConvertSensorDatabaseValuesToPanelValues()
        {
            // if the sensor is not programmed ignore everything
            if (SensorType is byte && Programmed is bool)
            {
                // Checked only when both fields have the expected types; otherwise the sensor
                // keeps its values.
                if(!Convert.ToBoolean(Programmed))
                    SetToBlankPanelSensor();
                else if(!ParseSensorIDFromDatabase())
                    SetToBlankPanelSensor();
            }

            // These steps run even after blanking, so a blanked sensor still has its key, type and
            // partition converted.
            DivideRFEncryptionKey();
            ConvertDBSensorTypeToPanelSensorType();

            if (Partition is byte)
            {
                byte tempVal = Convert.ToByte(Partition);
                // Index 3 becomes byte 4; index 0 and any value with no key both become 255.
                ConcordBytePartition.CalculatePartitionForPanel(ref tempVal);
                Partition = tempVal;
            }
        }
    }
}
