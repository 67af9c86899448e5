/*
 * Arms the GunTimer that Engine builds for scene 9, then checks that Sinalizar turns true only
 * after the armed time has passed and that Reiniciar clears it.
 */
using UnityEngine;
using Xunit;

public class GunTimerTests
{
    [Fact]
    public void IniciarArmsOnceSinalizarFiresAfterTheTimeAndReiniciarClears()
    {
        GunTimer timer = null;
        Engine.Register(9, () => timer = new GameObject("Timer").AddComponent<GunTimer>());
        Engine.Start(9);
        Engine.Step();
        timer.Iniciar(1);
        for (int i = 0; i < 55; i++)
        {
            Engine.Step();
        }
        // A second Iniciar while armed is expected to keep the first time rather than restart it.
        timer.Iniciar(5);
        Assert.False(timer.Sinalizar());
        for (int i = 0; i < 10; i++)
        {
            Engine.Step();
        }
        Assert.True(timer.Sinalizar());
        timer.Reiniciar();
        Assert.False(timer.Sinalizar());
    }
}
