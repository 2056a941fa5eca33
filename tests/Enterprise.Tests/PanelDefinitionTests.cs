using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace Enterprise.Tests
{
    public class PanelDefinitionTests
    {
        // The definitions ship in PanelDefinitions/ at the top of the repository.
        static string DefinitionDir(string panel)
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "PanelDefinitions", panel);
                if (Directory.Exists(path))
                    return path;
            }
            throw new DirectoryNotFoundException("PanelDefinitions/" + panel);
        }

        static PanelDefinition.IPanelInstance CreateNX8()
        {
            PanelDefinition.CDeviceDefinitions defs = new PanelDefinition.CDeviceDefinitions("en-US");
            Assert.Equal(1, defs.LoadFromDirectory(DefinitionDir("NX8")));
            PanelDefinition.IDeviceDefinition def = (PanelDefinition.IDeviceDefinition)((PanelDefinition.IDefinitions)defs)["125"];
            return (PanelDefinition.IPanelInstance)def.CreateObject();
        }

        static PanelDefinition2.CDeviceInstance CreateAdvisorOne()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(DefinitionDir("AdvisorOne"), "CPD310.xml"));
            return new PanelDefinition2.CDeviceDefinition(doc, new PanelDefinition2.CResourceStrings()).CreateObject();
        }

        [Fact]
        public void OldModel_LoadsNX8_InstanceGetsDirtyOnChange()
        {
            PanelDefinition.IPanelInstance panel = CreateNX8();
            PanelDefinition.IObjectInstance entryTime = panel["NX8.C_Partition1Features.Partition1_Timers.Partition_Timers_EntryTime1"];

            Assert.Equal((byte)30, entryTime.Value);
            Assert.Equal(8, panel["NX8.C_Zones()"].ObjectCount);
            Assert.Equal(4, panel.ObjectGroups.Count);	// Timers, Zones, Codes and the Commands (arm/disarm)
            Assert.False(panel.IsDirty);

            entryTime.Value = (byte)45;
            Assert.True(panel.IsDirty);
        }

        [Fact]
        public void OldModel_RefusesOutOfRangeValue()
        {
            PanelDefinition.IObjectInstance entryTime = CreateNX8()["125.1.1.1"];

            Assert.False(entryTime.Validate(300));
            Assert.True(entryTime.Validate((byte)45));
        }

        /// <summary>
        /// A value typed or loaded for the entry time (unsignedByte) is cast before it is validated: one
        /// that does not fit comes back unchanged, for the validation to refuse, and a fraction is rounded.
        /// </summary>
        [Fact]
        public void OldModel_CastValueLeavesAValueThatDoesNotFitTheDataType()
        {
            PanelDefinition.IObjectInstance entryTime = CreateNX8()["125.1.1.1"];

            Assert.Equal((byte)45, PanelDefinition.CSimpleDataType.CastValue("45", entryTime));
            Assert.Equal("300", PanelDefinition.CSimpleDataType.CastValue("300", entryTime));
            Assert.False(entryTime.Validate(PanelDefinition.CSimpleDataType.CastValue("300", entryTime)));
            Assert.Equal(true, PanelDefinition.CSimpleDataType.CastValue(true, entryTime));
            Assert.Equal((byte)4, PanelDefinition.CSimpleDataType.CastValue(3.5f, entryTime));
            Assert.False(PanelDefinition.CSimpleDataType.ValueCanBeCast(new DateTime(2020, 1, 1), "int"));
            Assert.False(PanelDefinition.CSimpleDataType.ValueCanBeCast(true, "float"));
        }

        class ObjectsByID : PanelDefinition.SortedKeyedCollection<string, PanelDefinition.IObjectInstance>
        {
            protected override string GetKeyForItem(PanelDefinition.IObjectInstance item) { return item.FullObjectID; }
        }

        [Fact]
        public void OldModel_SortedKeyedCollectionListsItsItemsThroughIEnumerable()
        {
            PanelDefinition.IPanelInstance panel = CreateNX8();
            ObjectsByID objects = new ObjectsByID { panel["125.1.1.2"], panel["125.1.1.1"] };

            // The non-generic enumerator, as data binding uses it.
            System.Collections.ArrayList listed = new System.Collections.ArrayList();
            foreach (object o in (System.Collections.IEnumerable)objects)
                listed.Add(o);
            Assert.Equal(new[] { "125.1.1.1", "125.1.1.2" }, listed.Cast<PanelDefinition.IObjectInstance>().Select(o => o.FullObjectID));
        }

        // CNumericFloatRange is internal, so it is built through reflection.
        static PanelDefinition.INumFloatSequence FloatRange(float first, float last, float step)
        {
            Type t = typeof(PanelDefinition.INumFloatSequence).Assembly.GetType("PanelDefinition.CNumericFloatRange");
            return (PanelDefinition.INumFloatSequence)Activator.CreateInstance(t, new object[] { first, last, step });
        }

        [Fact]
        public void OldModel_FloatRangeKeepsLastValue()
        {
            PanelDefinition.INumFloatSequence range = FloatRange(0.1f, 0.7f, 0.1f);

            Assert.Equal(7, range.Count);
            Assert.Equal(0.7f, range[6]);
            Assert.Equal(6, range.IndexOf(0.7f));
        }

        [Fact]
        public void NewModel_LoadsAdvisorOne_InstanceGetsDirtyOnChange()
        {
            PanelDefinition2.CDeviceInstance panel = CreateAdvisorOne();
            PanelDefinition2.CObjectInstance entryDelay = panel["AdvisorOne.SystemOptions.EntryDelay"];

            Assert.Equal("310", panel.FullObjectID);
            Assert.Equal(30, entryDelay.Value);
            Assert.Equal(4, panel["AdvisorOne.AccessUsers()"].ObjectCount);
            Assert.NotNull(panel["310.2(3).2"]);
            Assert.False(panel.IsDirty);

            entryDelay.Value = 45;
            Assert.True(panel.IsDirty);
        }

        [Fact]
        public void NewModel_RefusesOutOfRangeValue()
        {
            PanelDefinition2.CObjectInstance entryDelay = CreateAdvisorOne()["310.1.2"];

            Assert.False(entryDelay.Validate(300));
            Assert.True(entryDelay.Validate(45));
        }

        [Fact]
        public void OldModel_HourShowsAfternoon()
        {
            Type t = typeof(PanelDefinition.IDateTimeRestriction).Assembly.GetType("PanelDefinition.CRestrictionDateTime");
            PanelDefinition.IDateTimeRestriction hour = (PanelDefinition.IDateTimeRestriction)Activator.CreateInstance(t, true);
            t.GetProperty("members").SetValue(hour, PanelDefinition.DATETIME_MEMBERS.timeHour);

            Assert.Equal("14", hour.DateTimeToString(new DateTime(2020, 1, 1, 14, 0, 0)));
        }

        [Fact]
        public void NewModel_HourShowsAfternoon()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<RestrictionDateTime members=\"timeHour\"/>");
            PanelDefinition2.CRestrictionDateTime hour = new PanelDefinition2.CRestrictionDateTime(doc.DocumentElement);

            Assert.Equal("14", hour.DateTimeToString(new DateTime(2020, 1, 1, 14, 0, 0)));
        }

        [Fact]
        public void NewModel_NumListAcceptsNestedRange()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<RestrictionNumSequence base=\"unsignedByte\"><RestrictionNumRange min=\"12\" max=\"15\" step=\"1\"/>" +
                "<RestrictionNumSequence base=\"unsignedByte\"><RestrictionNumRange min=\"19\" max=\"22\" step=\"1\"/></RestrictionNumSequence></RestrictionNumSequence>");
            PanelDefinition2.CRestrictionNumList list = new PanelDefinition2.CRestrictionNumList(doc.DocumentElement);

            Assert.True(list.Validate(20));
        }

        [Fact]
        public void NewModel_NegativeStepRangeAcceptsInnerValue()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<RestrictionNumRange min=\"0\" max=\"10\" step=\"-2\"/>");
            PanelDefinition2.CRestrictionNumRange range = new PanelDefinition2.CRestrictionNumRange(doc.DocumentElement, "int");

            Assert.True(range.Validate(4));
            Assert.False(range.Validate(5));
        }

        [Fact]
        public void NewModel_PatternWithoutMaxLengthAcceptsText()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<RestrictionPattern characters=\"[ -~]\" nillable=\"true\" default=\"\"/>");

            Assert.True(new PanelDefinition2.CRestrictionPattern(doc.DocumentElement).Validate("Front door"));
        }

        [Fact]
        public void NewModel_ParseRefusesNonNumericText()
        {
            Assert.Equal(45, PanelDefinition2.CSimpleDataType.Parse("45", "int"));
            Assert.Throws<Exception>(() => PanelDefinition2.CSimpleDataType.Parse("abc", "int"));
        }

        // An old-model panel of one device type whose objects are given as ObjectDefinition lines.
        static PanelDefinition.IPanelInstance CreateOldModel(string name, string id, string types, string objects)
        {
            string file = Path.Combine(Path.GetTempPath(), "CPD" + id + "-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<DeviceDefinitions><DeviceNamespace name=\"" + name + "\"><SimpleObjectTypes>"
                + "<SimpleObjectType typeName=\"Flag\" dataType=\"boolean\"/><SimpleObjectType typeName=\"Code\" dataType=\"string\"/>"
                + "<SimpleObjectType typeName=\"Count\" dataType=\"unsignedByte\"/></SimpleObjectTypes><ComplexObjectTypes>" + types
                + "</ComplexObjectTypes><DeviceType typeName=\"PanelType\"><CDDAttribute name=\"Panel\" type=\"boolean\" value=\"true\"/>" + objects
                + "</DeviceType></DeviceNamespace><DeviceDefinition objectName=\"" + name + "\" baseID=\"" + id + "\" objectTypeName=\"PanelType\" resName=\"" + name + "\" resDescription=\"" + name + "\"/></DeviceDefinitions>");
            try
            {
                PanelDefinition.IDeviceDefinition def;
                Assert.True(new PanelDefinition.CDeviceDefinitions("en-US").LoadFromFile(file, out def));
                return (PanelDefinition.IPanelInstance)def.CreateObject();
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Allegro_Right71HidesTheInstallerCode()
        {
            PanelDefinition.IPanelInstance panel = CreateOldModel("Allegro", "5",
                "<ComplexObjectType typeName=\"CodesType\"><ObjectDefinition objectName=\"InstallCode\" baseID=\"2\" objectTypeName=\"Code\" resName=\"Installer code\" resDescription=\"Installer code\"/></ComplexObjectType>",
                "<ObjectDefinition objectName=\"SecurityCodes\" baseID=\"1\" objectTypeName=\"CodesType\" resName=\"Codes\" resDescription=\"Codes\"/>");
            __UIWorkFlow.CUserRights rights = new __UIWorkFlow.CUserRights();
            rights.Add(new __UIWorkFlow.CUserRight { ID = 71 });

            Validation.PanelValidation.LimitPropertyAccess(panel, rights);
            Assert.Equal(PanelDefinition.COMPONENT_SCOPE.NONE, panel["Allegro.SecurityCodes.InstallCode"].Security.Viewable);
        }

        [Fact]
        public void CareGard_UtilityCodesKeepTheFiveDigitDefault()
        {
            string codes = "";
            foreach (string code in new[] { "UtilityCode1", "UtilityCode2", "UserCode1", "UserCode2", "UserCode3", "UserCode4", "UserCode5", "SystemMasterCode" })
                codes += "<ObjectDefinition objectName=\"" + code + "\" baseID=\"" + (codes.Length + 2) + "\" objectTypeName=\"Code\" resName=\"" + code + "\" resDescription=\"" + code + "\"/>";
            PanelDefinition.IPanelInstance panel = CreateOldModel("CareGard", "65", "",
                "<ObjectDefinition objectName=\"AccessCodeLength\" baseID=\"1\" objectTypeName=\"Count\" resName=\"Length\" resDescription=\"Length\"/>" + codes);
            panel["CareGard.AccessCodeLength"].Value = (byte)5;
            panel["CareGard.UtilityCode2"].Value = "54321";
            panel["CareGard.UtilityCode1"].Value = "54321";

            Assert.True(Validation.PanelValidation.Validate(panel["CareGard.UtilityCode1"], panel, false));
        }

        [Fact]
        public void Concord4Express_ScheduleOfOnePartitionLeavesOtherSchedulesFree()
        {
            PanelDefinition.IPanelInstance panel = CreateOldModel("Concord4Express", "80",
                "<ComplexObjectType typeName=\"AssignType\"><ObjectDefinition objectName=\"SchedAssignUsesSchedule\" baseID=\"2\" objectTypeName=\"Flag\" isArray=\"true\" minElements=\"4\" maxElements=\"4\" resName=\"Schedule\" resElementName=\"Schedule\" resDescription=\"Schedule\"/></ComplexObjectType>",
                "<ObjectDefinition objectName=\"PartitionScheduleAssignments\" baseID=\"1\" objectTypeName=\"AssignType\" isArray=\"true\" minElements=\"2\" maxElements=\"2\" resName=\"Partition\" resElementName=\"Partition\" resDescription=\"Partition\"/>");
            panel["Concord4Express.PartitionScheduleAssignments(1).SchedAssignUsesSchedule(0)"].Value = true;
            PanelDefinition.IObjectInstance schedule = panel["Concord4Express.PartitionScheduleAssignments(0).SchedAssignUsesSchedule(2)"];
            schedule.Value = true;

            Assert.True(Validation.PanelValidation.Validate(schedule, panel, false));
            schedule = panel["Concord4Express.PartitionScheduleAssignments(0).SchedAssignUsesSchedule(0)"];
            schedule.Value = true;
            Assert.False(Validation.PanelValidation.Validate(schedule, panel, false));
        }

        [Fact]
        public void Concord4_ScheduleOfAnotherPartitionIsNoClashWithAnOtherSchedule()
        {
            PanelDefinition.IPanelInstance panel = CreateOldModel("Concord4", "70",
                "<ComplexObjectType typeName='UseType'><ObjectDefinition objectName='SchedAssignUsesScheduleUse' baseID='3' objectTypeName='Flag' resName='Use' resDescription='Use'/></ComplexObjectType>" +
                "<ComplexObjectType typeName='AssignType'><ObjectDefinition objectName='SchedAssignUsesSchedule' baseID='2' objectTypeName='UseType' isArray='true' minElements='2' maxElements='2' resName='Schedules' resElementName='Schedule' resDescription='Schedules'/></ComplexObjectType>",
                "<ObjectDefinition objectName='PartitionScheduleAssignments' baseID='1' objectTypeName='AssignType' isArray='true' minElements='2' maxElements='2' resName='Partitions' resElementName='Partition' resDescription='Partitions'/>");
            string use = "Concord4.PartitionScheduleAssignments({0}).SchedAssignUsesSchedule({1}).SchedAssignUsesScheduleUse";
            panel[string.Format(use, 1, 1)].Value = true;
            panel[string.Format(use, 0, 0)].Value = true;
            panel[string.Format(use, 0, 1)].Value = true;

            // The second partition uses schedule 2: the first may still use schedule 1, not schedule 2.
            Assert.True(Validation.PanelValidation.Validate(panel[string.Format(use, 0, 0)], panel, false));
            Assert.False(Validation.PanelValidation.Validate(panel[string.Format(use, 0, 1)], panel, false));
        }

        [Fact]
        public void SimonXTEMEA_ASirenTimeoutOverTheLimitIsCutWhileEuropeanComplianceIsOn()
        {
            PanelDefinition.IPanelInstance panel = CreateOldModel("SimonXTEMEA", "51",
                "<ComplexObjectType typeName='SystemOptionsType'><ObjectDefinition objectName='EuropeanCompliance' baseID='2' objectTypeName='Flag' resName='European compliance' resDescription='European compliance'/></ComplexObjectType>",
                "<ObjectDefinition objectName='SystemOptions' baseID='1' objectTypeName='SystemOptionsType' resName='System options' resDescription='System options'/>" +
                "<ObjectDefinition objectName='SirenTimeout' baseID='3' objectTypeName='Count' resName='Siren timeout' resDescription='Siren timeout'/>");
            panel["SimonXTEMEA.SystemOptions.EuropeanCompliance"].Value = true;
            panel["SimonXTEMEA.SirenTimeout"].Value = (byte)20;

            Assert.True(Validation.PanelValidation.Validate(panel["SimonXTEMEA.SirenTimeout"], panel, false));
            Assert.Equal((byte)4, panel["SimonXTEMEA.SirenTimeout"].Value);
        }

        [Fact]
        public void SimonXT_EuropeanComplianceCutsALongSirenTimeout()
        {
            PanelDefinition.IPanelInstance panel = CreateOldModel("SimonXT", "50", "",
                "<ObjectDefinition objectName='PanelVersion' baseID='1' objectTypeName='Code' resName='Version' resDescription='Version'/>" +
                "<ObjectDefinition objectName='EuropeanCompliance' baseID='2' objectTypeName='Flag' resName='European compliance' resDescription='European compliance'/>" +
                "<ObjectDefinition objectName='SirenTimeout' baseID='3' objectTypeName='Count' resName='Siren timeout' resDescription='Siren timeout'/>");
            panel["SimonXT.PanelVersion"].Value = "1.4";
            panel["SimonXT.SirenTimeout"].Value = (byte)20;
            panel["SimonXT.EuropeanCompliance"].Value = true;

            Assert.True(Validation.PanelValidation.Validate(panel["SimonXT.EuropeanCompliance"], panel, false));
            Assert.Equal((byte)4, panel["SimonXT.SirenTimeout"].Value);
        }

        [Fact]
        public void AdvisorOne_AWirelessIDWithANonHexTypeDigitIsClearedNotACrash()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(
                "<Panel><PanelNamespace><SimpleObjectType typeName='Id' dataType='string'/><SimpleObjectType typeName='Type' dataType='unsignedByte'/>" +
                "<ComplexObjectType typeName='ParmsType'><ObjectDefinition objectName='DIP_RFID' baseID='1' objectTypeName='Id' resName='ID'/>" +
                "<ObjectDefinition objectName='DIP_DEVTYPE' baseID='2' objectTypeName='Type' resName='Type'/></ComplexObjectType>" +
                "<ComplexObjectType typeName='DeviceType'><ObjectDefinition objectName='WrldPortParms' baseID='1' objectTypeName='ParmsType' resName='Parameters'/></ComplexObjectType>" +
                "<PanelType typeName='AdvisorOneType'><CDDAttribute name='Panel' type='boolean' value='true'/><CDDAttribute name='PDO2' type='boolean' value='true'/>" +
                "<ObjectDefinition objectName='WirelessDevices' baseID='55' objectTypeName='DeviceType' isArray='true' minElements='1' resName='Wireless devices'/>" +
                "</PanelType></PanelNamespace><PanelDefinition objectName='AdvisorOne' baseID='310' resName='AdvisorOne'/></Panel>");
            PanelDefinition2.CDeviceInstance panel = new PanelDefinition2.CDeviceDefinition(doc, new PanelDefinition2.CResourceStrings()).CreateObject();
            PanelDefinition2.CObjectInstance id = panel["AdvisorOne.WirelessDevices(0).WrldPortParms.DIP_RFID"];
            id.Value = "*0G12345";

            Assert.True(Validation2.PanelValidation.Validate(id, panel, false));
            Assert.Null(id.Value);
            Assert.Equal((byte)255, panel["AdvisorOne.WirelessDevices(0).WrldPortParms.DIP_DEVTYPE"].Value);
        }
    }
}
