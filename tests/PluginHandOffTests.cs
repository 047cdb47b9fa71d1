/*
 * Checks that the Reporter draws once per frame in the GUI pass, and that the propagation settings
 * pass their quality percentage to the propagation interface as a fraction.
 */
using UnityEngine;
using Xunit;

public class PluginHandOffTests : GameTest
{
    [Fact]
    public void ReporterDrawsInTheGuiPassAndPropagationQualityIsPassedAsFraction()
    {
        EngineLoop.BeginSceneLoad();
        var logs = new GameObject("Reporter");
        logs.AddComponent<ReporterGUI>();
        Reporter reporter = logs.AddComponent<Reporter>();
        new GameObject("Audio").AddComponent<ONSPPropagationSettings>().quality = 50f;
        EngineLoop.EndSceneLoad();

        Frames(11);
        Assert.Equal(11, reporter.drawCount);
        // The quality of 50 set at 14 arrives as 50 / 100 = 0.5.
        Assert.Equal(0.5f, ONSPPropagation.Interface.PropagationQuality);
    }
}
