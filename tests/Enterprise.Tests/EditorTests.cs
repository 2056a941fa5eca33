using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Enterprise.Tests
{
    public class EditorTests
    {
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
            defs.LoadFromDirectory(DefinitionDir("NX8"));
            return (PanelDefinition.IPanelInstance)((PanelDefinition.IDeviceDefinition)((PanelDefinition.IDefinitions)defs)["125"]).CreateObject();
        }

        static PanelDefinition2.CDeviceInstance CreateAdvisorOne()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(DefinitionDir("AdvisorOne"), "CPD310.xml"));
            return new PanelDefinition2.CDeviceDefinition(doc, new PanelDefinition2.CResourceStrings()).CreateObject();
        }

        static DataGridViewCell FindCell(DataGridView grid, Func<DataGridViewCell, bool> match)
        {
            return grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).First(match);
        }

        [Fact]
        public void OldModelEditor_ShowsValueAndWritesEditBack_ShowsAReadValue()
        {
            PanelDefinition.IPanelInstance panel = CreateNX8();
            PanelDefinition.IObjectInstance entryTime = panel["125.1.1.1"];
            PDOUI.Controls.TabControl_PDODeviceEditor editor = new PDOUI.Controls.TabControl_PDODeviceEditor();
            editor.CreateControl();
            int changes = 0;
            editor.ValueChangedEvent += (s, e) => changes++;

            editor.DeviceDetails = panel;
            DataGridViewCell cell = editor.SpreadManager.Spreads.SelectMany(s => s.Sheets)
                .Select(sheet => sheet.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>())
                    .FirstOrDefault(c => c.Tag is PDOUI.CGridObject && ((PDOUI.CGridObject)c.Tag).Key == "125.1.1.1"))
                .First(c => c != null);

            Assert.Equal(30, Convert.ToInt32(cell.Value));
            cell.Value = 45m;
            Assert.Equal((byte)45, entryTime.Value);
            Assert.Equal(1, changes);

            // A live read sets the value on the communicator's thread; the cell shows it.
            Exception error = null;
            Thread reader = new Thread(() => { try { entryTime.Value = (byte)60; } catch (Exception ex) { error = ex; } });
            reader.Start();
            reader.Join();
            Application.DoEvents();
            Assert.Null(error);
            Assert.Equal(60, Convert.ToInt32(cell.Value));
        }

        /// <summary>
        /// Rows for an array added to a sheet that already holds rows go below them: the last old row
        /// keeps its label and every new row gets its element's name.
        /// </summary>
        [Fact]
        public void OldModelSheet_ArrayRowsGoBelowTheRowsAlreadyThere()
        {
            PanelDefinition.IObjectInstanceArray zones = (PanelDefinition.IObjectInstanceArray)CreateNX8()["125.2()"];
            PDOUI.PDOSheetManager manager = new PDOUI.PDOSheetManager(null, new PDOUI.CGridObjects());
            MelraRio.DataGridViewSheet sheet = new MelraRio.DataGridViewSheet();
            manager.MCSheet_Initialize(sheet);
            sheet.Columns.Add("Value", "Value");
            sheet.Rows.Add();
            sheet.Rows.Add();
            sheet.Rows[1].HeaderCell.Value = "Account";

            manager.MCSheet_AddRowsFromArray(sheet, zones);

            Assert.Equal("Account", sheet.Rows[1].HeaderCell.Value);
            Assert.Equal(zones.Cast<PanelDefinition.IObjectInstance>().Select(z => z.Name),
                sheet.Rows.Cast<DataGridViewRow>().Skip(2).Select(r => r.HeaderCell.Value));
        }

        /// <summary>
        /// A group's button cell bound again at the place where it is bound already shows no error box.
        /// </summary>
        [Fact]
        public void OldModelCell_AGroupBoundAgainAtItsPlaceShowsNoError()
        {
            PanelDefinition.IObjectGroup timers = CreateNX8().ObjectGroups.Cast<PanelDefinition.IObjectGroup>().First(g => g.Members.Count > 0);
            PDOUI.PDOCellManager cells = (PDOUI.PDOCellManager)new PDOUI.PDOSpreadManager(new PDOUI.CGridObjects()).PDOCell;
            MelraRio.DataGridViewSheet sheet = new MelraRio.DataGridViewSheet();
            sheet.Columns.Add("Value", "Value");
            sheet.Rows.Add();
            int boxes = 0;
            System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 100 };
            close.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    boxes++;
                    box.Close();
                }
            };
            close.Start();

            cells.Cell_CreateFromObjectGroup(sheet, new PDOUI.CGridLocation("1", 0, 0, 0), timers);
            cells.Cell_CreateFromObjectGroup(sheet, new PDOUI.CGridLocation("1", 0, 0, 0), timers);
            close.Stop();

            Assert.Equal(0, boxes);
            Assert.Same(timers, ((PDOUI.CGridObject)sheet[0, 0].Tag).ObjectGroup);
        }

        /// <summary>
        /// A zone's nested Options object makes a Chime time child when Chime is set: the zones sheet
        /// shows it behind that zone's "Additional Settings" button, as it does for a zone's own
        /// dynamic children.
        /// </summary>
        [Fact]
        public void OldModelSheet_NestedDynamicChildIsInAdditionalSettings()
        {
            string dir = Path.Combine(Path.GetTempPath(), "EnterpriseTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "CPD125.xml"), File.ReadAllText(Path.Combine(DefinitionDir("NX8"), "CPD125.xml"))
                .Replace("<ComplexObjectType typeName=\"Account\">", "<ComplexObjectType typeName=\"ZoneOptions\">"
                    + "<ObjectDefinition objectName=\"Chime\" baseID=\"1\" objectTypeName=\"Flag\" resName=\"Chime\" resDescription=\"Chime\"/>"
                    + "<DynamicObjectDef><ObjectDefinition objectName=\"ChimeTime\" baseID=\"2\" objectTypeName=\"Timer\" resName=\"Chime time\" resDescription=\"Chime time\"/>"
                    + "<object-value-equals objectName=\"./Chime\" value=\"true\"/></DynamicObjectDef></ComplexObjectType><ComplexObjectType typeName=\"Account\">")
                .Replace("resDescription=\"Zone may be bypassed\"/>", "resDescription=\"Zone may be bypassed\"/>"
                    + "<ObjectDefinition objectName=\"ZoneOptions\" baseID=\"4\" objectTypeName=\"ZoneOptions\" resName=\"Options\" resDescription=\"Zone options\"/>"));
            PanelDefinition.CDeviceDefinitions defs = new PanelDefinition.CDeviceDefinitions("en-US");
            defs.LoadFromDirectory(dir);
            Directory.Delete(dir, true);
            PanelDefinition.IPanelInstance panel = (PanelDefinition.IPanelInstance)((PanelDefinition.IDeviceDefinition)((PanelDefinition.IDefinitions)defs)["125"]).CreateObject();
            panel["125.2(1).4.1"].Value = true;

            PDOUI.PDOSpreadManager spreads = new PDOUI.PDOSpreadManager(new PDOUI.CGridObjects());
            string id = spreads.AddNewSpread();
            MelraRio.DataGridViewSpread spread = spreads.Spreads[id];
            int count = 0;
            spreads.Spread_AddObject(ref spread, ref count, new PDOUI.CGridLocation(id), panel["125.2()"]);

            MelraRio.DataGridViewSheet sheet = spread.Sheets[0];
            int col = sheet.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "Additional Settings").Index;
            Assert.Equal(new[] { "Chime time" }, ((PDOUI.CGridObject)sheet[col, 1].Tag).ObjectGroup.Members
                .Cast<PanelDefinition.IObjectInstance>().Select(m => m.Name));
        }

        [Fact]
        public void NewModelEditor_ShowsValueAndWritesEditBack()
        {
            PanelDefinition2.CDeviceInstance panel = CreateAdvisorOne();
            panel["310.2(1).1"].Value = "Ann";
            PDOUI2.TreeView_DeviceEditor editor = new PDOUI2.TreeView_DeviceEditor();
            editor.CreateControl();
            int changes = 0;
            editor.ValueChangedEvent += (s, e) => changes++;

            editor.DeviceDetails = panel;
            TreeView tree = editor.Controls[0].Controls.Cast<Control>().SelectMany(p => p.Controls.OfType<TreeView>()).Single();
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Users");
            DataGridViewCell cell = FindCell(editor.Grid, c => c.Tag is PDOUI2.CGridObject && ((PDOUI2.CGridObject)c.Tag).Key == "310.2(1).1");

            Assert.Equal("Ann", cell.Value);
            changes = 0;
            cell.Value = "Bob";
            Assert.Equal("Bob", panel["310.2(1).1"].Value);
            Assert.Equal(1, changes);
            editor.Dispose();
        }

        [Fact]
        public void OldModelJobTree_ListsTemplateActions()
        {
            JDOUI.JDOUI.CJobTree tree = new JDOUI.JDOUI.CJobTree(CreateNX8());
            JDOUI.JDOUI.IJobTreeNodes nodes = tree.AllNodes;
            nodes["125.1.1.1"].Action = JDOUI.JDOUI.JOBACTION.JOBACTION_SET;
            nodes["125.1.1.2"].Action = JDOUI.JDOUI.JOBACTION.JOBACTION_SET;
            nodes["125.1.2"].Action = JDOUI.JDOUI.JOBACTION.JOBACTION_CLEAR;

            JDOUI.JDOUI.CJobTreeNodes actions = new JDOUI.JDOUI.CJobTreeNodes();
            tree.GetMinimumNodes(actions);

            // Both timers downloaded: their parent carries the action for them.
            Assert.Equal(new[] { "125.1.1", "125.1.2" }, actions.Cast<JDOUI.JDOUI.IJobTreeNode>().Select(n => n.ID));
            Assert.Equal(JDOUI.JDOUI.JOBACTION.JOBACTION_SET, actions[0].Action);
            Assert.Equal(JDOUI.JDOUI.JOBACTION.JOBACTION_CLEAR, actions[1].Action);
            Assert.Equal(JDOUI.JDOUI.JOBACTION.JOBACTION_GETANDSET_PARTIAL, tree.RootNode.Action);
        }

        /// <summary>
        /// The job template editor finds Partition 1's rows by its ID (125.1): the node is the object with
        /// its Timers and Chime, not a group of the same ID.
        /// </summary>
        [Fact]
        public void OldModelJobTree_PartitionNodeIsTheObject()
        {
            JDOUI.JDOUI.IJobTreeNode partition = new JDOUI.JDOUI.CJobTree(CreateNX8()).AllNodes["125.1"];

            Assert.Equal("Partition 1", partition.Name);
            Assert.Equal(new[] { "Timers", "Chime" }, partition.Nodes.Cast<JDOUI.JDOUI.IJobTreeNode>().Select(n => n.Name));
        }

        [Fact]
        public void NewModelJobTree_ListsTemplateActions()
        {
            PanelDefinition2.CDeviceInstance panel = CreateAdvisorOne();
            JDOUI2.CJobTree tree = new JDOUI2.CJobTree(panel);
            tree.AllNodes["310.1.2"].Action = JDOUI2.JOBACTION.WRITE;
            tree.AllNodes["310.2(1).2"].Action = JDOUI2.JOBACTION.READ;

            JDOUI2.CJobTreeNodes actions = new JDOUI2.CJobTreeNodes();
            tree.GetMinimumNodes(actions);

            Assert.Equal(new[] { "310.1.2", "310.2(1).2" }, actions.Cast<JDOUI2.IJobTreeNode>().Select(n => n.ID));
            Assert.Equal(JDOUI2.JOBACTION.WRITE, actions[0].Action);
            Assert.Equal(JDOUI2.JOBACTION.READ, actions[1].Action);

            // A ticked group, and then the whole tree, are listed by the panel's own objects.
            tree = new JDOUI2.CJobTree(panel);
            tree.AllNodes["System"].Action = JDOUI2.JOBACTION.READ;
            tree.AllNodes["Users"].Action = JDOUI2.JOBACTION.WRITE;
            actions = new JDOUI2.CJobTreeNodes();
            tree.GetMinimumNodes(actions);
            Assert.Equal(new[] { "310.1", "310.2()" }, actions.Cast<JDOUI2.IJobTreeNode>().Select(n => n.ID));
            Assert.Equal(JDOUI2.JOBACTION.READ, actions[0].Action);
            Assert.Equal(JDOUI2.JOBACTION.WRITE, actions[1].Action);
            tree.RootNode.Action = JDOUI2.JOBACTION.READ;
            actions = new JDOUI2.CJobTreeNodes();
            tree.GetMinimumNodes(actions);
            Assert.Equal(new[] { "310.1", "310.2()" }, actions.Cast<JDOUI2.IJobTreeNode>().Select(n => n.ID));
            Assert.All(actions.Cast<JDOUI2.IJobTreeNode>(), n => Assert.NotNull(panel[n.ID]));
        }
    }
}
