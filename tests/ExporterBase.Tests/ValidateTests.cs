/*
 * Checks, through the fixture's Build and AddExporter helpers, when exporterBase allows
 * configuring and performing for a tool whose applications may carry a disabled suffix.
 */
using Xunit;

namespace torneTec.EIF.GUI.Exporter.Base.Tests
{
    public class ValidateTests : ToolFixture
    {
        [Fact]
        public void ConfigureIsAllowedWhileAnApplicationIsEnabled()
        {
            Build("ECU_A", "ECU_B:disabled");
            Assert.True(exporterBase.ConfigureIsAllowed(tool));

            Build("ECU_A:disabled", "ECU_B:disabled");
            Assert.False(exporterBase.ConfigureIsAllowed(tool));
        }

        [Fact]
        public void PerformIsAllowedOnceAnEnabledApplicationHasAnExporter()
        {
            Build("ECU_A", "ECU_B:disabled");
            Assert.False(exporterBase.PerformIsAllowed(tool));

            AddExporter("ECU_B", "torneTec_EIF_Exporter_Text", "Text Exporter (#001)");
            // An exporter attached only to ECU_B, which carries the disabled suffix, still leaves
            // performing refused.
            Assert.False(exporterBase.PerformIsAllowed(tool));

            AddExporter("ECU_A", "torneTec_EIF_Exporter_Text", "Text Exporter (#002)");
            Assert.True(exporterBase.PerformIsAllowed(tool));
        }
    }
}
