using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world and the demo scene built as the start builds it.</summary>
public abstract class SceneTest
{
    protected readonly DemoScene scene;

    protected SceneTest()
    {
        Engine.Reset();
        scene = DemoScene.Build();
    }
}
