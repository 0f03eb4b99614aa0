using UnityEngine;
using Xunit;

public class SmokeTest : TestBase
{
    [Fact]
    public void EngineRuns()
    {
        GameObject go = Make("A", typeof(CarManager));
        Run(0.1f);
        Assert.Same(go.GetComponent<CarManager>(), CarManager.instance);
        NoScriptErrors();
    }
}
