using UnityEngine;
using Xunit;

public class TriggerTests : SceneTest
{
    [Fact]
    public void TimerTrigger_SetsOffItsChargeAfterTheDelay()
    {
        GameObject charge = Object.Instantiate(scene.ui.spawnObjects[5], Vector3.zero, Quaternion.identity) is Transform set
            ? set.Find("Timed Charge").gameObject : null;
        Explosion_Object blast = charge.GetComponent<Explosion_Object>();
        Engine.Run(9.5f);
        Assert.False(blast.hasDetonated);
        Engine.Run(1);
        Assert.True(blast.hasDetonated);
    }
}
