/*
 * Maps one partition's settings between named record fields and dotted path keys built from the
 * partition index. The constructor fixes the index and passes the labels "DBObjConfigPartition"
 * and "PART" to the generic base. SaveToRecord pairs each record field name with a path of the
 * form 310.15(index).N through SafeSetRecordProperty. SaveToDmapProperties reads the same field
 * names back from Response, stores each value under the matching path through SafeSetProperty,
 * then stamps ActionResult on every entry of the given dictionary. The two methods list the same
 * name and path pairs in the same order, so a field added or renumbered in one must be changed in
 * the other.
 */
using System.Collections.Generic;
using BridaFen.Enterprise.Downloader.DeviceData;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    /// <summary>
    /// One instance covers one partition, and the inherited Index is the only thing that varies the
    /// generated paths, so two instances built with the same index produce identical keys.
    /// </summary>
    internal class DBObjConfigPartition : DBObjConfigGeneric
    {
        /// <summary>
        /// The index goes to the base unchanged and is not range-checked here, so any value,
        /// including zero or a negative one, simply appears inside the parentheses of every path;
        /// index 0 gives 310.15(0).1 for the name field.
        /// </summary>
        public DBObjConfigPartition(int index) : base(index, "DBObjConfigPartition", "PART") { }

        /// <summary>
        /// Each call pairs one record field name with one path string built for this partition. For
        /// Index 2 the first call pairs PrtName with 310.15(2).1 and the last pairs
        /// PrtFaultWarningSleepTimeStart with 310.15(2).24. The strings are rebuilt with
        /// string.Format on every call rather than stored.
        /// </summary>
        public override void SaveToRecord(Ace.IMessage record)
        {
            SafeSetRecordProperty(record, "PrtName", string.Format("310.15({0}).1", Index));
            SafeSetRecordProperty(record, "PrtExitTime", string.Format("310.15({0}).2", Index));
            SafeSetRecordProperty(record, "PrtExitRestart", string.Format("310.15({0}).3", Index));
            SafeSetRecordProperty(record, "PrtUnvacatedPremises", string.Format("310.15({0}).4", Index));
            SafeSetRecordProperty(record, "PrtEntryDelayTime", string.Format("310.15({0}).5", Index));
            SafeSetRecordProperty(record, "PrtAlarmRetrigger", string.Format("310.15({0}).6", Index));
            // The path sub-keys jump from 6 to 9 at this point, and sub-keys 7 and 8 are paired
            // with no field in either method.
            SafeSetRecordProperty(record, "PrtAbortAnnunciation", string.Format("310.15({0}).9", Index));
            SafeSetRecordProperty(record, "PrtCancelAnnunciation", string.Format("310.15({0}).10", Index));
            SafeSetRecordProperty(record, "PrtVoiceIndication", string.Format("310.15({0}).11", Index));
            SafeSetRecordProperty(record, "PrtAutoArmWarningTime", string.Format("310.15({0}).12", Index));
            SafeSetRecordProperty(record, "PrtAutoArmUserRetry", string.Format("310.15({0}).13", Index));
            SafeSetRecordProperty(record, "PrtAutoArmFaultRetry", string.Format("310.15({0}).14", Index));
            SafeSetRecordProperty(record, "PrtAutoArmSilent", string.Format("310.15({0}).15", Index));
            SafeSetRecordProperty(record, "PrtFaultWarning", string.Format("310.15({0}).16", Index));
            SafeSetRecordProperty(record, "PrtFaultWarningInhibitTime", string.Format("310.15({0}).17", Index));
            SafeSetRecordProperty(record, "PrtNoUsageReport", string.Format("310.15({0}).18", Index));
            SafeSetRecordProperty(record, "PrtNoUsagePeriod", string.Format("310.15({0}).19", Index));
            SafeSetRecordProperty(record, "PrtNoActivityReport", string.Format("310.15({0}).20", Index));
            SafeSetRecordProperty(record, "PrtNoActivityPeriod", string.Format("310.15({0}).21", Index));
            // Fail-to-close settings nest one level deeper. Sub-key 22.1 is the group-level report
            // flag, and 22.2.k.m covers seven time slots, where k from 1 to 7 matches the [k]
            // index in the field name and m is 1 for the report flag, 2 for close end and 3 for
            // open begin. For example, [4].PrtFailToCloseTimeCloseEnd maps to 22.2.4.2.
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseReport", string.Format("310.15({0}).22.1", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[1].PrtFailToCloseReport", string.Format("310.15({0}).22.2.1.1", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[1].PrtFailToCloseTimeCloseEnd", string.Format("310.15({0}).22.2.1.2", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[1].PrtFailToCloseTimeOpenBeg", string.Format("310.15({0}).22.2.1.3", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[2].PrtFailToCloseReport", string.Format("310.15({0}).22.2.2.1", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[2].PrtFailToCloseTimeCloseEnd", string.Format("310.15({0}).22.2.2.2", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[2].PrtFailToCloseTimeOpenBeg", string.Format("310.15({0}).22.2.2.3", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[3].PrtFailToCloseReport", string.Format("310.15({0}).22.2.3.1", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[3].PrtFailToCloseTimeCloseEnd", string.Format("310.15({0}).22.2.3.2", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[3].PrtFailToCloseTimeOpenBeg", string.Format("310.15({0}).22.2.3.3", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[4].PrtFailToCloseReport", string.Format("310.15({0}).22.2.4.1", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[4].PrtFailToCloseTimeCloseEnd", string.Format("310.15({0}).22.2.4.2", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[4].PrtFailToCloseTimeOpenBeg", string.Format("310.15({0}).22.2.4.3", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[5].PrtFailToCloseReport", string.Format("310.15({0}).22.2.5.1", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[5].PrtFailToCloseTimeCloseEnd", string.Format("310.15({0}).22.2.5.2", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[5].PrtFailToCloseTimeOpenBeg", string.Format("310.15({0}).22.2.5.3", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[6].PrtFailToCloseReport", string.Format("310.15({0}).22.2.6.1", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[6].PrtFailToCloseTimeCloseEnd", string.Format("310.15({0}).22.2.6.2", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[6].PrtFailToCloseTimeOpenBeg", string.Format("310.15({0}).22.2.6.3", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[7].PrtFailToCloseReport", string.Format("310.15({0}).22.2.7.1", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[7].PrtFailToCloseTimeCloseEnd", string.Format("310.15({0}).22.2.7.2", Index));
            SafeSetRecordProperty(record, "PrtFailToCloseCfg.PrtFailToCloseTime[7].PrtFailToCloseTimeOpenBeg", string.Format("310.15({0}).22.2.7.3", Index));
            // After the nested group the flat numbering resumes at 23 and 24 for the two
            // sleep-time fields.
            SafeSetRecordProperty(record, "PrtFaultWarningSleepTime", string.Format("310.15({0}).23", Index));
            SafeSetRecordProperty(record, "PrtFaultWarningSleepTimeStart", string.Format("310.15({0}).24", Index));
        }

        /// <summary>
        /// Reads values back from Response under the same field names SaveToRecord pairs with
        /// paths, and writes each one under its path for this Index. The dictionary argument is
        /// used only by the final loop, not by the SafeSetProperty calls.
        /// </summary>
        public override void SaveToDmapProperties(Dictionary<string, IProcedureDeviceProperty> properties)
        {
            // Response is read once into a local, so every GetProperty call below works on the one
            // reference obtained here.
            var response = Response;
            // Each GetProperty call passes a literal after the field name, and the literal's type
            // varies by field: an empty string here, int values such as 45 and 30 for the times,
            // and false for the flags. Keep each literal's type when editing its value, since the
            // type the compiler sees for the argument changes if the literal changes.
            SafeSetProperty(string.Format("310.15({0}).1", Index), response.GetProperty("PrtName", ""));
            SafeSetProperty(string.Format("310.15({0}).2", Index), response.GetProperty("PrtExitTime", 45));
            SafeSetProperty(string.Format("310.15({0}).3", Index), response.GetProperty("PrtExitRestart", false));
            SafeSetProperty(string.Format("310.15({0}).4", Index), response.GetProperty("PrtUnvacatedPremises", false));
            SafeSetProperty(string.Format("310.15({0}).5", Index), response.GetProperty("PrtEntryDelayTime", 30));
            SafeSetProperty(string.Format("310.15({0}).6", Index), response.GetProperty("PrtAlarmRetrigger", false));
            SafeSetProperty(string.Format("310.15({0}).9", Index), response.GetProperty("PrtAbortAnnunciation", false));
            SafeSetProperty(string.Format("310.15({0}).10", Index), response.GetProperty("PrtCancelAnnunciation", false));
            SafeSetProperty(string.Format("310.15({0}).11", Index), response.GetProperty("PrtVoiceIndication", false));
            SafeSetProperty(string.Format("310.15({0}).12", Index), response.GetProperty("PrtAutoArmWarningTime", 1));
            // The (byte) casts make these two literals byte values. Without the cast they would be
            // int, like the other numeric literals in this method.
            SafeSetProperty(string.Format("310.15({0}).13", Index), response.GetProperty("PrtAutoArmUserRetry", (byte)0));
            SafeSetProperty(string.Format("310.15({0}).14", Index), response.GetProperty("PrtAutoArmFaultRetry", (byte)0));
            SafeSetProperty(string.Format("310.15({0}).15", Index), response.GetProperty("PrtAutoArmSilent", false));
            SafeSetProperty(string.Format("310.15({0}).16", Index), response.GetProperty("PrtFaultWarning", false));
            SafeSetProperty(string.Format("310.15({0}).17", Index), response.GetProperty("PrtFaultWarningInhibitTime", 0));
            SafeSetProperty(string.Format("310.15({0}).18", Index), response.GetProperty("PrtNoUsageReport", false));
            SafeSetProperty(string.Format("310.15({0}).19", Index), response.GetProperty("PrtNoUsagePeriod", 2));
            SafeSetProperty(string.Format("310.15({0}).20", Index), response.GetProperty("PrtNoActivityReport", false));
            SafeSetProperty(string.Format("310.15({0}).21", Index), response.GetProperty("PrtNoActivityPeriod", 2));
            // The group-level flag at 22.1 is read before the seven slots, in the same order
            // SaveToRecord lists them, and each slot contributes three calls in the order report,
            // close end, open begin.
            SafeSetProperty(string.Format("310.15({0}).22.1", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseReport", false));
            SafeSetProperty(string.Format("310.15({0}).22.2.1.1", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[1].PrtFailToCloseReport", false));
            SafeSetProperty(string.Format("310.15({0}).22.2.1.2", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[1].PrtFailToCloseTimeCloseEnd", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.1.3", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[1].PrtFailToCloseTimeOpenBeg", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.2.1", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[2].PrtFailToCloseReport", false));
            SafeSetProperty(string.Format("310.15({0}).22.2.2.2", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[2].PrtFailToCloseTimeCloseEnd", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.2.3", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[2].PrtFailToCloseTimeOpenBeg", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.3.1", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[3].PrtFailToCloseReport", false));
            SafeSetProperty(string.Format("310.15({0}).22.2.3.2", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[3].PrtFailToCloseTimeCloseEnd", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.3.3", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[3].PrtFailToCloseTimeOpenBeg", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.4.1", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[4].PrtFailToCloseReport", false));
            SafeSetProperty(string.Format("310.15({0}).22.2.4.2", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[4].PrtFailToCloseTimeCloseEnd", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.4.3", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[4].PrtFailToCloseTimeOpenBeg", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.5.1", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[5].PrtFailToCloseReport", false));
            SafeSetProperty(string.Format("310.15({0}).22.2.5.2", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[5].PrtFailToCloseTimeCloseEnd", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.5.3", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[5].PrtFailToCloseTimeOpenBeg", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.6.1", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[6].PrtFailToCloseReport", false));
            SafeSetProperty(string.Format("310.15({0}).22.2.6.2", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[6].PrtFailToCloseTimeCloseEnd", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.6.3", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[6].PrtFailToCloseTimeOpenBeg", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.7.1", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[7].PrtFailToCloseReport", false));
            SafeSetProperty(string.Format("310.15({0}).22.2.7.2", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[7].PrtFailToCloseTimeCloseEnd", 0));
            SafeSetProperty(string.Format("310.15({0}).22.2.7.3", Index), response.GetProperty("PrtFailToCloseCfg.PrtFailToCloseTime[7].PrtFailToCloseTimeOpenBeg", 0));
            SafeSetProperty(string.Format("310.15({0}).23", Index), response.GetProperty("PrtFaultWarningSleepTime", false));
            SafeSetProperty(string.Format("310.15({0}).24", Index), response.GetProperty("PrtFaultWarningSleepTimeStart", 0));

            // The loop runs only after all the values above have been set. Every entry in the
            // passed dictionary receives this object's ActionResult, not only the entries under
            // this partition's paths, and an empty dictionary leaves nothing changed.
            foreach (var pair in properties)
            {
                pair.Value.ActionResult = ActionResult;
            }
        }
    }
}
