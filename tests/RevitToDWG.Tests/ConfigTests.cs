using System.IO;
using System.Linq;
using Xunit;

namespace RevitToDWG.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// A first start on an empty base folder installs the default data and reads it: the
        /// registry's configuration "AIA" is found with its layer standard and layer assignment.
        /// </summary>
        [Fact]
        public void FirstStartInstallsAndReadsDefaultConfiguration()
        {
            TestHost.Start();
            Assert.True(File.Exists(Path.Combine(TestHost.BaseDir, "Configurations", "ConfigSettings.csv")));
            Assert.True(Directory.Exists(Path.Combine(TestHost.BaseDir, "Block_DWGS")));
            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            Assert.NotNull(cs);
            Assert.Equal("AIA", cs.getName());
            LayerStandard lstd = ReviToDWG_App.configManager.getCurrentLayerStandard();
            Assert.NotNull(lstd);
            Assert.Equal(4, lstd.getComponentsCount());
            Assert.True(cs.readLayerAssignmentFile());
            Assert.Contains(cs.getLayerAssignment().getDataTable().Rows.Cast<System.Data.DataRow>(), r => (int)r["CatID"] == -2000011 && r["Layer"].ToString() == "A-WALL-?");
        }
    }
}
